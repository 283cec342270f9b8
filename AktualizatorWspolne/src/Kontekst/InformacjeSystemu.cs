using System;
using System.Collections.Generic;
using UslugaAktualizacji;

namespace AktualizatorWspolne.Kontekst
{
    /// <summary>
    /// Przechowuje informacje o aktualizowanym systemie
    /// </summary>
    [Serializable]
    public class InformacjeSystemu
    {
        /// <summary>
        /// Both collections start empty, so callers can add to them without a null check.
        /// </summary>
        public InformacjeSystemu()
        {
            // The keys are component identifiers, and the values are the key values in the
            // database.
            AdresyKwKomponentow = new Dictionary<string, int>();
            ListaKomponentow = new List<string>();
        }

        /// <summary>
        /// Wersja, do której należy dokonać aktualizacji
        /// </summary>
        public WersjaWewnetrzna Wersja { get; set; }

        /// <summary>
        /// Lista identyfikatorów komponentów (np. 'Aktualizator')
        /// </summary>
        public List<String> ListaKomponentow { get; set; }

        /// <summary>
        /// Wartość klucza w bazie danych dla danego komponentu
        /// </summary>
        public Dictionary<String, Int32> AdresyKwKomponentow { get; set; }

        /// <summary>
        /// Informacje o konfiguracji systemu
        /// </summary>
        public InformacjeKonfiguracjiSystemu KonfiguracjaSystemu { get; set; }

        /// <summary>
        /// Tryb wykonywania aktualizacji.
        /// Zawsze 'WszystkoAutomatycznie' - brak interakcji z operatorem
        /// </summary>
        public ETrybAktualizacji TrybAktualizacji { get { return ETrybAktualizacji.WszystkoAutomatycznie; } }

        /// <summary>
        /// Określa, jaki rodzaj bazy danych należy wykorzystać
        /// </summary>
        public ETypBazyDanych TypBazyDanych { get; set; }
    }
}
