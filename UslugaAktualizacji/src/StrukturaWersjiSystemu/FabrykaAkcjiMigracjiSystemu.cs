/*
 * Builds a system migration plan between two versions from the version schemas. It adds a zero
 * version to the schema versions and orders them by direction. It picks a start and an end
 * version, then pairs up the components of both by lowercased name. For each component,
 * FabrykaAkcjiMigracjiKomponentu supplies the main, initial and final actions. Components whose
 * main actions come back null are then dropped from the plan.
 */
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using UslugaAktualizacji.Wspolne;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    public class FabrykaAkcjiMigracjiSystemu
    {
        private SchematyWersji fSchematyWersji;

        public FabrykaAkcjiMigracjiSystemu(SchematyWersji schematyWersji)
        {
            fSchematyWersji = schematyWersji;
        }
        
        public PlanInstalacjiSystemu PobierzPlanMigracji(string wersjaBiezaca = null, string wersjaDocelowa = null, EKierunekMigracji kierunek = EKierunekMigracji.Instalacja)
        {
            //Jeżeli wersjaBiezaca jest null, to nie występuje

            WersjaWewnetrzna? wersjaBiezacaWew = null;
            if (wersjaBiezaca != null)
                wersjaBiezacaWew = WersjaWewnetrzna.ZeStringa(wersjaBiezaca);
            WersjaWewnetrzna? wersjaDocelowaWew = null;
            if (wersjaDocelowa != null)
                wersjaDocelowaWew = WersjaWewnetrzna.ZeStringa(wersjaDocelowa);

            List<InfoWersjiSystemu> wersje = fSchematyWersji.Wersje.ToList();
            // The zero version has no components, so a plan starting from it installs every
            // component of the end version from nothing.
            wersje.Insert(0, new InfoWersjiSystemu() { Duza = 0, Mala = 0, Kompilacja = 0, Poprawka = 0 });

            // For any other direction the order is descending, so the zero version comes last and
            // becomes the default end.
            var wersjeWKolejnosci = (kierunek == EKierunekMigracji.Instalacja) ? wersje.OrderBy(w => w.Wersja) : wersje.OrderByDescending(w => w.Wersja);
            var wersjaPoczatkowa = (wersjaBiezacaWew != null) ? wersjeWKolejnosci.FirstOrDefault(s => s.Wersja == wersjaBiezacaWew) : wersjeWKolejnosci.First();
            if (wersjaPoczatkowa == null)
                wersjaPoczatkowa = wersjeWKolejnosci.First();
            var wersjaKoncowa = (wersjaDocelowaWew != null) ? wersjeWKolejnosci.FirstOrDefault(s => s.Wersja == wersjaDocelowaWew) : wersjeWKolejnosci.Last();


            // Equal start and end versions give null, not an empty plan.
            if (wersjaPoczatkowa.Wersja == wersjaKoncowa.Wersja)
                return null;

            // This is a left join: Docelowa is null for components missing from the end version.
            var komponentyBiezace = from b in wersjaPoczatkowa.Komponenty
                    join d in wersjaKoncowa.Komponenty on b.Nazwa.ToLower() equals d.Nazwa.ToLower() into g
                    from a in g.DefaultIfEmpty()
                    select new { Komponent = b.Nazwa.ToLower(), Biezaca = b.Wersja.ToString(), Docelowa = (a != null) ? a.Wersja.ToString() : null };

            var komponentyDocelowe = from d in wersjaKoncowa.Komponenty
                    join b in wersjaPoczatkowa.Komponenty on d.Nazwa.ToLower() equals b.Nazwa.ToLower() into g
                    from a in g.DefaultIfEmpty()
                    select new { Komponent = d.Nazwa.ToLower(), Biezaca = (a != null) ? a.Wersja.ToString() : null , Docelowa = d.Wersja.ToString() };

            var planMigracji = new PlanInstalacjiSystemu();

            // A component present in both versions yields equal pairs from both queries, which
            // Union merges into one.
            komponentyBiezace.Union(komponentyDocelowe).ToList().ForEach(p =>
            {
                if (!planMigracji.AkcjeInstalacjiKomponentow.Keys.Contains(p.Komponent))
                    planMigracji.AkcjeInstalacjiKomponentow[p.Komponent] = new PlanInstalacjiKomponentu();

                FabrykaAkcjiMigracjiKomponentu fabrykaAkcji = new FabrykaAkcjiMigracjiKomponentu(fSchematyWersji, p.Komponent);
                planMigracji.AkcjeInstalacjiKomponentow[p.Komponent].AkcjeWlasciwe = fabrykaAkcji.PobierzAkcjeMigracjiKomponentu(p.Biezaca, p.Docelowa, kierunek);

                //////Pobieramy akcje dodatkowe.
                var akcjeDodatkowe = fabrykaAkcji.PobierzAkcjeDodatkoweKomponentu(p.Biezaca, p.Docelowa, kierunek);

                // The result of PobierzAkcjeDodatkoweKomponentu must hold the keys AkcjeWstepne
                // and AkcjeKoncowe.
                planMigracji.AkcjeInstalacjiKomponentow[p.Komponent].AkcjePoczatkowe = akcjeDodatkowe.Akcje["AkcjeWstepne"];
                planMigracji.AkcjeInstalacjiKomponentow[p.Komponent].AkcjeKoncowe = akcjeDodatkowe.Akcje["AkcjeKoncowe"];
            });

            // Components whose version does not change get no actions (null) and are dropped.
            planMigracji.AkcjeInstalacjiKomponentow.Where(a => a.Value.AkcjeWlasciwe == null).ToList().ForEach(a => planMigracji.AkcjeInstalacjiKomponentow.Remove(a.Key));

            return planMigracji;
        }
    }
}
