/*
 * Holds a four-part version number whose parts can only be set inside the class, and converts both
 * ways with UslugaAktualizacji.WersjaWewnetrzna, whose parts are unsigned.
 */
namespace DaneInstalacji.Encje
{
    public class Wersja
    {
        public Wersja() {}

        /// <summary>
        /// Omitted trailing parts default to zero, so new Wersja(2) gives 2.0.0.0.
        /// </summary>
        public Wersja(int duza, int mala = 0, int kompilacja = 0, int poprawka = 0)
        {
            Duza = duza;
            Mala = mala;
            Kompilacja = kompilacja;
            Poprawka = poprawka;
        }

        public int Duza { get; private set; }

        public int Mala { get; private set; }

        public int Kompilacja { get; private set; }

        public int Poprawka { get; private set; }

        public static Wersja ZWewnetrznej(UslugaAktualizacji.WersjaWewnetrzna wersjaWewnetrzna)
        {
            return new Wersja()
            {
                Duza = (int)wersjaWewnetrzna.Duza,
                Mala = (int)wersjaWewnetrzna.Mala,
                Kompilacja = (int)wersjaWewnetrzna.Kompilacja,
                Poprawka = (int)wersjaWewnetrzna.Poprawka
            };
        }

        /// <summary>
        /// Each read builds a new WersjaWewnetrzna from the current parts.
        /// </summary>
        public UslugaAktualizacji.WersjaWewnetrzna Wewnetrzna => new UslugaAktualizacji.WersjaWewnetrzna((uint)Duza, (uint)Mala, (uint)Kompilacja, (uint)Poprawka);
    }
}
