/*
 * Builds the plan for withdrawing a component. It asks FabrykaAkcjiMigracjiKomponentu for the
 * migration actions between two versions of one component and keeps only those whose Korelacja
 * also appears among the actions of the plan passed to the constructor as planDoWykonania. The
 * constructor looks up the component's schema by exact name and orders its versions from newest to
 * oldest.
 */
using AktualizatorWspolne;
using System;
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.ProcesInstalacji;
using UslugaAktualizacji.Wspolne;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
	[Serializable]
    public class FabrykaAkcjiWycofaniaKomponentu
    {
        private String fNazwaKomponentu;
        private SchematyWersji fSchematyWersji;
        private List<InfoInstalacjiWersjiKomponentu> fSchematyKomponentu;
        private PlanInstalacjiKomponentu fPlanInstalacji;
        private PlanInstalacjiKomponentu fPlanDoWykonania;

        public FabrykaAkcjiWycofaniaKomponentu(SchematyWersji schematyWersji, String nazwaKomponentu, PlanInstalacjiKomponentu planInstalacji, PlanInstalacjiKomponentu planDoWykonania)
        {
            this.fNazwaKomponentu = nazwaKomponentu;
            this.fSchematyWersji = schematyWersji;
            // The name is matched with case-sensitive Equals.
            this.fSchematyKomponentu = ((from s in fSchematyWersji.Komponenty.FirstOrDefault(s => s.Nazwa.Equals(nazwaKomponentu)).Wersje
                                         orderby s.Wersja descending
                                         select s)).ToList();

            if (fSchematyWersji == null)
                throw new Exception(string.Format("Schemat komponentu nie został zdefiniowany: \"{0}\".", ""));

            this.fPlanInstalacji = planInstalacji;
            this.fPlanDoWykonania = planDoWykonania;
        }

        public PlanInstalacjiKomponentu UtworzPlanWycofaniaKomponentu(String nowaWersja, String poprzedniaWersja, String grupaAkcji = null, AkcjaInstalacjiKomponentu ostatniaUdanaAkcja = null)
        {
            PlanInstalacjiKomponentu nowyPlan = new PlanInstalacjiKomponentu();

            FabrykaAkcjiMigracjiKomponentu fabrykaAkcjiMigracji = new FabrykaAkcjiMigracjiKomponentu(fSchematyWersji, fNazwaKomponentu);
            // The versions are passed on in the order received, new then previous, with direction
            // Instalacja.
            List<AkcjaInstalacjiKomponentu> listaAkcjiMigracji = fabrykaAkcjiMigracji.PobierzAkcjeMigracjiKomponentu(nowaWersja, poprzedniaWersja, EKierunekMigracji.Instalacja);

            // Left join on Korelacja; keeping only the rows with no match leaves the migration
            // actions whose correlation is absent from fPlanDoWykonania.
            var akcjeNieWykonane = from p in listaAkcjiMigracji
                                   join ppw in fPlanDoWykonania.AkcjeWlasciwe on p.Korelacja equals ppw.Korelacja into pd
                                   from pdw in pd.DefaultIfEmpty()
                                   where (pdw == null)
                                   select new { AkcjaDeinstalacji = p, AkcjaInstalacji = pdw };

            var akcjeMigracjiNiewykonane = listaAkcjiMigracji.Join(akcjeNieWykonane, ppw => ppw, ansk => ansk.AkcjaDeinstalacji, (ppw, ansk) => ppw);
            // Removing those leaves actions whose correlation is in fPlanDoWykonania, in migration
            // order and without duplicates: for A(k1), B(k2), C(k3) with k1 and k3 planned, the
            // result is A, C.
            List<AkcjaInstalacjiKomponentu> akcjeMigracjiWykonane = listaAkcjiMigracji.Except(akcjeMigracjiNiewykonane).ToList();

            nowyPlan.AkcjeWlasciwe = akcjeMigracjiWykonane;

            return nowyPlan;
        }
    }

}
