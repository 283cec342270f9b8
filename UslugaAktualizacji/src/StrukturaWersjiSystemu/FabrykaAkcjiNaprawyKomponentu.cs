/*
 * Builds the ordered list of install actions that turns one component image into the reference
 * image given to the constructor. PobierzAkcjeNaprawy clones the repaired image, wraps the
 * top-level file-system entries of both images into unnamed root folders and the registry entries
 * into unnamed root keys, and returns file-system actions followed by registry actions. Both trees
 * are walked by recursive methods that pair entries by case-insensitive name and exact runtime
 * type. They queue removals for unpaired repaired entries and additions for unpaired reference
 * entries, then descend into each paired folder or key.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Linq;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    /// <summary>
    /// Informuje o środkach konieczynych do naprawienia komponentu do wybranej wewrsji
    /// </summary>
    [Serializable]
    public class FabrykaAkcjiNaprawyKomponentu
    {
        /// <summary>
        /// Reference component image that supplies the expected content; this class only reads it.
        /// </summary>
        private ObrazKomponentu fWzorzec;
        public FabrykaAkcjiNaprawyKomponentu(ObrazKomponentu wzorzec)
        {
            fWzorzec = wzorzec;
        }
        /// <summary>
        /// Generuje listę akcji które tworzą plan naprawy
        /// </summary>
        /// <param name="naprawiany">Komponent który ma zostać naprawiony do wzorca. Naprawiany komponent zostanie zmieniony tak że po wykonaniu akcji naprawy zostanie on zrównany z komponentem wzorcowym</param>
        /// <returns>Lista akcji do podjęcia</returns>
        public List<AkcjaInstalacjiKomponentu> PobierzAkcjeNaprawy(ObrazKomponentu naprawiany)
        {
            // Works on a clone of the argument because the file-system pass adds entries to the
            // folder images it walks; the clone is then given to both passes.
            naprawiany = naprawiany.Clone() as ObrazKomponentu;
            // File-system actions come first in the returned list, and registry actions are
            // appended after them.
            List<AkcjaInstalacjiKomponentu> planNaprawy = new List<AkcjaInstalacjiKomponentu>(PobierzAkcjeNaprawySystemuPlikow(naprawiany));
            planNaprawy.AddRange(PobierzAkcjeNaprawyRejestru(naprawiany));
            return planNaprawy;
        }
        /// <summary>
        /// Generuje plan naprawy dla dwóch reprezentacji rejestrów wersji
        /// </summary>
        /// <param name="naprawiany">Reprezentacja obecnej wersji rejestru jaką ma komponent który ma zostać naprawiony</param>
        IEnumerable<AkcjaInstalacjiKomponentu> PobierzAkcjeNaprawyRejestru(ObrazKomponentu naprawiany)
        {
            // Top-level entries are copied into new lists owned by the synthetic root keys, so
            // neither image's Rejestr list is touched here.
            List<ObrazSkladnikaRejestru> naprawianeSkladniki = new List<ObrazSkladnikaRejestru>();
            List<ObrazSkladnikaRejestru> wzorcoweSkladniki = new List<ObrazSkladnikaRejestru>();

            naprawiany.Rejestr.ForEach(f => naprawianeSkladniki.Add(f));
            fWzorzec.Rejestr.ForEach(f => wzorcoweSkladniki.Add(f));
            
            // Both root keys have no name, so the recursion starts with an empty path and their
            // children get their bare names as paths.
            return PobierzAkcjeNaprawyRejestru(
                new ObrazKluczaRejestru()
                {
                    Zawartosc = naprawianeSkladniki
                },
                new ObrazKluczaRejestru()
                {
                    Zawartosc = wzorcoweSkladniki
                });
        }
        /// <summary>
        /// Generuje plan naprawy dla dwóch reprezentacji systemów plików wersji
        /// </summary>
        /// <param name="naprawiany">Reprezentacja obecnej wersji systemu plików jaką ma komponent który ma zostać naprawiony</param>
        /// <returns>Plan naprawy systemu plików</returns>
        IEnumerable<AkcjaInstalacjiKomponentu> PobierzAkcjeNaprawySystemuPlikow(ObrazKomponentu naprawiany)
        {
            // As with the registry, the entries are copied into fresh lists, so additions the
            // folder walk makes at root level go to these lists and not to SystemPlikow of either
            // image.
            List<ObrazSkladnikaSystemuPlikow> naprawianeSkladniki = new List<ObrazSkladnikaSystemuPlikow>();
            List<ObrazSkladnikaSystemuPlikow> wzorcoweSkladniki = new List<ObrazSkladnikaSystemuPlikow>();

            naprawiany.SystemPlikow.ForEach(f => naprawianeSkladniki.Add(f));
            fWzorzec.SystemPlikow.ForEach(f => wzorcoweSkladniki.Add(f));
            
            return PobierzAkcjeNaprawyFolderu(
                new ObrazFolderu()
                {
                    Zawartosc = naprawianeSkladniki
                },
                new ObrazFolderu()
                {
                    Zawartosc = wzorcoweSkladniki
                });
        }
        /// <summary>
        /// Generuje plan naprawy dla dwóch reprezentacji fragmentów systemu plików w obrazie komponentu
        /// </summary>
        /// <param name="naprawiany">Reprezentacja obecnej wersji systemu plików jaką ma komponent który ma zostać naprawiony</param>
        /// <param name="wzorcowy">Reprezentacja fragmentów systemu plików z którego mają zostać pobrane wzorce aby podjąć akcje naprawy.</param>
        /// <returns>Plan naprawy ststemu plików</returns>
        IEnumerable<AkcjaInstalacjiKomponentu> PobierzAkcjeNaprawyFolderu(ObrazFolderu naprawiany, ObrazFolderu wzorcowy, string sciezka = "")
        {
            // Maps each repaired entry to the reference entry it is compared with; every folder in
            // this map, including those added later, is descended into at the end.
            Dictionary<ObrazSkladnikaSystemuPlikow, ObrazSkladnikaSystemuPlikow> naprawianeZeWzorcami = new Dictionary<ObrazSkladnikaSystemuPlikow, ObrazSkladnikaSystemuPlikow>();
            List<ObrazSkladnikaSystemuPlikow> naprawianeNieodnalezione = new List<ObrazSkladnikaSystemuPlikow>();

            foreach (var skladnik in naprawiany.Zawartosc)
            {
                // A file and a folder with the same name never pair. If the reference holds
                // several matches, only the first is used and the others stay in pozostaleWzorce
                // to be added.
                ObrazSkladnikaSystemuPlikow wzorcowySkladnik = wzorcowy.Zawartosc.FirstOrDefault(s => string.Compare(s.Nazwa, skladnik.Nazwa, true) == 0 && s.GetType() == skladnik.GetType());
                if (wzorcowySkladnik != null)
                    naprawianeZeWzorcami.Add(skladnik, wzorcowySkladnik);
                else
                    naprawianeNieodnalezione.Add(skladnik);
            }

            // Reference entries with no repaired partner; these become additions unless a
            // same-content file is found for them below.
            List<ObrazSkladnikaSystemuPlikow> pozostaleWzorce = wzorcowy.Zawartosc.Except(naprawianeZeWzorcami.Values).ToList();

            // The weight is twice the number of backslashes in the path: the root and its direct
            // children (paths '' and 'bin') get 0, and 'bin\pl' gets 2. Removals use this value
            // and additions use it plus one, so depth n gives 2n and 2n+1, and all its actions
            // rank below those of deeper folders.
            uint kolejnosc = (uint)(2 * sciezka.Count(c => c == '\\'));

            List<ObrazSkladnikaSystemuPlikow> niezgodneWzorce = new List<ObrazSkladnikaSystemuPlikow>();


            // Analiza zgodności wzorców

            foreach (var para in naprawianeZeWzorcami)
            {
                // A paired file whose checksum differs is treated as absent on both sides: the
                // repaired file joins the unmatched list and its reference returns to the
                // remaining ones. Paired folders are not checked here and stay paired.
                if (para.Key is ObrazPliku)
                {
                    ObrazPliku naprawianyPlik = para.Key as ObrazPliku;
                    ObrazPliku wzorcowyPlik = para.Value as ObrazPliku;
                    if (naprawianyPlik.SumaKontrolna != wzorcowyPlik.SumaKontrolna)
                    {
                        naprawianeNieodnalezione.Add(naprawianyPlik);
                        pozostaleWzorce.Add(wzorcowyPlik);
                        niezgodneWzorce.Add(naprawianyPlik);
                    }
                }
            }
            // The map is pruned only after the loop, because removing from a Dictionary while
            // enumerating it throws.
            niezgodneWzorce.ForEach(b => naprawianeZeWzorcami.Remove(b));


            // Tworzenie akcji naprawy

            List<AkcjaInstalacjiKomponentu> akcjeNaprawy = new List<AkcjaInstalacjiKomponentu>();

            naprawianeNieodnalezione.ForEach(s =>
            {
                // An unmatched folder gets UsunFolder at this level's weight, skipped when not
                // empty. Its path is the current path plus a backslash and the name, so at the
                // root it begins with a backslash.
                if (s is ObrazFolderu)
                    akcjeNaprawy.Add(new UsunFolder()
                    {
                        Sciezka = sciezka + "\\" + s.Nazwa,
                        Kolejnosc = kolejnosc,
                        GdyNiepusty = EKonflikt.Pomin
                    });
                else if (s is ObrazPliku)
                {
                    ObrazPliku plik = s as ObrazPliku;
                    // Before deleting a file, looks among the remaining reference files for one
                    // with the same checksum under any name. For example, repaired 'a.old' and
                    // reference 'a.dll' with equal checksums make the file be copied to 'a.dll' in
                    // the same folder instead of being fetched.
                    ObrazPliku wzorzec = pozostaleWzorce.FirstOrDefault(sk => sk is ObrazPliku && (sk as ObrazPliku).SumaKontrolna == plik.SumaKontrolna) as ObrazPliku;
                    if (wzorzec != null)
                    {
                        akcjeNaprawy.Add(
                            new KopiujPlik()
                            {
                                Sciezka = sciezka + "\\" + plik.Nazwa,
                                NowaNazwa = wzorzec.Nazwa,
                                NowaSciezka = sciezka,
                                Kolejnosc = kolejnosc,
                                GdyJuzIstnieje = EKonflikt.Wykonaj
                            });

                        // The reference clone joins the walked folder image, the pair is recorded,
                        // and the reference leaves pozostaleWzorce, so no DodajPlikKomponentu is
                        // queued for it.
                        naprawiany.Zawartosc.Add(wzorzec.Clone() as ObrazPliku);
                        naprawianeZeWzorcami.Add(plik, wzorzec);
                        pozostaleWzorce.Remove(wzorzec);
                    }
                    else
                    {
                        // No reference file has the same content, so the file is removed.
                        akcjeNaprawy.Add(
                            new UsunPlik()
                            {
                                Sciezka = sciezka + "\\" + plik.Nazwa,
                                Kolejnosc = kolejnosc
                            });
                        naprawiany.Zawartosc.Remove(wzorzec);
                    }
                }
                else
                    throw new Exception(string.Format("Blad krytyczny. Obiekt nierozpoznanego typu \"{0}\" w zawartości obrazu folderu", s.GetType()));
            });

            // Every reference entry still unmatched is added at weight kolejnosc + 1, above this
            // level's removals and copies.
            pozostaleWzorce.ForEach(s =>
            {
                if (s is ObrazFolderu)
                {
                    // A missing folder is created, and the action is skipped (Pomin) if the folder
                    // already exists.
                    akcjeNaprawy.Add(new DodajFolder()
                    {
                        Nazwa = s.Nazwa,
                        Sciezka = sciezka,
                        Kolejnosc = kolejnosc + 1,
                        GdyJuzIstnieje = EKonflikt.Pomin
                    });
                    naprawiany.Zawartosc.Add(s.Clone() as ObrazFolderu);
                    // The folder is paired with an empty ObrazFolderu, not the clone, so the
                    // recursion sees nothing on the repaired side and turns every file and
                    // subfolder of the reference into an addition.
                    naprawianeZeWzorcami.Add(new ObrazFolderu() { Nazwa = s.Nazwa }, s);
                }
                else if (s is ObrazPliku)
                {
                    ObrazPliku p = s as ObrazPliku;
                    // A missing file is fetched by its PlikRepo and Wersja, and anything already
                    // there is overwritten (Wykonaj).
                    akcjeNaprawy.Add(new DodajPlikKomponentu()
                    {
                        Sciezka = sciezka,
                        Nazwa = p.Nazwa,
                        PlikRepo = p.PlikRepo,
                        Wersja = p.Wersja,
                        Kolejnosc = kolejnosc + 1,
                        GdyJuzIstnieje = EKonflikt.Wykonaj
                    });
                    naprawiany.Zawartosc.Add(s.Clone() as ObrazPliku);
                }
                else
                    throw new Exception(string.Format("Blad krytyczny. Obiekt nierozpoznanego typu \"{0}\" w zawartości obrazu folderu", s.GetType()));
            });

            // Descends into every paired folder, including the ones just added. Child paths are
            // the bare name at the root and 'parent\name' below, and their actions come after this
            // level's actions in the list.
            foreach (var para in naprawianeZeWzorcami)
                if (para.Key is ObrazFolderu)
                    akcjeNaprawy.AddRange(PobierzAkcjeNaprawyFolderu(para.Key as ObrazFolderu, para.Value as ObrazFolderu, !String.IsNullOrWhiteSpace(sciezka) ? sciezka + "\\" + para.Value.Nazwa : para.Value.Nazwa));

            return akcjeNaprawy;
        }
        /// <summary>
        /// Generuje plan naprawy rejestru dla dwóch reprezentacji rejestru wersji
        /// </summary>
        /// <param name="naprawiany">Reprezentacja obecnej wersji rejestru jaką ma komponent który ma zostać naprawiony</param>
        /// <param name="wzorcowy">Reprezentacja fragmentów rjestru z którego mają zostać pobrane wzorce aby podjąć akcje naprawy.</param>
        /// <returns>Plan naprawy rejestru</returns>
        IEnumerable<AkcjaInstalacjiKomponentu> PobierzAkcjeNaprawyRejestru(ObrazKluczaRejestru naprawiany, ObrazKluczaRejestru wzorcowy, string sciezka = "")
        {
            // Uses the same pairing as the folder walk, applied to registry keys and values.
            // Unlike the folder walk, this walk never changes the Zawartosc of the images it
            // compares.
            Dictionary<ObrazSkladnikaRejestru, ObrazSkladnikaRejestru> naprawianeZeWzorcami = new Dictionary<ObrazSkladnikaRejestru, ObrazSkladnikaRejestru>();
            List<ObrazSkladnikaRejestru> naprawianeNieodnalezione = new List<ObrazSkladnikaRejestru>();

            foreach (var skladnik in naprawiany.Zawartosc)
            {
                ObrazSkladnikaRejestru wzorcowySkladnik = wzorcowy.Zawartosc.FirstOrDefault(s => string.Compare(s.Nazwa, skladnik.Nazwa, true) == 0 && s.GetType() == skladnik.GetType());
                if (wzorcowySkladnik != null)
                    naprawianeZeWzorcami.Add(skladnik, wzorcowySkladnik);
                else
                    naprawianeNieodnalezione.Add(skladnik);
            }

            List<ObrazSkladnikaRejestru> pozostaleWzorce = wzorcowy.Zawartosc.Except(naprawianeZeWzorcami.Values).ToList();

            // The registry weight is the plain backslash count, so 'SOFTWARE\App' gives 1.
            // Removals and additions at one level share this value.
            uint kolejnosc = (uint)sciezka.Count(c => c == '\\');

            List<ObrazSkladnikaRejestru> niezgodneWzorce = new List<ObrazSkladnikaRejestru>();


            // Analiza zgodności wzorców

            foreach (var para in naprawianeZeWzorcami)
            {
                // A value is mismatched when its type or data differs. It is then removed and the
                // reference value added again, both at the same weight, with the removal earlier
                // in the list.
                if (para.Key is ObrazWartosciRejestru)
                {
                    ObrazWartosciRejestru naprawianyPlik = para.Key as ObrazWartosciRejestru;
                    ObrazWartosciRejestru wzorcowyPlik = para.Value as ObrazWartosciRejestru;
                    if (naprawianyPlik.Typ != wzorcowyPlik.Typ || naprawianyPlik.Wartosc != wzorcowyPlik.Wartosc)
                    {
                        naprawianeNieodnalezione.Add(naprawianyPlik);
                        pozostaleWzorce.Add(wzorcowyPlik);
                        niezgodneWzorce.Add(naprawianyPlik);
                    }
                }
            }
            // Pruned after the loop for the same reason as in the folder walk.
            niezgodneWzorce.ForEach(b => naprawianeZeWzorcami.Remove(b));


            // Tworzenie akcji naprawy

            List<AkcjaInstalacjiKomponentu> akcjeNaprawy = new List<AkcjaInstalacjiKomponentu>();

            naprawianeNieodnalezione.ForEach(s =>
            {
                // Unmatched keys are removed even when they are not empty (Wykonaj), whereas
                // non-empty folders are skipped.
                if (s is ObrazKluczaRejestru)
                    akcjeNaprawy.Add(new UsunKluczRejestru()
                    {
                        PelnaSciezka = sciezka + "\\" + s.Nazwa,
                        Kolejnosc = kolejnosc,
                        GdyNiepusty = EKonflikt.Wykonaj
                    });
                else if (s is ObrazWartosciRejestru)
                {
                    akcjeNaprawy.Add(new UsunWartoscRejestru()
                    {
                        PelnaSciezka = sciezka + "\\" + s.Nazwa,
                        Kolejnosc = kolejnosc
                    });
                }
                else
                    throw new Exception(string.Format("Blad krytyczny. Obiekt nierozpoznanego typu \"{0}\" w zawartości obrazu folderu", s.GetType()));
            });

            pozostaleWzorce.ForEach(s =>
            {
                if (s is ObrazKluczaRejestru)
                {
                    // At the root, reference keys named like an EUlRejestru member are never
                    // added, because the hive names count as roots. They are still paired with an
                    // empty key so their subkeys and values are added by recursion.
                    if (String.IsNullOrWhiteSpace(sciezka) && Enum.GetNames(typeof(EUlRejestru)).Any(n => string.Compare(n, s.Nazwa, true) == 0))
                    {
                        naprawianeZeWzorcami.Add(new ObrazKluczaRejestru() { Nazwa = s.Nazwa }, s);
                        return;
                    }
                    // Any other missing key is created under the current path and paired with an
                    // empty key, so the recursion adds all its subkeys and values.
                    akcjeNaprawy.Add(new DodajKluczRejestru()
                    {
                        Nazwa = s.Nazwa,
                        PelnaSciezka = sciezka,
                        Kolejnosc = kolejnosc,
                        GdyJuzIstnieje = EKonflikt.Wykonaj
                    });
                    naprawianeZeWzorcami.Add(new ObrazKluczaRejestru() { Nazwa = s.Nazwa }, s);
                }
                else if (s is ObrazWartosciRejestru)
                {
                    ObrazWartosciRejestru w = s as ObrazWartosciRejestru;
                    // Missing or mismatched values are written with the reference type and data,
                    // overwriting an existing value.
                    akcjeNaprawy.Add(new DodajWartoscRejestru()
                    {
                        Nazwa = s.Nazwa,
                        PelnaSciezka = sciezka,
                        Typ = w.Typ,
                        Wartosc = w.Wartosc,
                        Kolejnosc = kolejnosc,
                        GdyJuzIstnieje = EKonflikt.Wykonaj
                    });
                }
                else
                    throw new Exception(string.Format("Blad krytyczny. Obiekt nierozpoznanego typu \"{0}\" w zawartości obrazu folderu", s.GetType()));
            });

            // Descends into paired keys, including added keys and the root-level hive keys,
            // building child paths the same way as for folders.
            foreach (var para in naprawianeZeWzorcami)
                if (para.Key is ObrazKluczaRejestru)
                    akcjeNaprawy.AddRange(PobierzAkcjeNaprawyRejestru(para.Key as ObrazKluczaRejestru, para.Value as ObrazKluczaRejestru, !String.IsNullOrWhiteSpace(sciezka) ? sciezka + "\\" + para.Value.Nazwa : para.Value.Nazwa));

            return akcjeNaprawy;
        }
    }
}
