using System;
using System.Activities;
using System.Collections.Generic;
using System.Linq;

using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji;
using AktualizatorWspolne.Kontekst;

namespace WorkflowAktualizatora.ObslugaAgenta
{
    public sealed class PrzygotujPlanInstalacjiKomponentu : CodeActivity
    {
        public InArgument<bool> NowaInstalacja { get; set; }
        public InArgument<string> NazwaSystemu { get; set; }
        public InArgument<string> NazwaKomponentu { get; set; }
        // Kontekst instalacji dla aktualizatora lokalnego po stronie agenta.
        public InArgument<KontekstAktualizatora> Kontekst { get; set; }
        public InArgument<PlanInstalacjiSystemu> PlanAktualizacjiSystemu { get; set; }
        public InArgument<Dictionary<IdPlikuRepo, string>> PlikiKomponentu { get; set; }
        public OutArgument<PlanInstalacjiKomponentu> PlanDoWykonania { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
        
            var nowaInstalacja = context.GetValue(this.NowaInstalacja);
            var nazwaSystemu = context.GetValue(this.NazwaSystemu);
            var nazwaKomponentu = context.GetValue(this.NazwaKomponentu);
            var planAktualizacjiSystemu = context.GetValue(this.PlanAktualizacjiSystemu);
            var instalacja = context.GetValue(this.Kontekst);
            Dictionary<IdPlikuRepo, string> plikiKomponentu = context.GetValue(PlikiKomponentu);
            // Throws if the system plan has no entry for this component name.
            PlanInstalacjiKomponentu planKomponentu = planAktualizacjiSystemu.
                AkcjeInstalacjiKomponentow[nazwaKomponentu];
            // Zachowuję plany akcji instalacji.

            PlanInstalacjiKomponentu nowyPlanInstalacji = new PlanInstalacjiKomponentu();
            // The new plan shares its lists and action objects with the input plan, so the version
            // overwrite below also changes the input plan.
            nowyPlanInstalacji.AkcjePoczatkowe = planKomponentu.AkcjePoczatkowe;
            nowyPlanInstalacji.AkcjeWlasciwe = planKomponentu.AkcjeWlasciwe;
            nowyPlanInstalacji.AkcjeKoncowe = planKomponentu.AkcjeKoncowe;

            // Only exact types are matched; subclasses of these actions are not picked up.
            var planyDodania = nowyPlanInstalacji.AkcjeWlasciwe.FindAll(a => a.GetType().Equals(typeof(DodajPlikKomponentu)));
            var planyModyfikacji = nowyPlanInstalacji.AkcjeWlasciwe.FindAll(a => a.GetType().Equals(typeof(ZmienPlikKomponentu)));

           // Rozpatrujem kazdy plik szukajac jego zmianę na inną wersję

            foreach (var plik in plikiKomponentu.Keys)
            {
                // sprawdzam czy istnieje plik o takim samym nazwie komponentu w dodawaniu pliku do planu, tylko jak wersja inna
                IEnumerable<AkcjaInstalacjiKomponentu> ListaZDodaniemPlikuKomponentu = planyDodania.Where(
                    adp => (adp as DodajPlikKomponentu).PlikRepo == plik.Nazwa && 
                    (adp as DodajPlikKomponentu).Wersja != plik.Wersja);
                // Wyszukuje akcje modyfikacji pliku komponentu, których nowy plik jest tym plikiem.
                IEnumerable<AkcjaInstalacjiKomponentu> ListaZModyfikacjaPlikuKomponentu = planyModyfikacji.
                    Where(azp => (azp as ZmienPlikKomponentu).NowyPlik == plik.Nazwa);

                // When an add action names this file at another version, its version is set to the
                // repository version and every change targeting this file is dropped.
                if (ListaZDodaniemPlikuKomponentu.Count() > 0)
                {
                    // Zamieniam wersję w akcji dodawania na wersji z repozytorium
                    (ListaZDodaniemPlikuKomponentu.FirstOrDefault() as DodajPlikKomponentu).Wersja = plik.Wersja;
                    // Usunięcie akcji modyfikacji pliku komponentu z listy zmian
                    nowyPlanInstalacji.AkcjeWlasciwe = nowyPlanInstalacji.AkcjeWlasciwe.Except(ListaZModyfikacjaPlikuKomponentu)
                        .ToList();
                }

                // Jeżeli w liście z modyfikacjami zdarzają się akcje, które mają nową wesję pliku komponentu
                // równą tej którą podajemy, to zostają, a pozostałe usuwamy z listy.
                var zachowywaneModyfikacje = ListaZModyfikacjaPlikuKomponentu.Where(azp =>
                     WersjaWewnetrzna.ZeStringa((azp as ZmienPlikKomponentu).NowaWersja) == WersjaWewnetrzna.ZeStringa(plik.Wersja));

                // Changes whose new version differs from the repository version are removed.
                // Changes that match it stay, unless the add branch above already removed them.
                var usuwaneModyfikacje = ListaZModyfikacjaPlikuKomponentu.Except(zachowywaneModyfikacje);
                nowyPlanInstalacji
                    .AkcjeWlasciwe = nowyPlanInstalacji.AkcjeWlasciwe.Except(usuwaneModyfikacje).ToList();

            }
            context.SetValue(this.PlanDoWykonania, nowyPlanInstalacji);
        }
    }
}
