namespace Aktualizator
{
    using System;
    using System.Collections.Generic;

    using AktualizatorWspolne.Dziennik;
    using AktualizatorWspolne.Konfiguracja;

    using DaneInstalacji.Model;

    using WorkflowAktualizatora;

    /// <summary>
    /// Jest to klasa zawierająca funkcję do definiowania i uruchamiania procesu aktualizatora.
    /// </summary>
    public class ProcesAktualizatora
    {
        /// <summary>
        /// Nazwa pliku parametrów instalacji
        /// </summary>
        private const string sciezkaDanychInstalacji = "Dane\\DaneInstalacjiKonfiguracja.xml";

        /// <summary>
        /// Konfiguracja programu.
        /// </summary>
        private Konfiguracja fKonfiguracja;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ProcesAktualizatora()
        {
            // The shared instance is taken at construction, so Konfiguracja.Wczytaj must have run
            // first.
            this.fKonfiguracja = Konfiguracja.DajInstancje();
        }

        /// <summary>
        /// Metoda definiuje i uruchamia proces aktualizatora. Definiuje jak jest połączonych i uruchamia
        /// w odpowiedniej kolejności.
        /// </summary>
        public void Wykonaj()
        {
            // A new workflow and invoker are built on every call.
            System.Activities.WorkflowInvoker procesGlowny = new System.Activities.WorkflowInvoker(new ProcesInstalacji());

            try
            {
                // An unreadable record of downloaded files is logged below and kept. The file path is relative.
                var daneInstalacji = new DaneInstalcjiKontekstNowy(ProcesAktualizatora.sciezkaDanychInstalacji, "nieistotne");

                // The keys must match the workflow's argument names. Invoke runs synchronously, so
                // the service loop waits until the workflow ends.
                procesGlowny.Invoke(new Dictionary<string, object>
                    {
                        {"kontekstAktualizatora", this.fKonfiguracja.KontekstAktualizatora},
                        {"kontekstDanychInstalacji", daneInstalacji }
                    });
            }
            catch (Exception wyjatek)
            {
                // Errors are logged as Informacja and not rethrown, so the caller still records
                // the run date.
                DziennikZdarzenAktualizatora dziennikPracy = ManagerDziennika.PobierzDziennik() as DziennikZdarzenAktualizatora;

                dziennikPracy.Dodaj(AktualizatorWspolne.Dziennik.ETypZdarzenia.Informacja, 1, "Wystapił błąd podczas wywołania procesu aktualizacji", string.Format("Sczegóły wyjątku: {0}, {1}", wyjatek.Source, wyjatek.ToString()));
            }
        }
    }
}
