/*
 * Workflow activity that runs a system rollback plan by applying each component's plan through its
 * own new Agent. The components are handled in reverse of the order in which the plan's dictionary
 * enumerates them. The same file map is shared by every component, and an empty map is used when
 * none is given.
 */
using System.Activities;
using System.Collections.Generic;

using AktualizatorWspolne.Kontekst;
using AktualizatorWspolne.Dziennik;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using AgentLokalny;

namespace WorkflowAktualizatora.ObslugaAgenta
{
    public sealed class WykonajPlanWycofania : CodeActivity
    {
        public InArgument<string> NazwaSystemu { get; set; }
        public InArgument<KontekstAktualizatora> Kontekst { get; set; }
        
        public InArgument<PlanInstalacjiSystemu> PlanWycofaniaSystemu { get; set; }
        public InArgument<Dictionary<UslugaAktualizacji.IdPlikuRepo, string>> PlikiKomponentu { get; set; }

        /// <summary>
        /// Wykonuje się w przypadku gdy następuje wykonanie planu wycofania, ze wszystkich komponentów w przypadku
        /// planu wycofywania samej aktualizacji.
        /// </summary>
        protected override void Execute(CodeActivityContext context)
        {
            var nazwaSystemu = context.GetValue(this.NazwaSystemu);
            var instalacja = context.GetValue(this.Kontekst);
            var plikiKomponentu = context.GetValue(PlikiKomponentu);
            // A missing file map becomes an empty dictionary, so the agent always gets a non-null
            // map.
            if (plikiKomponentu == null)
            {
                plikiKomponentu = new Dictionary<UslugaAktualizacji.IdPlikuRepo, string>();
            }
            PlanInstalacjiSystemu planWycofaniaSystemu = context.GetValue(PlanWycofaniaSystemu);
            
            List<string> NazwyKlucza = new List<string>();
            // Inserting each name at index 0 reverses the order: keys A, B, C give the list [C, B,
            // A], so the last component is rolled back first.
            foreach (string nazwaKomponentu in planWycofaniaSystemu.AkcjeInstalacjiKomponentow.Keys)
            {
                NazwyKlucza.Insert(0, nazwaKomponentu);
            }

            foreach (string nazwaKomponentu in NazwyKlucza)
            {
                // A separate Agent per component, set up with that component's name before
                // AktualizujKomponent runs.
                Agent agent = new Agent();
                agent.KatalogRoboczy = instalacja.KatalogRoboczy;
                agent.KatalogInstalacji = instalacja.KatalogInstalacji;
                agent.NazwaKomponentu = nazwaKomponentu;
                agent.NazwaSystemu = nazwaSystemu;
                agent.AktualizujKomponent(planWycofaniaSystemu.AkcjeInstalacjiKomponentow[nazwaKomponentu], plikiKomponentu);
            }
        }
    }
}
