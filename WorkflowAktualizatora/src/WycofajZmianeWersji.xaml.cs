/*
 * Declares the arguments of a workflow activity that takes a system's schemas, current and target
 * version images, and a plan. Every argument is an InArgument, so the activity hands no values
 * back through them.
 */
using DaneInstalacji.Model;

namespace WorkflowAktualizatora
{
    using System.Activities;
    using System.Activities.Statements;
    using System.Activities.Expressions;


    /// <summary>
    /// Działanie odpowiedzialne za wycofaniei zmian do określonej wersji systemu
    /// </summary>
    public partial class WycofajZmianeWersji : Activity
    {
        /// <summary>
        /// Kontekst uruchomienia aktualizatora
        /// </summary>
        public InArgument<AktualizatorWspolne.Kontekst.KontekstAktualizatora> kontekstAktualizatora { get; set; }

        public InArgument<UslugaAktualizacji.SchematyWersji> schematyWersji { get; set; }

        public InArgument<UslugaAktualizacji.StrukturaWersjiSystemu.ObrazWersjiSystemu> aktualnaWersjaSystemu { get; set; }

        public InArgument<string> nazwaSystemu { get; set; }

        /// <summary>
        /// Has the same type as the planWycofaniaInstalacji output of PrzeprowadzZmianeWersji, so
        /// that plan can be bound here.
        /// </summary>
        public InArgument<UslugaAktualizacji.AkcjeInstalacjiKomponentu.PlanInstalacjiSystemu> planWycofaniaWersji { get; set; }

        public InArgument<DaneInstalcjiKontekstNowy> daneInstalacjiKontekst { get; set; }

        /// <summary>
        /// Has the same type as the docelowaWersjaSystemu output of PrzeprowadzZmianeWersji.
        /// </summary>
        public InArgument<UslugaAktualizacji.StrukturaWersjiSystemu.ObrazWersjiSystemu> docelowaWersjaSystemu { get; set; }

        public InArgument<bool> nowaInstalacja { get; set; }
    }
}
