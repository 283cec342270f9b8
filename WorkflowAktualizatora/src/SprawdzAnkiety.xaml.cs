using DaneInstalacji.Model;

namespace WorkflowAktualizatora
{
    using System;

    using System.Activities;

    /// <summary>
    /// Działanie odpowieziealne za sprawdzenie ankiet z dostępnymi wersjami systemów,
    /// sprawdzenia czy aktualna wersja jest kompatybilna z wymaganiami systemu
    /// oraz obliczenia planu zmian wersji
    /// </summary>
    public partial class SprawdzAnkiety : Activity
    {
        /// <summary>
        /// Installation data the version offers are checked against.
        /// </summary>
        public InArgument<DaneInstalcjiKontekstNowy> daneInstalacjiKontekst { get; set; }

        /// <summary>
        /// Schematy wersji
        /// </summary>
        public InArgument<UslugaAktualizacji.SchematyWersji> schematyWersji { get; set; }

        /// <summary>
        /// Kontekst uruchomienia aktualizatora
        /// </summary>
        public InArgument<AktualizatorWspolne.Kontekst.KontekstAktualizatora> kontekstAktualizatora { get; set; }

        /// <summary>
        /// Nazwa aktualizowanego systemu
        /// </summary>
        public InArgument<String> nazwaSystemu { get; set; }

        /// <summary>
        /// Plan zmian wersji
        /// </summary>
        public OutArgument<UslugaAktualizacji.AkcjeInstalacjiKomponentu.PlanInstalacjiSystemu> planZmianyWersji { get; set; }

        /// <summary>
        /// Installed version snapshot, set by this step for the later steps.
        /// </summary>
        public OutArgument<UslugaAktualizacji.StrukturaWersjiSystemu.ObrazWersjiSystemu> aktualnaWersjaSystemu { get; set; }

        /// <summary>
        /// In-out flag: the caller provides a value, and this step may change it to mark a new
        /// installation.
        /// </summary>
        public InOutArgument<bool> nowaInstalacja { get; set; }

        /// <summary>
        /// Target version chosen by this step, as a string.
        /// </summary>
        public OutArgument<string> wersjaDocelowa { get; set; }
    }
}
