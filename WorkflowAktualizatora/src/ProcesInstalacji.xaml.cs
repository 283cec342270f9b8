using DaneInstalacji.Model;

namespace WorkflowAktualizatora
{
    using System.Activities;
    using System.Activities.Statements;
    using System.Activities.Expressions;

    using System.Dynamic;


    /// <summary>
    /// Głowny proces instalacji wersji
    /// </summary>
    public partial class ProcesInstalacji : Activity
    {
        /// <summary>
        /// Kontekst uruchomienia aktualizatora
        /// </summary>
        public InArgument<AktualizatorWspolne.Kontekst.KontekstAktualizatora> kontekstAktualizatora { get; set; }

        /// <summary>
        /// Definicja danych instalacji
        /// </summary>
        public InArgument<DaneInstalcjiKontekstNowy> kontekstDanychInstalacji { get; set; }


    }

}
