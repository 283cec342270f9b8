using DaneInstalacji.Model;

namespace WorkflowAktualizatora
{
    using System.Activities;

    /// <summary>
    /// Działanie odpowiedzialne za przeprowadzenie zmian wersji po przez
    /// wykonanie instalatorów zgodnie z planem instalacji
    /// </summary>
    public partial class PrzeprowadzZmianeWersji : Activity
    {
        /// <summary>
        /// Kontekst uruchomienia aktualizatora
        /// </summary>
        public InArgument<AktualizatorWspolne.Kontekst.KontekstAktualizatora> kontekstAktualizatora { get; set; }

        /// <summary>
        /// Plan from the check step that decides which installers run and in what order.
        /// </summary>
        public InArgument<UslugaAktualizacji.AkcjeInstalacjiKomponentu.PlanInstalacjiSystemu> planZmianyWersji { get; set; }

        /// <summary>
        /// Installation data used while the installers run.
        /// </summary>
        public InArgument<DaneInstalcjiKontekstNowy> daneInstalacjiKontekst { get; set; }

        public InArgument<string> nazwaSystemu { get; set; }

        public InArgument<UslugaAktualizacji.SchematyWersji> schematyWersji { get; set; }

        /// <summary>
        /// New-installation flag from the check step.
        /// </summary>
        public InArgument<bool> nowaInstalacja { get; set; }

        /// <summary>
        /// Installed version snapshot from the check step.
        /// </summary>
        public InArgument<UslugaAktualizacji.StrukturaWersjiSystemu.ObrazWersjiSystemu> aktualnaWersjaSystemu { get; set; }

        /// <summary>
        /// Target version string from the check step.
        /// </summary>
        public InArgument<string> wersjaDocelowa { get; set; }

        /// <summary>
        /// Plan wycofania instalacji wraz z aktualizacją danych
        /// </summary>
        public OutArgument<UslugaAktualizacji.AkcjeInstalacjiKomponentu.PlanInstalacjiSystemu> planWycofaniaInstalacji { get; set; }

        /// <summary>
        /// Final status of the update, so the caller can decide whether to roll back.
        /// </summary>
        public OutArgument<UslugaAktualizacji.Wspolne.EStatusAktualizacji> statusAktualizacji { get; set; }

        /// <summary>
        /// Version snapshot set by this step, later passed to the rollback step.
        /// </summary>
        public OutArgument<UslugaAktualizacji.StrukturaWersjiSystemu.ObrazWersjiSystemu> docelowaWersjaSystemu { get; set; }
    }
}
