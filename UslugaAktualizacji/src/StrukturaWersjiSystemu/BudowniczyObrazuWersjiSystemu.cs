/*
 * Applies an installation plan to a system version image, changing the image in place. Each
 * component the plan names is matched to an image component by case-insensitive name, or added to
 * the image with only that name. A per-component builder that shares the same version schemas then
 * replays that component's main actions on it. Every component is matched or created in a first
 * pass before any actions run in the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.Wspolne;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [Serializable]
    public class BudowniczyObrazuWersjiSystemu
    {
        private SchematyWersji fSchematyWersji;
        private ObrazWersjiSystemu fObrazWersjiSystemu;

        public BudowniczyObrazuWersjiSystemu(ObrazWersjiSystemu obrazWersjiSystemu,
            SchematyWersji schematyWersji)
        {
            this.fObrazWersjiSystemu = obrazWersjiSystemu;
            this.fSchematyWersji = schematyWersji;
        }

        public void Wykonaj(PlanInstalacjiSystemu plan)
        {
            var AkcjeDlaKomponentow = new List<AkcjeDlaKomponentu>();
            foreach (var akcjaKomponentu in plan.AkcjeInstalacjiKomponentow)
            {
                var Komponent = this.fObrazWersjiSystemu.Komponenty.FirstOrDefault(k => string.Compare(k.Nazwa, akcjaKomponentu.Key, true) == 0);
                if (Komponent == null)
                {
                    // The assignment inside Add keeps Komponent pointing at the instance just
                    // inserted.
                    this.fObrazWersjiSystemu.Komponenty.Add(Komponent = new ObrazKomponentu
                    {
                        Nazwa = akcjaKomponentu.Key
                    });
                }
                // Only the main actions are carried, so the plan's initial and final actions are
                // not applied here.
                AkcjeDlaKomponentow.Add(new AkcjeDlaKomponentu { Komponent = Komponent, Akcje = akcjaKomponentu.Value.AkcjeWlasciwe });
            }

            AkcjeDlaKomponentow.ForEach(a =>
            {
                var budowniczyObrazuWersjiKomponentu = new BudowniczyObrazuWersjiKomponentu(a.Komponent, this.fSchematyWersji);
                budowniczyObrazuWersjiKomponentu.WykonajListe(a.Akcje);
            });
        }

        private class AkcjeDlaKomponentu
        {
            public ObrazKomponentu Komponent { get; set; }

            public List<AkcjaInstalacjiKomponentu> Akcje { get; set; }
        }
    }

}
