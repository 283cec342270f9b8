/*
 * Builds the rollback plan for a failed system update as a workflow activity. It asks the
 * migration factory for a full uninstall plan from the new version back to the previous one and
 * copies that plan unchanged for each changed component. It then trims the failed component's part
 * using the install error, comparing the running update plan with the rollback plan by action
 * correlation. Only rollback actions tied to update actions that ran before the failed one are
 * kept, and the combined plan is returned through PlanWycofania.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using UslugaAktualizacji.Wspolne;

namespace WorkflowAktualizatora
{
    public sealed class ZbudujPlanWycofania : CodeActivity
    {
        public InArgument<String> NowaWersja { get; set; }

        public InArgument<String> PoprzedniaWersja { get; set; }

        public InArgument<List<String>> ZmienioneKomponenty { get; set; }

        public InArgument<SchematyWersji> SchematyWersji { get; set; }

        public InArgument<System.Exception> DaneBleduInstalacji { get; set; }

        public InArgument<PlanInstalacjiSystemu> PlanAktualizacjiSystemu { get; set; }

        public InArgument<PlanInstalacjiSystemu> PlanAktualizacjiDoWykonania { get; set; }

        public OutArgument<PlanInstalacjiSystemu> PlanWycofania { get; set; }


        protected override void Execute(CodeActivityContext context)
        {
            var nowaWersja = context.GetValue(NowaWersja);
            var poprzedniaWersja = context.GetValue(PoprzedniaWersja);
            var zmienioneKomponenty = context.GetValue(ZmienioneKomponenty);
            var schematyWersji = context.GetValue(SchematyWersji);
            // The error must be a BladInstalacji, because its failed action, action group and
            // component drive the trimming below; any other exception type yields null here.
            var wyjatekWycofania = context.GetValue(DaneBleduInstalacji) as BladInstalacji;
            var planAktualizacjiSystemu = context.GetValue(PlanAktualizacjiSystemu);
            var planAktualizacjiDoWykonania = context.GetValue(PlanAktualizacjiDoWykonania);

            var fabrykaAkcjiMigracji = new FabrykaAkcjiMigracjiSystemu(schematyWersji);

            // The Deinstalacja direction from nowaWersja to poprzedniaWersja gives the complete
            // rollback plan, indexed by component in the same way as the update plan.
            var pierwotnyPlanWycofania = fabrykaAkcjiMigracji.PobierzPlanMigracji(nowaWersja, poprzedniaWersja, EKierunekMigracji.Deinstalacja);

            var planWycofaniaZmienionychKomponentow = new PlanInstalacjiSystemu();
            // dodaj tylko zmienione komponenty
            zmienioneKomponenty.ForEach((k) =>
            {
                // Changed components get their whole rollback plan with no filtering; only the
                // failed component gets a trimmed plan below.
                planWycofaniaZmienionychKomponentow.AkcjeInstalacjiKomponentow.Add(k, pierwotnyPlanWycofania.AkcjeInstalacjiKomponentow[k]);
            });

            // Korelacja is the key every step below uses to find the failed action in the update
            // plan and to match update actions with rollback actions.
            var korelacjaAkcji = wyjatekWycofania.AkcjaNieudana.Korelacja;

            // Plan wycofania komponentu z uwzględnieniem wyjątku.
            var komponentPlanWycofania = new PlanInstalacjiKomponentu();

            // GrupaAkcji tells which list of the failed component held the failed action. A value
            // matching none of the three cases leaves komponentPlanWycofania as newly constructed,
            // and it is still added below.
            switch (wyjatekWycofania.GrupaAkcji)
            {
                case "AkcjePoczatkowe":
                    // TakeWhile keeps the update actions before the first one with the failed
                    // correlation and leaves out the failed action itself; if none matches, the
                    // whole list is taken. Example: update initial actions A, B, C failing at C
                    // give A, B.
                    var wykonaneAkcjePoczatkowe = planAktualizacjiSystemu.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjePoczatkowe.TakeWhile(a => a.Korelacja != korelacjaAkcji).ToList();
                    // Join keeps rollback actions whose correlation equals that of an executed
                    // action, in the rollback plan's order. Example: rollback initial actions B,
                    // X, A against executed A, B give B, A. Proper actions are left unset in this
                    // case.
                    var niewykonaneAkcjePoczatkowe = pierwotnyPlanWycofania.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjePoczatkowe.Join(wykonaneAkcjePoczatkowe, apk => apk.Korelacja, apd => apd.Korelacja, (apk, apd) => apk);
                    var niewykonaneAkcjeKoncowe = pierwotnyPlanWycofania.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjeKoncowe.Join(wykonaneAkcjePoczatkowe, akk => akk.Korelacja, apd => apd.Korelacja, (akk, apd) => akk);
                    komponentPlanWycofania.AkcjePoczatkowe = niewykonaneAkcjePoczatkowe.ToList<AkcjaDodatkowa>();
                    komponentPlanWycofania.AkcjeKoncowe = niewykonaneAkcjeKoncowe.ToList<AkcjaDodatkowa>();
                    break;
                case "AkcjeWlasciwe":
                    var akcjaNieudana = planAktualizacjiSystemu.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjeWlasciwe.Where(aw => aw.Korelacja == korelacjaAkcji).FirstOrDefault();
                    // Only the proper actions before the failure count here: rollback initial,
                    // proper and final actions are each kept only if they correlate with one of
                    // them.
                    var wykonaneAkcjeWlasciwe = planAktualizacjiSystemu.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjeWlasciwe.TakeWhile(a => a.Korelacja != korelacjaAkcji).ToList();
                    var niewykonaneAkcjeWlasciwe = pierwotnyPlanWycofania.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjeWlasciwe.Join(wykonaneAkcjeWlasciwe, awd => awd.Korelacja, aww => aww.Korelacja, (awd, aww) => awd);
                    var niewykonanePoczatkoweDodatkowe = pierwotnyPlanWycofania.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjePoczatkowe.Join(wykonaneAkcjeWlasciwe, apd => apd.Korelacja, aww => aww.Korelacja, (apd, aww) => apd);
                    var niewykonaneKoncoweDodatkowe = pierwotnyPlanWycofania.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjeKoncowe.Join(wykonaneAkcjeWlasciwe, apk => apk.Korelacja, aww => aww.Korelacja, (apk, aww) => apk);

                    komponentPlanWycofania.AkcjePoczatkowe = niewykonanePoczatkoweDodatkowe.ToList<AkcjaDodatkowa>();
                    komponentPlanWycofania.AkcjeWlasciwe = niewykonaneAkcjeWlasciwe.ToList<AkcjaInstalacjiKomponentu>();
                    komponentPlanWycofania.AkcjeKoncowe = niewykonaneKoncoweDodatkowe.ToList<AkcjaDodatkowa>();
                    break;
                case "AkcjeKoncowe":
                    // Final actions before the failed one; final rollback actions are kept only if
                    // they correlate with these.
                    var wykonaneAkcjeKoncoweCale = planAktualizacjiSystemu.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjeKoncowe.TakeWhile(a => a.Korelacja != korelacjaAkcji).ToList();
                    // Akcje poczatkowe zostaly wykonane całe.
                    var niewykonanePoczatkowe = pierwotnyPlanWycofania.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjePoczatkowe;
                    var niewykonaneKoncowe = pierwotnyPlanWycofania.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjeKoncowe.Join(wykonaneAkcjeKoncoweCale, apw => apw.Korelacja, akw => akw.Korelacja, (apw, _) => apw); ;
                    komponentPlanWycofania.AkcjePoczatkowe = niewykonanePoczatkowe.ToList<AkcjaDodatkowa>();
                    // Rollback proper actions are copied whole as well, while the final ones were
                    // filtered on the line above.
                    komponentPlanWycofania.AkcjeWlasciwe = pierwotnyPlanWycofania.AkcjeInstalacjiKomponentow[wyjatekWycofania.Komponent].AkcjeWlasciwe.ToList<AkcjaInstalacjiKomponentu>();
                    komponentPlanWycofania.AkcjeKoncowe = niewykonaneKoncowe.ToList<AkcjaDodatkowa>();
                    break;
            }

            // The failed component's trimmed plan is added last, next to the unfiltered plans of
            // the changed components, and the whole set becomes PlanWycofania.
            planWycofaniaZmienionychKomponentow.AkcjeInstalacjiKomponentow.Add(wyjatekWycofania.Komponent, komponentPlanWycofania);
            context.SetValue(PlanWycofania, planWycofaniaZmienionychKomponentow);
        }
    }
}
