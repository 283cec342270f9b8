/*
 * Builds the plan that moves an installed system to a target version by merging two plans made
 * from the same version schemas. One is a repair plan for the current image, and the other is an
 * installation-direction migration plan from the image's version to the target. Where a component
 * has both, its migration actions are moved after the repair ones. For each component, the initial
 * and final actions are merged without repeats, and the main actions are concatenated with repair
 * first. Two flags record whether either plan carried main actions, and a second entry point
 * returns the migration plan alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using UslugaAktualizacji.Wspolne;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [Serializable]
    public class FabrykaAkcjiZmianyWersjiSystemu
    {
        private SchematyWersji fSchematyWersji;
        /// <summary>
        /// Both flags are only ever set to true and never cleared, so on a reused instance they
        /// also reflect earlier calls.
        /// </summary>
        private bool fNaprawaSystemu;
        private bool fAktualizacjaSystemu;

        public bool NaprawaSystemu { get { return this.fNaprawaSystemu; } }
        public bool AktualizacjaSystemu { get { return this.fAktualizacjaSystemu; } }

        public FabrykaAkcjiZmianyWersjiSystemu(SchematyWersji schematyWersji)
        { 
            this.fSchematyWersji = schematyWersji;
        }

        public PlanInstalacjiSystemu PobierzAkcjeZmianyWersjiSystemu(ObrazWersjiSystemu obrazwersjiSystemu,
            string wersjaDocelowa = null)
        {
            var akcjeNaprawy = new FabrykaAkcjiNaprawySystemu(this.fSchematyWersji);
            // A null repair plan is treated as empty. The flag is set only when some component has
            // at least one main action, so a component with only initial or final actions does not
            // count.
            var planNaprawy = akcjeNaprawy.PobierzAkcjeNaprawy(obrazwersjiSystemu) ?? new PlanInstalacjiSystemu();
            if (planNaprawy.AkcjeInstalacjiKomponentow.Where(pnk => pnk.Value.AkcjeWlasciwe.Count > 0).Count() > 0)
            {
                this.fNaprawaSystemu = true;
            }

            var akcjeMigracji = new FabrykaAkcjiMigracjiSystemu(this.fSchematyWersji);
            // Migration runs from the image's current version to wersjaDocelowa, which is passed
            // on unchanged even when null. A null plan again becomes empty.
            var planMigracji = akcjeMigracji.PobierzPlanMigracji(obrazwersjiSystemu.Wersja.ToString(), wersjaDocelowa, UslugaAktualizacji.Wspolne.EKierunekMigracji.Instalacja) ?? new PlanInstalacjiSystemu();
            if (planMigracji.AkcjeInstalacjiKomponentow.Where(pmk => pmk.Value.AkcjeWlasciwe.Count > 0).Count() > 0)
            {
                this.fAktualizacjaSystemu = true;
            }

            var planZmianyWersji = new PlanInstalacjiSystemu();
            // Only components that have repair main actions and also appear in the migration plan
            // are shifted, and the migration action objects are changed in place.
            planNaprawy.AkcjeInstalacjiKomponentow.Where(pnk => pnk.Value.AkcjeWlasciwe.Count > 0).Select(pnk => pnk.Key).Intersect(planMigracji.AkcjeInstalacjiKomponentow.Keys)
                .ToList().ForEach(nk =>
                {
                    // For components with repair actions that are also migrated, migration actions are shifted to start after
                    // the last repair action and are marked non-critical. Example: repair orders 0
                    // to 3 give an offset of 4, so migration order 0 becomes 4.
                    uint offsetPriorytetu = planNaprawy.AkcjeInstalacjiKomponentow[nk].AkcjeWlasciwe.Any() ? planNaprawy.AkcjeInstalacjiKomponentow[nk].AkcjeWlasciwe.Max(a => a.Kolejnosc) + 1 : 0;
                    planMigracji.AkcjeInstalacjiKomponentow[nk].AkcjeWlasciwe.ForEach(am =>
                    {
                        am.Kolejnosc += offsetPriorytetu; am.CzyKrytyczna = EOdpowiedzOgolna.Nie;
                    });
                });
            // Each component from either plan gets one entry, even when all of its lists are
            // empty.
            planNaprawy.AkcjeInstalacjiKomponentow.Keys.Union(planMigracji.AkcjeInstalacjiKomponentow.Keys)
                .ToList().ForEach(nazwaKomponentu =>
                {
                    var akcjeWlasciweZmiany = new List<AkcjaInstalacjiKomponentu>();
                    var akcjePoczatkoweZmiany = new List<AkcjaDodatkowa>();
                    var akcjeKoncoweZmiany = new List<AkcjaDodatkowa>();
                    if (planNaprawy.AkcjeInstalacjiKomponentow.Keys.Contains(nazwaKomponentu))
                    {
                        // Except also drops repeated items within its source by default equality,
                        // so repeated repair initial actions are collapsed, and migration ones
                        // already taken from repair are skipped.
                        akcjePoczatkoweZmiany.AddRange(
                            planNaprawy.AkcjeInstalacjiKomponentow[nazwaKomponentu].AkcjePoczatkowe.Except(akcjePoczatkoweZmiany));
                        // Main actions are not deduplicated: repair actions come first, followed
                        // by migration ones.
                        akcjeWlasciweZmiany.AddRange(
                            planNaprawy.AkcjeInstalacjiKomponentow[nazwaKomponentu].AkcjeWlasciwe);
                        akcjeKoncoweZmiany.AddRange(
                            planNaprawy.AkcjeInstalacjiKomponentow[nazwaKomponentu].AkcjeKoncowe.Except(akcjeKoncoweZmiany));
                    }

                    if (planMigracji.AkcjeInstalacjiKomponentow.Keys.Contains(nazwaKomponentu))
                    {
                        akcjePoczatkoweZmiany.AddRange(
                            planMigracji.AkcjeInstalacjiKomponentow[nazwaKomponentu].AkcjePoczatkowe.Except(akcjePoczatkoweZmiany));
                        akcjeWlasciweZmiany.AddRange(
                            planMigracji.AkcjeInstalacjiKomponentow[nazwaKomponentu].AkcjeWlasciwe);
                        akcjeKoncoweZmiany.AddRange(
                            planMigracji.AkcjeInstalacjiKomponentow[nazwaKomponentu].AkcjeKoncowe.Except(akcjeKoncoweZmiany));
                    }

                    if (!planZmianyWersji.AkcjeInstalacjiKomponentow.Keys.Contains(nazwaKomponentu))
                    {
                        planZmianyWersji.AkcjeInstalacjiKomponentow[nazwaKomponentu] = new PlanInstalacjiKomponentu();
                        planZmianyWersji.AkcjeInstalacjiKomponentow[nazwaKomponentu].AkcjePoczatkowe = akcjePoczatkoweZmiany;
                        planZmianyWersji.AkcjeInstalacjiKomponentow[nazwaKomponentu].AkcjeWlasciwe = akcjeWlasciweZmiany;
                        planZmianyWersji.AkcjeInstalacjiKomponentow[nazwaKomponentu].AkcjeKoncowe = akcjeKoncoweZmiany;
                    }
                }
            );

            return planZmianyWersji;
        }

        /// <summary>
        /// Returns the migration plan alone, with no repair actions and without touching either
        /// flag. A null plan becomes empty.
        /// </summary>
        public PlanInstalacjiSystemu PobierzAkcjeInstalacjiSystemu(ObrazWersjiSystemu obrazwersjiSystemu,
            string wersjaDocelowa = null)
        {
            var akcjeMigracji = new FabrykaAkcjiMigracjiSystemu(this.fSchematyWersji);
            return akcjeMigracji.PobierzPlanMigracji(obrazwersjiSystemu.Wersja.ToString(), wersjaDocelowa, UslugaAktualizacji.Wspolne.EKierunekMigracji.Instalacja) ?? new PlanInstalacjiSystemu();
        }
    }
}
