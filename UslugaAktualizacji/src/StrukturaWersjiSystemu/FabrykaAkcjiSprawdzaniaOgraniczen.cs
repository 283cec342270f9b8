/*
 * Builds a plan that checks version constraints. For each distinct pair of constraint and
 * component taken from the schemas, the matching check module is called in that component's plan,
 * and the module's file and its dependencies are queued to be copied as temporary files. A
 * constraint with no component is attached to every component. A final pass turns the queued files
 * into temporary-file actions with order 0, ahead of the calls with order 1, and adds each name
 * and version only once across the whole plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.Wspolne;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [Serializable]
    public class FabrykaAkcjiSprawdzaniaOgraniczen
    {
        private SchematyWersji fSchematyWersji;

        public FabrykaAkcjiSprawdzaniaOgraniczen(SchematyWersji schematyWersji)
        {
            this.fSchematyWersji = schematyWersji;
        }

        public PlanInstalacjiSystemu PobierzAkcjeSprawdzaniaOgraniczen()
        {
            var planSprawdzaniaOgraniczen = new PlanInstalacjiSystemu();
            var plikiDoDodania = new Dictionary<string, List<IdPlikuRepo>>();
            foreach (var k in fSchematyWersji.Komponenty)
            {
                // Every schema component gets an empty plan and an empty file list up front, so
                // later indexing by name succeeds only for components known to the schemas. A
                // repeated component name makes Add throw.
                planSprawdzaniaOgraniczen.AkcjeInstalacjiKomponentow.Add(k.Nazwa, new PlanInstalacjiKomponentu());
                plikiDoDodania.Add(k.Nazwa, new List<IdPlikuRepo>());
            }

            // Grouping by dependency name and component yields each pair once, so a constraint
            // listed several times still produces one call per component.
            var ograniczeniaWZaleznosciOdKomponentu = from ograniczenie in fSchematyWersji.PobierzOgraniczeniaWersjiSystemu()
                                         group ograniczenie by new { NazwaZaleznosci = ograniczenie.NazwaZaleznosci, Komponent = ograniczenie.Komponent } into g
                                         select new { NazwaOgraniczenia = g.Key.NazwaZaleznosci, Komponent = g.Key.Komponent };
            ograniczeniaWZaleznosciOdKomponentu = ograniczeniaWZaleznosciOdKomponentu.Distinct();
            foreach (var ograniczenie in ograniczeniaWZaleznosciOdKomponentu)
            {
                var moduloOgraniczenia = fSchematyWersji.ModulyOgraniczen.FirstOrDefault(m => string.Compare(m.NazwaOgraniczenia, ograniczenie.NazwaOgraniczenia, true) == 0);
                if (moduloOgraniczenia == null)
                {
                    // A constraint whose name matches no check module, compared
                    // case-insensitively, stops building the whole plan with an exception.
                    throw new Exception(string.Format("Ograniczenie nie posiada modulu sprawdzenia: \"{0}\".", ograniczenie.NazwaOgraniczenia));
                }

                // The call stores its result under the constraint's name as a string and does not
                // treat a null return as an error.
                var akcjaWywolania = new WywolajModul
                {
                    Sciezka = "|temp|\\" + moduloOgraniczenia.PlikModulu,
                    TypDanych = moduloOgraniczenia.NazwaKlasy,
                    Metoda = moduloOgraniczenia.MetodaSprawdzajaca,
                    Parametry = moduloOgraniczenia.ParametryMetody ?? new List<ParametrWywolania>(),
                    WartoscZwrotna = moduloOgraniczenia.NazwaOgraniczenia,
                    TypWartosciZwrotnej = ETypWartosciParametru.String,
                    BladNaZwroconymNull = EOdpowiedzOgolna.Nie,
                    Kolejnosc = 1
                };

                if (ograniczenie.Komponent == null)
                {
                    // The same call action instance is added to every component's plan.
                    foreach (var komponent in plikiDoDodania.Keys)
                    {
                        DodajPlik(planSprawdzaniaOgraniczen, plikiDoDodania, moduloOgraniczenia, akcjaWywolania, komponent);
                    }
                }
                else
                {
                    DodajPlik(planSprawdzaniaOgraniczen, plikiDoDodania, moduloOgraniczenia, akcjaWywolania, ograniczenie.Komponent);
                }
            }

            foreach (string k in plikiDoDodania.Keys)
            {
                foreach (IdPlikuRepo plik in plikiDoDodania[k])
                {
                    // Stays true until some component's plan already holds a temporary-file action
                    // with the same name and version; in that case the file is skipped.
                    bool czyISTnieje = true;
                    foreach (string nazwaKomponentInstalacji in planSprawdzaniaOgraniczen.AkcjeInstalacjiKomponentow.Keys)
                    {
                        // The search covers all components, including the one being filled, so
                        // duplicates within one list and across lists are both dropped. Example: a
                        // module file queued for components A and B is added only to whichever of
                        // the two the key loop reaches first.
                        var akcjeDodajePlikiTymczasowe = planSprawdzaniaOgraniczen.AkcjeInstalacjiKomponentow[nazwaKomponentInstalacji].AkcjeWlasciwe.FindAll(a => a.GetType() == typeof(DodajPlikTymczasowy));
                        if (akcjeDodajePlikiTymczasowe.Count > 0)
                        {
                            if (akcjeDodajePlikiTymczasowe.Find(p => (p as DodajPlikTymczasowy).Nazwa.Equals(plik.Nazwa) && (p as DodajPlikTymczasowy).Wersja.Equals(plik.Wersja)) != null)
                            {
                                czyISTnieje = false;
                                break;
                            }
                        }
                    }

                    if (czyISTnieje)
                    {
                        planSprawdzaniaOgraniczen.AkcjeInstalacjiKomponentow[k].AkcjeWlasciwe.Add(new DodajPlikTymczasowy
                        {
                            Nazwa = plik.Nazwa,
                            Sciezka = "|temp|",
                            PlikRepo = plik.Nazwa,
                            Wersja = plik.Wersja,
                            GdyJuzIstnieje = EKonflikt.Wykonaj,
                            Kolejnosc = 0
                        });
                    }
                }
            }
            return planSprawdzaniaOgraniczen;
        }

        /// <summary>
        /// Queues the module file, with its version turned to a string, and each of its
        /// dependencies for the given component, then appends the call action to that component's
        /// plan. A component absent from the dictionaries makes the indexer throw.
        /// </summary>
        private static void DodajPlik(PlanInstalacjiSystemu planSprawdzaniaOgraniczen, Dictionary<string, List<IdPlikuRepo>> plikiDoDodania, ModulSprawdzajacyOgraniczenia modulOgraniczenia, WywolajModul akcjaWywolania, string komponent)
        {
            plikiDoDodania[komponent].Add(new IdPlikuRepo
            {
                Nazwa = modulOgraniczenia.PlikModulu,
                Wersja = modulOgraniczenia.Wersja.ToString()
            });

            foreach (var zaleznosc in modulOgraniczenia.Zaleznosci)
            {
                plikiDoDodania[komponent].Add(new IdPlikuRepo
                {
                    Nazwa = zaleznosc.Nazwa,
                    Wersja = zaleznosc.Wersja
                });
            }
            planSprawdzaniaOgraniczen.AkcjeInstalacjiKomponentow[komponent].AkcjeWlasciwe.Add(akcjaWywolania);
        }
    }
}
