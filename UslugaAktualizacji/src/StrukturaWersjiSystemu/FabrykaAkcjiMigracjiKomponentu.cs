using System;
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using UslugaAktualizacji.Wspolne;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [Serializable]
    public class FabrykaAkcjiMigracjiKomponentu
    {
        /// <summary>
        /// Used only by the constructor's lookup; both queries read fSchematyKomponentu instead.
        /// </summary>
        private SchematyWersji fSchematyWersji = null;

        /// <summary>
        /// The chosen component's versions sorted ascending by Wersja; each query works on a copy
        /// and never changes this list.
        /// </summary>
        private List<InfoInstalacjiWersjiKomponentu> fSchematyKomponentu = null;

        public FabrykaAkcjiMigracjiKomponentu(SchematyWersji schematyWersji, string nazwaKomponentu)
        {
            this.fSchematyWersji = schematyWersji;
            // The component name is matched ignoring case, and the first matching component is
            // used if a name repeats.
            this.fSchematyKomponentu = (from w in fSchematyWersji.Komponenty.FirstOrDefault(s => string.Compare(s.Nazwa, nazwaKomponentu, true) == 0).Wersje orderby w.Wersja select w).ToList();
            if (this.fSchematyKomponentu == null)
            {
                throw new Exception(string.Format("Schemat komponentu nie został zdefiniowany: \"{0}\".", ""));
            }
        }

        /// <summary>
        /// Returns a plan whose Akcje holds the keys "AkcjeWstepne" and "AkcjeKoncowe". For
        /// Instalacja it takes the target version's install extras, and for any other direction it
        /// takes the current version's uninstall extras. The other bound is resolved but does not
        /// change the result. A version string that is passed must equal a schema version once
        /// parsed.
        /// </summary>
        public PlanAkcjiDodatkowych PobierzAkcjeDodatkoweKomponentu(string wersjaBiezaca = null, string wersjaDocelowa = null, EKierunekMigracji kierunek = EKierunekMigracji.Instalacja)
        {
            PlanAkcjiDodatkowych akcjeDodPlan = new PlanAkcjiDodatkowych();
            // Both keys are created up front, so callers can index them even when the chosen
            // version lists no extra actions.
            akcjeDodPlan.Akcje.Add("AkcjeWstepne", new List<AkcjaDodatkowa>());
            akcjeDodPlan.Akcje.Add("AkcjeKoncowe", new List<AkcjaDodatkowa>());

            // A null string means "use the default end of the sorted list" rather than a parsed
            // version.
            WersjaWewnetrzna? wersjaBiezacaWew = null;
            if (wersjaBiezaca != null)
            {
                wersjaBiezacaWew = WersjaWewnetrzna.ZeStringa(wersjaBiezaca);
            }
            WersjaWewnetrzna? wersjaDocelowaWew = null;
            if (wersjaDocelowa != null)
            {
                wersjaDocelowaWew = WersjaWewnetrzna.ZeStringa(wersjaDocelowa);
            }

            // ToList makes a copy, so the insert below leaves fSchematyKomponentu holding only
            // real versions.
            List<InfoInstalacjiWersjiKomponentu> schematyWersji = fSchematyKomponentu.ToList();
            // This baseline is the lowest entry unless a schema version sorts below it, so an
            // install without a current version starts from here.
            schematyWersji.Insert(0, new InfoInstalacjiWersjiKomponentu { Duza = 0, Mala = 0, Kompilacja = 0, Poprawka = 0 });

            if (kierunek == EKierunekMigracji.Instalacja)
            {
                IOrderedEnumerable<InfoInstalacjiWersjiKomponentu> schematyPosortowane = from w in schematyWersji orderby w.Wersja select w;
                // Without a current version the install starts from the first entry in ascending
                // order, normally the baseline.
                InfoInstalacjiWersjiKomponentu schematBiezacy = wersjaBiezacaWew.HasValue ? schematyPosortowane.FirstOrDefault(s => s.Wersja == wersjaBiezacaWew) :
                                                                            schematyPosortowane.First();
                // Without a target the install aims at the highest version.
                InfoInstalacjiWersjiKomponentu schematDocelowy = wersjaDocelowaWew.HasValue ? schematyPosortowane.FirstOrDefault(s => s.Wersja == wersjaDocelowaWew) :
                                                                            schematyPosortowane.Last();

                // The target version's preliminary and final actions are collected, so a fresh
                // install gets them too. Except yields distinct items, so a version listing the
                // same action twice contributes it once.
                List<AkcjaDodatkowa> akcjeWstepneDoDodania = schematDocelowy.AkcjeInstalacji.AkcjeWstepne.Except(akcjeDodPlan.Akcje["AkcjeWstepne"]).ToList();
                List<AkcjaDodatkowa> akcjeKoncoweDoDodania = schematDocelowy.AkcjeInstalacji.AkcjeKoncowe.Except(akcjeDodPlan.Akcje["AkcjeKoncowe"]).ToList();

                akcjeDodPlan.Akcje["AkcjeWstepne"].AddRange(akcjeWstepneDoDodania);
                akcjeDodPlan.Akcje["AkcjeKoncowe"].AddRange(akcjeKoncoweDoDodania);
            }
            else
            {
                // Descending order flips the defaults: First is the highest version and Last is
                // the lowest, normally the baseline.
                IOrderedEnumerable<InfoInstalacjiWersjiKomponentu> schematyPosortowane = from w in schematyWersji orderby w.Wersja descending select w;
                InfoInstalacjiWersjiKomponentu schematBiezacy = wersjaBiezacaWew.HasValue ? schematyPosortowane.FirstOrDefault(s => s.Wersja == wersjaBiezacaWew) :
                                                                            schematyPosortowane.First();

                InfoInstalacjiWersjiKomponentu schematDocelowy = wersjaDocelowaWew.HasValue ? schematyPosortowane.FirstOrDefault(s => s.Wersja == wersjaDocelowaWew) :
                                                                            schematyPosortowane.Last();

                // The version being uninstalled gives its uninstall preliminary and final actions.
                List<AkcjaDodatkowa> akcjeWstepneDoDodania = schematBiezacy.AkcjeDezinstalacji.AkcjeWstepne.Except(akcjeDodPlan.Akcje["AkcjeWstepne"]).ToList();
                List<AkcjaDodatkowa> akcjeKoncoweDoDodania = schematBiezacy.AkcjeDezinstalacji.AkcjeKoncowe.Except(akcjeDodPlan.Akcje["AkcjeKoncowe"]).ToList();

                akcjeDodPlan.Akcje["AkcjeWstepne"].AddRange(akcjeWstepneDoDodania);
                akcjeDodPlan.Akcje["AkcjeKoncowe"].AddRange(akcjeKoncoweDoDodania);
            }

            return akcjeDodPlan;
        }

        /// <summary>
        /// Returns the main actions (AkcjeWlasciwe) of each version above the lower bound up to and
        /// including the upper bound, in walk order. It returns null when both bounds are the same
        /// version or when the direction is neither Instalacja nor Deinstalacja, so callers must
        /// check for null.
        /// </summary>
        public List<AkcjaInstalacjiKomponentu> PobierzAkcjeMigracjiKomponentu(string wersjaBiezaca = null, string wersjaDocelowa = null, EKierunekMigracji kierunek = EKierunekMigracji.Instalacja)
        {
            // Stays null for an unrecognised direction and is returned as such.
            List<AkcjaInstalacjiKomponentu> akcjeInstalacji = null;

            WersjaWewnetrzna? wersjaBiezacaWew = null;
            if (wersjaBiezaca != null)
            {
                wersjaBiezacaWew = WersjaWewnetrzna.ZeStringa(wersjaBiezaca);
            }
            WersjaWewnetrzna? wersjaDocelowaWew = null;
            if (wersjaDocelowa != null)
            {
                wersjaDocelowaWew = WersjaWewnetrzna.ZeStringa(wersjaDocelowa);
            }

            List<InfoInstalacjiWersjiKomponentu> schematyWersji = fSchematyKomponentu.ToList();
            schematyWersji.Insert(0, new InfoInstalacjiWersjiKomponentu { Duza = 0, Mala = 0, Kompilacja = 0, Poprawka = 0 });

            if (kierunek == EKierunekMigracji.Instalacja)
            {
                IOrderedEnumerable<InfoInstalacjiWersjiKomponentu> schematyPosortowane = from w in schematyWersji orderby w.Wersja select w;
                InfoInstalacjiWersjiKomponentu schematBiezacy = wersjaBiezacaWew.HasValue ? schematyPosortowane.FirstOrDefault(s => s.Wersja == wersjaBiezacaWew) :
                                                                            schematyPosortowane.First();
                InfoInstalacjiWersjiKomponentu schematDocelowy = wersjaDocelowaWew.HasValue ? schematyPosortowane.FirstOrDefault(s => s.Wersja == wersjaDocelowaWew) :
                                                                            schematyPosortowane.Last();
                // Equal bounds mean there is nothing to migrate.
                if (schematBiezacy.Wersja.CompareTo(schematDocelowy.Wersja) == 0)
                {
                    return null;
                }

                // The two bounds are ordered by version, so the walk below always runs upward and
                // uses install actions even when the current version is above the target. Here
                // schematStarszy is the higher bound and schematMlodszy the lower.
                List<InfoInstalacjiWersjiKomponentu> schematy = (from s in new InfoInstalacjiWersjiKomponentu[] { schematBiezacy, schematDocelowy } orderby s.Wersja select s).ToList();
                InfoInstalacjiWersjiKomponentu schematStarszy = schematy.Last();
                InfoInstalacjiWersjiKomponentu schematMlodszy = schematy.First();
                if (schematBiezacy.Wersja == schematDocelowy.Wersja)
                {
                    return null;
                }

                akcjeInstalacji = new List<AkcjaInstalacjiKomponentu>();
                // Skips up to and including the lower bound, then takes entries through the upper
                // bound. For versions 0, 1, 2, 3 with current 1 and target 3, this appends the
                // install actions of 2 and then 3. With no arguments it covers every real version
                // from the lowest up, because the baseline is the skipped lower bound.
                schematyPosortowane.
                        SkipWhile(s => s.Wersja.CompareTo(schematMlodszy.Wersja) <= 0).
                        TakeWhile(s => s.Wersja.CompareTo(schematStarszy.Wersja) <= 0).ToList().
                            ForEach(s => akcjeInstalacji.AddRange(s.AkcjeInstalacji.AkcjeWlasciwe));
            }
            else if (kierunek == EKierunekMigracji.Deinstalacja)
            {
                // Same defaults as in PobierzAkcjeDodatkoweKomponentu: the current version falls
                // back to the highest and the target to the lowest.
                IOrderedEnumerable<InfoInstalacjiWersjiKomponentu> schematyPosortowane = from w in schematyWersji orderby w.Wersja descending select w;
                InfoInstalacjiWersjiKomponentu schematBiezacy = wersjaBiezacaWew.HasValue ? schematyPosortowane.FirstOrDefault(s => s.Wersja == wersjaBiezacaWew) :
                                                                            schematyPosortowane.First();

                InfoInstalacjiWersjiKomponentu schematDocelowy = wersjaDocelowaWew.HasValue ? schematyPosortowane.FirstOrDefault(s => s.Wersja == wersjaDocelowaWew) :
                                                                            schematyPosortowane.Last();

                // Sorted descending, schematStarszy is again the higher bound and schematMlodszy
                // the lower, so the walk goes downward whichever argument is larger.
                List<InfoInstalacjiWersjiKomponentu> schematy = (from s in new InfoInstalacjiWersjiKomponentu[] { schematBiezacy, schematDocelowy } orderby s.Wersja descending select s).ToList();
                InfoInstalacjiWersjiKomponentu schematStarszy = schematy.First();
                InfoInstalacjiWersjiKomponentu schematMlodszy = schematy.Last();
                if (schematBiezacy.Wersja == schematDocelowy.Wersja)
                {
                    return null;
                }

                // With no arguments the walk runs from the newest version down to the baseline but
                // not including it, so the uninstall actions of every real version are returned,
                // newest first.
                akcjeInstalacji = new List<AkcjaInstalacjiKomponentu>();
                // Mirrors the install walk: the current (upper) bound is included and the target
                // excluded. For versions 0, 1, 2, 3 with current 3 and target 1, this appends the
                // uninstall actions of 3 and 2, in that order.
                schematyPosortowane.
                        SkipWhile(s => s.Wersja.CompareTo(schematStarszy.Wersja) > 0).
                        TakeWhile(s => s.Wersja.CompareTo(schematMlodszy.Wersja) > 0).ToList().
                            ForEach(s => akcjeInstalacji.AddRange(s.AkcjeDezinstalacji.AkcjeWlasciwe));
            }

            // Holds the appended actions, or is still null when the direction matched neither
            // branch.
            return akcjeInstalacji;
        }
    }
}
