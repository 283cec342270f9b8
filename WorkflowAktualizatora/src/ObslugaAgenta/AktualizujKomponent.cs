/*
 * Workflow activity that applies an installation plan for one component of a system. It builds a
 * new Agent on every execution, copies the installation and working directories from the
 * KontekstAktualizatora argument, and passes the plan and the map of repository files to the
 * agent.
 */
using System.Activities;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Collections.Generic;

using AgentLokalny;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using AktualizatorWspolne.Kontekst;

namespace WorkflowAktualizatora.ObslugaAgenta
{
    public sealed class AktualizujKomponent: CodeActivity
    {
        public InArgument<string> NazwaSystemu { get; set; }
        public InArgument<string> NazwaKomponentu { get; set; }        
        public InArgument<KontekstAktualizatora> Kontekst { get; set; }
        public InArgument<PlanInstalacjiKomponentu> PlanDoWykonania { get; set; }
        public InArgument<Dictionary<IdPlikuRepo, string>> PlikiKomponentu { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            var nazwaSystemu = context.GetValue(NazwaSystemu);
            var nazwaKomponentu = context.GetValue(NazwaKomponentu);
            var planDoWykonania = context.GetValue(PlanDoWykonania);
            // Only the two directories are read from the context, and it must not be null because
            // they are read from it without a check.
            var instalacja = context.GetValue(Kontekst);
            var plikiKomponentu = context.GetValue(PlikiKomponentu);
            Agent agent = new Agent();
            agent.KatalogInstalacji = instalacja.KatalogInstalacji;
            agent.KatalogRoboczy = instalacja.KatalogRoboczy;
            agent.NazwaSystemu = nazwaSystemu;
            agent.NazwaKomponentu = nazwaKomponentu;
            // The file map is passed to the agent as given, with no null check here.
            agent.AktualizujKomponent(planDoWykonania, plikiKomponentu);
        }
    }
}
