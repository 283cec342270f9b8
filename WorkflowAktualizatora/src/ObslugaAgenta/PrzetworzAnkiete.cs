/*
 * Workflow activity that gives a survey message to a new Agent and writes the agent's reply to the
 * OdpowiedzNaAnkiete output. The component is taken from the survey rather than from an argument.
 */
using System.Activities;

using AgentLokalny;
using AktualizatorWspolne.Kontekst;
using UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji;

namespace WorkflowAktualizatora.ObslugaAgenta
{
    public sealed class PrzetworzAnkiete : CodeActivity
    {
        public InArgument<string> NazwaSystemu { get; set; }
        public InArgument<KontekstAktualizatora> Kontekst { get; set; }
        public InArgument<PrzekazAnkiete> Ankieta { get; set; }
        public OutArgument<PrzekazAnkieteZwrotny> OdpowiedzNaAnkiete { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            var nazwaSystemu = context.GetValue(this.NazwaSystemu);
            var instalacja = context.GetValue(this.Kontekst);
            var ankieta = context.GetValue(this.Ankieta);
           
            // The agent fills this through its out parameter, and whatever it holds afterwards,
            // null included, is written to the output.
            PrzekazAnkieteZwrotny odpowiedz = null;
            // The component name comes from the survey, so one activity serves any component that
            // the survey names.
            var komponent = ankieta.Komponent;
            new Agent(){
                NazwaSystemu = nazwaSystemu,
                NazwaKomponentu = komponent,
                KatalogInstalacji = instalacja.KatalogInstalacji,
                KatalogRoboczy = instalacja.KatalogRoboczy
            }.PrzetworzAnkiete(ankieta, out odpowiedz);
            context.SetValue(OdpowiedzNaAnkiete, odpowiedz);
        }
    }
}
