using System.Activities;
using System.Linq;

using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.ProcesInstalacji;

namespace WorkflowAktualizatora
{
    using AktualizatorWspolne.Kontekst;

    /// <summary>
    /// Czynność służy do utworzenia planu instalacji dla danego agenta
    /// </summary>
    public sealed class UtworzPlanInstalacjiAgenta : CodeActivity
    {
        /// <summary>
        /// Plan aktualizacji systemu otrzymany od centrum aktualizacji
        /// </summary>
        public InArgument<PlanInstalacjiSystemu> PlanZmianyWersjiSystemu { get; set; }

        /// <summary>
        /// Kontekst usługi agenta na ściezkę do plików konfiguracyjnych
        /// </summary>
        public InArgument<KontekstAktualizatora> Kontekst { get; set; }

        /// <summary>
        /// Nazwa systemu, dla którego ma zostać stworzony plan instalacji
        /// </summary>
        public InArgument<string> NazwaSystemu { get; set; }

        /// <summary>
        /// Plan instalacji danego agenta, który jest tworzony przez fabrykę na podstawie otrzymanego planu i nazwy systemu
        /// </summary>
        public InOutArgument<PlanInstalacjiAgenta> PlanZmianyWersjiDlaAgenta { get; set; }

        /// <summary>
        /// KwAdres agenta działającego na danym komputerze, którego koniecznie jest zaktualizować
        /// </summary>
        public InArgument<int> AdresKwAgenta { get; set; }
        
        /// <summary>
        /// Collects, for components running on the given agent address, their install actions from
        /// the system plan.
        /// </summary>
        protected override void Execute(CodeActivityContext context)
        {
            var planZmianySystemu = context.GetValue(PlanZmianyWersjiSystemu);
            var ctxAkt       = context.GetValue(Kontekst);
            var nazwaSystemu = context.GetValue(NazwaSystemu);

            var adresKwAgenta = context.GetValue(AdresKwAgenta);

            PlanInstalacjiAgenta planAgenta = null;
            
            // Components are those whose KW address equals this agent's address.
            var komponentyDzialajaceNaAgencie = ctxAkt.Systemy[nazwaSystemu].AdresyKwKomponentow.Where(aKw => aKw.Value == adresKwAgenta).Select(aKw => aKw.Key).ToList();

            foreach (var komponent in komponentyDzialajaceNaAgencie)
            {
                // FirstOrDefault on key-value pairs returns a default pair with a null Key when
                // the component is absent from the plan.
                var komponentPlanu = planZmianySystemu.AkcjeInstalacjiKomponentow.FirstOrDefault(p => p.Key == komponent);

                // The agent plan is created only if the agent has at least one component, so it
                // stays null for an agent with none.
                if (planAgenta == null)
                {
                    planAgenta = new PlanInstalacjiAgenta { PlanInstalacjiKomponentow = new System.Collections.Generic.Dictionary<string, PlanInstalacjiKomponentu>() };
                }

                // Components without actions in the system plan are left out of the agent plan.
                if (komponentPlanu.Key != null)
                {
                    // Add requires unique keys, so a component name listed twice for this agent
                    // would fail here.
                    planAgenta.PlanInstalacjiKomponentow.Add(komponentPlanu.Key, komponentPlanu.Value);
                }
            }

            context.SetValue(PlanZmianyWersjiDlaAgenta, planAgenta);
        }
    }
}
