/*
 * Turns the system's current version image into an installation plan. If the image's version is
 * missing from the schemas, a substitute version is logged and written back through ObrazSystemu.
 * When the update mode is NicAutomatycznie, the activity stops before building a plan, so
 * PlanZmianyWersji is never set. Otherwise the target version is the limit if one is given.
 * Without a limit, it is the installed version in repair mode and the highest schema version in
 * other modes. The plan is then adjusted so that a folder added identically by several components
 * keeps its conflict mode in only one of them, and the others skip it.
 */
using System;
using System.Activities;
using System.Linq;

using AktualizatorWspolne.Dziennik;
using AktualizatorWspolne.Kontekst;

using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.StrukturaWersjiSystemu;

namespace WorkflowAktualizatora
{
    public sealed class ZbudujPlanZmianyWersjiSystemu : CodeActivity
    {
        public InArgument<SchematyWersji> SchematyWersji { get; set; }

        public InOutArgument<ObrazWersjiSystemu> ObrazSystemu { get; set; }

        public InArgument<InformacjeSystemu> InformacjeSystemu { get; set; }

        public InArgument<string> OgraniczenieWersji { get; set; }

        public OutArgument<PlanInstalacjiSystemu> PlanZmianyWersji { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            var schematyWersji = context.GetValue(SchematyWersji);
            var obrazSystemu = context.GetValue(ObrazSystemu);
            var infoSystemu = context.GetValue(InformacjeSystemu);
            var ograniczenieWersji = context.GetValue(OgraniczenieWersji);
            var dziennik = ManagerDziennika.PobierzDziennik();

            // Example: with schema versions 1.0, 1.2 and 2.0, image 1.5 falls back to 1.2, the
            // highest version not above it; image 0.5 has none below it and falls back to the
            // lowest, 1.0. An empty version list makes First throw.
            if (!schematyWersji.Wersje.Where((w) => w.Wersja == obrazSystemu.Wersja).Any())
            {
                dziennik.Dodaj(ETypZdarzenia.Ostrzezenie, 1, "Nie odnaleziono wersji " + obrazSystemu.Wersja.ToString());
                var wersja = schematyWersji.Wersje
                    .Where((w) => w.Wersja.CompareTo(obrazSystemu.Wersja) <= 0)
                    .OrderBy((w) => w.Wersja)
                    .LastOrDefault()
                    ??
                    schematyWersji.Wersje.OrderBy((w) => w.Wersja).First();
                // The substitute image is built from the schemas alone and replaces the one passed
                // in.
                var wersjaObrazSystemu = new FabrykaObrazuWersjiSystemu(schematyWersji).PobierzStruktureWersji(wersja.Wersja.ToString());
                dziennik.Dodaj(ETypZdarzenia.Ostrzezenie, 1, "Zastępczo będzie użyta wersja " + wersja.Wersja.ToString());
                obrazSystemu = wersjaObrazSystemu;
                context.SetValue(ObrazSystemu, obrazSystemu);
            }

            // No plan is built in this mode, and PlanZmianyWersji keeps no value from this run.
            if (infoSystemu.TrybAktualizacji == ETrybAktualizacji.NicAutomatycznie)
            {
                return;
            }

            PlanInstalacjiSystemu planInstalacjiSystemu;
            if (ograniczenieWersji == null)
            {
                // Brak oganiczenie przy wersji; czyli wybrana wersja = maksymalna wersja
                var wersja = schematyWersji.Wersje
                    .OrderBy((w) => w.Wersja)
                    .Last().Wersja.ToString();
                var fabrykaPlanuZmianyWersjiSystemu = new FabrykaAkcjiZmianyWersjiSystemu(schematyWersji);

                // In automatic repair the target is the installed version, so the plan only
                // repairs it instead of moving to the newest version.
                planInstalacjiSystemu = fabrykaPlanuZmianyWersjiSystemu
                    .PobierzAkcjeZmianyWersjiSystemu(
                        obrazSystemu,
                        infoSystemu.TrybAktualizacji == ETrybAktualizacji.NaprawaAutomatycznie
                        ? infoSystemu.Wersja.ToString()
                        : wersja);

                if (fabrykaPlanuZmianyWersjiSystemu.NaprawaSystemu)
                {
                    dziennik.Dodaj(ETypZdarzenia.Informacja, 1, "System wymaga naprawy");
                }
                if (fabrykaPlanuZmianyWersjiSystemu.AktualizacjaSystemu)
                {
                    dziennik.Dodaj(ETypZdarzenia.Informacja, 1, "System wymaga aktualizacji");
                }
            }
            else
            {
                var fabrykaPlanuZmianyWersjiSystemu = new FabrykaAkcjiZmianyWersjiSystemu(schematyWersji);
                planInstalacjiSystemu = fabrykaPlanuZmianyWersjiSystemu
                    .PobierzAkcjeZmianyWersjiSystemu(
                        obrazSystemu,
                        ograniczenieWersji);
                
                if (fabrykaPlanuZmianyWersjiSystemu.NaprawaSystemu)
                {
                    dziennik.Dodaj(ETypZdarzenia.Informacja, 1, "System wymaga naprawy");
                }
                if (fabrykaPlanuZmianyWersjiSystemu.AktualizacjaSystemu)
                {
                    dziennik.Dodaj(ETypZdarzenia.Informacja, 1, "System wymaga aktualizacji");
                }
            }

            // Each ordered pair of distinct components is compared: folder additions in the other
            // component that match one in the current component are switched to Pomin.
            foreach (var akcjeInstalacjiKomponentu in planInstalacjiSystemu.AkcjeInstalacjiKomponentow)
            {
                foreach (var akcjeInstalacjiKomponentuKlucze in
                    planInstalacjiSystemu.AkcjeInstalacjiKomponentow.Keys
                    .Where(
                        (k) => k != akcjeInstalacjiKomponentu.Key))
                {
                    var akcjeInstalacjiKomponentuPoprzedniejWersji
                        = planInstalacjiSystemu.AkcjeInstalacjiKomponentow[akcjeInstalacjiKomponentuKlucze];

                    // The exact type is checked with GetType, so types derived from DodajFolder
                    // are not included.
                    var listaWlasciwychDodanychFolderow =
                        (from AkcjaInstalacjiKomponentu ak in akcjeInstalacjiKomponentu.Value.AkcjeWlasciwe
                         where ak.GetType() == typeof(DodajFolder)
                         select ak as DodajFolder).ToList();

                    var listaWlasciwychDodanychFolderowPoprzedniejWersji =
                        (from AkcjaInstalacjiKomponentu ak in akcjeInstalacjiKomponentuPoprzedniejWersji.AkcjeWlasciwe
                         where ak.GetType() == typeof(DodajFolder)
                         select ak as DodajFolder).ToList();

                    // Folders match when path, name and conflict mode are equal. Example: if A and
                    // B both add the same folder with the same mode, then with A as the current
                    // key B's copy becomes Pomin. With B as the current key, the modes no longer
                    // match, so A's copy keeps its mode. The component enumerated first keeps the
                    // original setting.
                    foreach (var dodanyWlasciwyFolder in
                        (from df1 in (from df1 in listaWlasciwychDodanychFolderowPoprzedniejWersji select df1).ToList()
                         join df2 in (from df2 in listaWlasciwychDodanychFolderow select df2).ToList()
                         on df1.Sciezka + df1.Nazwa + df1.GdyJuzIstnieje.ToString() equals df2.Sciezka + df2.Nazwa + df2.GdyJuzIstnieje.ToString()
                         select df1).ToList())
                    {
                        dodanyWlasciwyFolder.GdyJuzIstnieje = EKonflikt.Pomin;
                    }
                }
            }

            context.SetValue(PlanZmianyWersji, planInstalacjiSystemu);
        }
    }
}
