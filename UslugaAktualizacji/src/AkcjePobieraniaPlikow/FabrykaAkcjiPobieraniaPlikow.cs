/*
 * Works out which repository files must be downloaded, and to which machines, when an installation
 * plan is applied to a system version image. PobierzAkcjeSciaganiaPlikow first lists each
 * component's files. It then applies the plan to a clone through BudowniczyObrazuWersjiSystemu and
 * lists the files again, keeping per component those whose repository name, version or checksum is
 * new. Each such file becomes one PobierzPlik key in a PlanPobieraniaPlikow, mapped to machine
 * numbers from the installation schema's component layout. The changed image is kept and can be
 * read afterwards through PobierzZmienionyObrazSystemu.
 */
using AktualizatorWspolne;
using System;
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.ProcesInstalacji;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using UslugaAktualizacji.Wspolne;

namespace UslugaAktualizacji.AkcjePobieraniaPlikow
{
    public class FabrykaAkcjPobieraniaPlikow
    {
        private SchematyWersji fSchematyWersji;
        private SchematInstalacjiSystemu fSchematInstalacji;
        /// <summary>
        /// Null until PobierzAkcjeSciaganiaPlikow finishes; each call replaces it with the image
        /// produced by that call's plan.
        /// </summary>
        private ObrazWersjiSystemu fSystemZmieniony = null;
        private List<string> fZrodla;

        public FabrykaAkcjPobieraniaPlikow(SchematyWersji schematyWersji, SchematInstalacjiSystemu schematInstalacji, List<string> zrodla)
        {
            this.fSchematyWersji = schematyWersji;
            this.fSchematInstalacji = schematInstalacji;
            this.fZrodla = zrodla;
        }

        /// <summary>
        /// Returns null if called before PobierzAkcjeSciaganiaPlikow.
        /// </summary>
        public ObrazWersjiSystemu PobierzZmienionyObrazSystemu()
        {
            return fSystemZmieniony;
        }

        public PlanPobieraniaPlikow PobierzAkcjeSciaganiaPlikow(ObrazWersjiSystemu system, PlanInstalacjiSystemu planDzialania, ETrybPobieraniaPlikow trybPobierania)
        {
            PlanPobieraniaPlikow planPobierania = new PlanPobieraniaPlikow();
            // Must be taken before the builder runs so it reflects the system as it was; the same
            // mode is used for both listings so that they compare alike.
            Dictionary<string, List<ObrazPliku>> poprzednieKomponentyIPliki = PobierzPlikiSystemu(system, trybPobierania);

            // sprawdzamy, które pliki danych komponentów należy pobrać 
            ObrazWersjiSystemu systemZmieniony = system.Clone() as ObrazWersjiSystemu;
            // The builder is given the clone, not system, which is still used below for the System
            // name of each PobierzPlik.
            var budowniczy = new BudowniczyObrazuWersjiSystemu(systemZmieniony, fSchematyWersji);
            budowniczy.Wykonaj(planDzialania);

            Dictionary<string, List<ObrazPliku>> nastepczeKomponentyIPliki = PobierzPlikiSystemu(systemZmieniony, trybPobierania);

            // Only components present after the plan are visited, so files that disappear, or
            // components that are removed, produce no download.
            foreach (var k in nastepczeKomponentyIPliki.Keys)
            {
                // A component added by the plan has no earlier files, so all of its files count as
                // new.
                if (!poprzednieKomponentyIPliki.Keys.Contains(k))
                {
                    poprzednieKomponentyIPliki[k] = new List<ObrazPliku>();
                }

                // Anonymous types compare by value, so a file counts as new when its name, version
                // or checksum differs: before {a,1,x}, after {a,2,y} and {b,1,z} selects both
                // later entries. Except also drops duplicates.
                var pliki = nastepczeKomponentyIPliki[k]
                        .Select(np => new { np.PlikRepo, np.Wersja, np.SumaKontrolna })
                    .Except(poprzednieKomponentyIPliki[k]
                        .Select(pp => new { pp.PlikRepo, pp.Wersja, pp.SumaKontrolna }))
                    .ToList();

                pliki.ForEach(p =>
                    {
                        // PobierzPlik defines no equality of its own, so an existing entry with
                        // the same name and version, possibly added for another component, is
                        // found by search and reused instead of adding a second key.
                        var plikDoPobrania = planPobierania.PlikiZMaszynami.Keys.FirstOrDefault(ap => ap.Nazwa == p.PlikRepo && ap.Wersja == WersjaWewnetrzna.ZeStringa(p.Wersja));

                        if (plikDoPobrania == null)
                        {
                            // Each file gets its own copy of the factory's source list.
                            plikDoPobrania = new PobierzPlik { System = system.Nazwa, Nazwa = p.PlikRepo, Wersja = WersjaWewnetrzna.ZeStringa(p.Wersja), Zrodla = new List<string>(this.fZrodla) };
                            planPobierania.PlikiZMaszynami[plikDoPobrania] = new List<int>();
                        }
                        // The component name is matched case-insensitively; First throws if the
                        // layout has no such component.
                        var nryKomponentu = fSchematInstalacji.RozkladKomponentow.First(kp => String.Compare(kp.Key, k, true) == 0).Value;
                        var maszynyKompPlik = planPobierania.PlikiZMaszynami[plikDoPobrania];
                        // Only machines not listed yet are added: [1,2] listed and [2,3] needed gives [1,2,3].
                        maszynyKompPlik.AddRange(nryKomponentu.Except(maszynyKompPlik).ToList());
                    }
                );
            }

            // Stored only after the whole plan has been built.
            fSystemZmieniony = systemZmieniony;

            return planPobierania;
        }

        /// <summary>
        /// In Wszystkie mode files are sorted by name and version and passed through Distinct; in
        /// any other mode files sharing name, version and checksum collapse to the first one found,
        /// in listing order. Every component gets a key under its name, even with no files.
        /// </summary>
        private Dictionary<string, List<ObrazPliku>> PobierzPlikiSystemu(ObrazWersjiSystemu system, ETrybPobieraniaPlikow trybPobierania = ETrybPobieraniaPlikow.Wszystkie)
        {
            Dictionary<string, List<ObrazPliku>> komponentyIPliki = new Dictionary<string, List<ObrazPliku>>();

            foreach (var k in system.Komponenty)
            {
                if (trybPobierania == ETrybPobieraniaPlikow.Wszystkie)
                {
                    // The component's top-level entries are wrapped in a folder so that the
                    // recursive walk can flatten them.
                    List<ObrazPliku> pliki = PobierzPlikiFolderu(new ObrazFolderu { Zawartosc = k.SystemPlikow.Select(f => (ObrazSkladnikaSystemuPlikow)f).ToList() });

                    var sortowanePliki = from p in pliki
                                         orderby p.PlikRepo, p.Wersja
                                         select p;

                    komponentyIPliki[k.Nazwa] = sortowanePliki.Distinct().ToList();
                }
                else
                {
                    List<ObrazPliku> pliki = PobierzPlikiFolderu(new ObrazFolderu { Zawartosc = k.SystemPlikow.Select(f => (ObrazSkladnikaSystemuPlikow)f).ToList() });
                    var wykluczoneDuplikaty = (from p in pliki
                                               group p by new { p.PlikRepo, p.Wersja, p.SumaKontrolna } into g
                                               select g);

                    komponentyIPliki[k.Nazwa] = wykluczoneDuplikaty.Select(g => g.First()).ToList();
                }
            }

            return komponentyIPliki;
        }

        /// <summary>
        /// Depth-first: a subfolder's files are inserted where the folder stands, entries that are
        /// neither folder nor file are skipped, and an empty folder yields an empty list.
        /// </summary>
        private List<ObrazPliku> PobierzPlikiFolderu(ObrazFolderu folder)
        {
            List<ObrazPliku> pliki = new List<ObrazPliku>();
            folder.Zawartosc.ForEach(s => {
                if (s is ObrazFolderu) pliki.AddRange(PobierzPlikiFolderu(s as ObrazFolderu));
                else if (s is ObrazPliku) pliki.Add(s as ObrazPliku);
            });
            return pliki;
        }

    }

    public class PlanPobieraniaPlikow : ICloneable
    {
        public PlanPobieraniaPlikow()
        {
            PlikiZMaszynami = new Dictionary<PobierzPlik, List<int>>();
        }

        public Dictionary<PobierzPlik, List<int>> PlikiZMaszynami { get; set; }

        /// <summary>
        /// The dictionary is new, but the keys and machine lists are the same objects, so adding a
        /// machine to a list in the copy also changes the original.
        /// </summary>
        public object Clone()
        {
            PlanPobieraniaPlikow plan = new PlanPobieraniaPlikow();
            plan.PlikiZMaszynami = new Dictionary<PobierzPlik, List<int>>();
            foreach (PobierzPlik pp in this.PlikiZMaszynami.Keys)
            {
                plan.PlikiZMaszynami.Add(pp, this.PlikiZMaszynami[pp]);
            }
            return plan;
        }
    }

    public class PobierzPlik
    {
        public PobierzPlik()
        {
            Zrodla = new List<string>();
        }

        public List<string> Zrodla { get; set; }
        public string System { get; set; }
        public string Nazwa { get; set; }
        public WersjaWewnetrzna Wersja { get; set; }

    }

}
