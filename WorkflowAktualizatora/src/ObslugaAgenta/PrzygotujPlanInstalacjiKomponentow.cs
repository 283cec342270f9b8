/*
 * Builds the update plan that will actually run from a full per-component plan and a map of
 * repository files with their versions. Each component's initial, main and final actions are
 * cloned into a new plan. Only the main actions are then adjusted. Add-file actions take the
 * version found in the repository map. Change-file actions survive only when their target version
 * matches that map. The result goes to the output argument.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using AkcjeInstalacjiKomponentu = UslugaAktualizacji.AkcjeInstalacjiKomponentu;

namespace WorkflowAktualizatora.ObslugaAgenta
{
    public sealed class PrzygotujPlanInstalacjiKomponentow : CodeActivity
    {
        public InArgument<PlanInstalacjiSystemu> PlanAktualizacjiSystemu { get; set; }
        public InArgument<Dictionary<IdPlikuRepo, string>> PlikiKomponentu { get; set; }
        public OutArgument<PlanInstalacjiSystemu> PlanAktualizacjiDoWykonania{get;set;}

        protected override void Execute(CodeActivityContext context)
        {
            var planAktualizacji = context.GetValue(this.PlanAktualizacjiSystemu);
            var kompilacjaPlikow = context.GetValue(this.PlikiKomponentu);
            PlanInstalacjiSystemu planDoWykonania = new PlanInstalacjiSystemu();
            foreach (string nazwaKomponentuZPlanu in planAktualizacji.AkcjeInstalacjiKomponentow.Keys)
            {
                PlanInstalacjiKomponentu planAktualizacjiKomponentu = planAktualizacji.AkcjeInstalacjiKomponentow[nazwaKomponentuZPlanu];
                PlanInstalacjiKomponentu planDoWykonaniaKomponentu = new PlanInstalacjiKomponentu();
                // The Clone results, not the input plan's entries, are added here, so the version
                // edits below land on the new plan.
                planAktualizacjiKomponentu.AkcjePoczatkowe.ForEach(a => planDoWykonaniaKomponentu.AkcjePoczatkowe.Add(a.Clone() as AkcjaDodatkowa));
                planAktualizacjiKomponentu.AkcjeWlasciwe.ForEach(a => planDoWykonaniaKomponentu.AkcjeWlasciwe.Add(a.Clone() as AkcjaInstalacjiKomponentu));
                planAktualizacjiKomponentu.AkcjeKoncowe.ForEach(a => planDoWykonaniaKomponentu.AkcjeKoncowe.Add(a.Clone() as AkcjaDodatkowa));
                // Matching uses the exact runtime type, so classes derived from
                // DodajPlikKomponentu or ZmienPlikKomponentu are not picked up.
                List<AkcjaInstalacjiKomponentu> akcjeInstalacjiNowychPlikow = planDoWykonaniaKomponentu.AkcjeWlasciwe.FindAll(a => a.GetType().Equals(typeof(AkcjeInstalacjiKomponentu.DodajPlikKomponentu)));
                List<AkcjaInstalacjiKomponentu> akcjeInstalacjiZmienianychPlikow = planDoWykonaniaKomponentu.AkcjeWlasciwe.FindAll(a => a.GetType().Equals(typeof(AkcjeInstalacjiKomponentu.ZmienPlikKomponentu)));

                // When no file map is given, the component's plan is copied without any filtering.
                if (kompilacjaPlikow != null)
                {
                    foreach (IdPlikuRepo idPliku in kompilacjaPlikow.Keys)
                    {
                        // These queries are lazy, so they are evaluated against the snapshot lists
                        // above, not against the AkcjeWlasciwe list that is reassigned in this
                        // loop.
                        var nowePlikiInstalacji = akcjeInstalacjiNowychPlikow.Where(adp => (adp as AkcjeInstalacjiKomponentu.DodajPlikKomponentu).PlikRepo == idPliku.Nazwa && (adp as AkcjeInstalacjiKomponentu.DodajPlikKomponentu).Wersja != idPliku.Wersja);
                        var zmienianePlikiInstalacji = akcjeInstalacjiZmienianychPlikow.Where(azp => (azp as AkcjeInstalacjiKomponentu.ZmienPlikKomponentu).NowyPlik == idPliku.Nazwa);

                        // Only the first matching add action gets the repository version, and
                        // every change action for that file is dropped.
                        if (nowePlikiInstalacji.Count() > 0)
                        {
                            (nowePlikiInstalacji.FirstOrDefault() as AkcjeInstalacjiKomponentu.DodajPlikKomponentu).Wersja = idPliku.Wersja;
                            //usuń zmiany tego pliku z planu
                            planDoWykonaniaKomponentu.AkcjeWlasciwe = planDoWykonaniaKomponentu.AkcjeWlasciwe.Except(zmienianePlikiInstalacji).ToList();
                        }

                        var zmienianePlikiInstalacjiDociagniecie = zmienianePlikiInstalacji.Where(azp => WersjaWewnetrzna.ZeStringa((azp as AkcjeInstalacjiKomponentu.ZmienPlikKomponentu).NowaWersja) == WersjaWewnetrzna.ZeStringa(idPliku.Wersja));
                        var zmienianePlikiInstalacjiBezDociagniecia = zmienianePlikiInstalacji.Except(zmienianePlikiInstalacjiDociagniecie);

                        planDoWykonaniaKomponentu.AkcjeWlasciwe = planDoWykonaniaKomponentu.AkcjeWlasciwe.Except(zmienianePlikiInstalacjiBezDociagniecia).ToList();
                    }
                }

                // The adjusted plan is stored under the same component name that it had in the
                // input plan.
                planDoWykonania.AkcjeInstalacjiKomponentow.Add(nazwaKomponentuZPlanu, planDoWykonaniaKomponentu);
            }
            context.SetValue(this.PlanAktualizacjiDoWykonania, planDoWykonania);
        }

    }
}
