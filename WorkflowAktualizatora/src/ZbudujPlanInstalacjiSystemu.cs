using System.Activities;
using System.Linq;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.StrukturaWersjiSystemu;

namespace WorkflowAktualizatora
{
    using AktualizatorWspolne.Kontekst;

    /// <summary>
    /// Czynność wykorzystana do zbudowania planu instalacji systemu na podstawie planu działania oraz informacji znajdujących się w schemacie wersji aktualizowanego systemu
    /// </summary>
    public sealed class ZbudujPlanInstalacjiSystemu : CodeActivity
    {
        /// <summary>
        /// Schematy wersji systemu, używane do sprawdzania dostępnych wersji i weryfikacji wersji poszczególnych komponentów używanych w systemie
        /// </summary>
        public InArgument<SchematyWersji> SchematyWersji { get; set; }

        /// <summary>
        /// Obraz wersji systemu, który na bieżąco jest zmieniany i na koniec jego budowania przekazywany w wyniku działania kolejnej czynności
        /// </summary>
        public InArgument<ObrazWersjiSystemu> ObrazSystemu { get; set; }

        /// <summary>
        /// Informacje o systemie
        /// </summary>
        public InArgument<InformacjeSystemu> InformacjeSystemu { get; set; }

        /// <summary>
        /// Wersja, do której wymagane jest wykonanie akcji aktualizacji/instalacji
        /// </summary>
        public InArgument<string> OgraniczenieWersji { get; set; }

        /// <summary>
        /// Plan instalacji systemu
        /// </summary>
        public OutArgument<PlanInstalacjiSystemu> PlanInstalacji { get; set; }


        /// <summary>
        /// Builds the system installation plan up to the version limit, or up to the newest known
        /// version when no limit is given.
        /// </summary>
        protected override void Execute(CodeActivityContext context)
        {
            var schematyWersji = context.GetValue(SchematyWersji);
            var obrazSystemu = context.GetValue(ObrazSystemu);
            var infoSystemu = context.GetValue(InformacjeSystemu);
            var ograniczenieWersji = context.GetValue(OgraniczenieWersji);

            // Jeżeli tryb aktualizacji jest Aktywny, oznacza to, że agent ma zostać zainstalowany
            // w takiej sytuacji algorytm aktualizacji wykonany przez workflow nie ma sensu
            // i wymagane jest zakończenie dalszego wykonania workflow
            if (infoSystemu.TrybAktualizacji == ETrybAktualizacji.NicAutomatycznie)
            {
                // No value is set for PlanInstalacji on this path, so later steps must handle a
                // missing plan.
                return;
            }

            var fabrykaAkcjiZmianyWersjiSystemu = new FabrykaAkcjiZmianyWersjiSystemu(schematyWersji);
            PlanInstalacjiSystemu planZmianyWersji;

            if (ograniczenieWersji == null)
            {
                // The target is the highest version in the schemas; Last on an empty Wersje
                // collection throws.
                var wersjaDocelowa = schematyWersji.Wersje.OrderBy(w => w.Wersja).Last().Wersja.ToString();
                planZmianyWersji = fabrykaAkcjiZmianyWersjiSystemu.PobierzAkcjeInstalacjiSystemu(obrazSystemu, wersjaDocelowa);
                context.SetValue(PlanInstalacji, planZmianyWersji);
                return;
            }

            // A non-null limit is passed to the factory as given, so it becomes the target
            // version.
            planZmianyWersji = fabrykaAkcjiZmianyWersjiSystemu.PobierzAkcjeInstalacjiSystemu(obrazSystemu, ograniczenieWersji);
            context.SetValue(PlanInstalacji, planZmianyWersji);
        }
    }
}
