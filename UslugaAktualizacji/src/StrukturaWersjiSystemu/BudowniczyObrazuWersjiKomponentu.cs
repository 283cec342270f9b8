/*
 * Builds an in-memory image of a component's file system and registry by replaying installation
 * actions against an ObrazKomponentu. WykonajListe passes each action to Wykonaj. Wykonaj uses
 * reflection to pick the public handler whose name equals the action's runtime type name, and a
 * failure matters only when the action is marked critical. Every handler edits the shared
 * fKomponent tree in place. Handlers locate nodes with ParserSciezek and the component's
 * OtworzObrazFolderu and OtworzObrazKluczaRejestru lookups, and they match names without regard to
 * case. Actions run in list order, so each action sees the folders, keys, files and values that
 * earlier actions created, moved or removed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using System.Reflection;


namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    /// <summary>
    /// The interpreter's state is just the two references set in the constructor. The handler
    /// method names below act as the dispatch table used by Wykonaj. If a handler or an action
    /// class is renamed so the names no longer match, the lookup finds nothing and the action is
    /// treated as failed.
    /// </summary>
    [Serializable()]
    public class BudowniczyObrazuWersjiKomponentu : IInterpreterAkcji
    {
        /// <summary>
        /// The image under construction. Handlers read and change its SystemPlikow and Rejestr
        /// trees directly, so results show up for any code holding the same ObrazKomponentu.
        /// </summary>
        private ObrazKomponentu fKomponent = null;
        /// <summary>
        /// Source of repository file metadata. It is consulted only when a file entry is added or
        /// switched to another repository file or version, and its SumaKontrolna is copied into the
        /// entry.
        /// </summary>
        private SchematyWersji fSchematyWersji = null;

        /// <summary>
        /// Stores both references as given, with no null check. A null component fails in the first
        /// handler that touches it, and that failure lands in Wykonaj's catch block.
        /// </summary>
        public BudowniczyObrazuWersjiKomponentu(ObrazKomponentu komponent, SchematyWersji schematyWersji)
        {
            fKomponent = komponent;
            fSchematyWersji = schematyWersji;
        }

        /// <summary>
        /// Runs actions one at a time in list order. A critical failure propagates and ends the
        /// loop. Changes made by earlier actions, and any partial change made by the failing one
        /// (such as a top-level folder it already added), stay in the image.
        /// </summary>
        public void WykonajListe(IList<AkcjaInstalacjiKomponentu> akcje)
        {
            foreach (AkcjaInstalacjiKomponentu akcja in akcje)
            {
                Wykonaj(akcja);
            }
        }

        /// <summary>
        /// Dispatches by reflection. For an action whose runtime type is DodajFolder, GetMethod
        /// finds the public method DodajFolder on this class, and Invoke calls it with the action
        /// as its only argument.
        /// </summary>
        public void Wykonaj(AkcjaInstalacjiKomponentu akcja)
        {
            try
            {
                // A handler's exception reaches the catch wrapped by Invoke. An action type with
                // no handler of that name makes GetMethod return null, so the call throws. Both
                // cases go through the same catch block below.
                this.GetType().GetMethod(akcja.GetType().Name).Invoke(this, new object[] { akcja });
            }
            catch (Exception ex)
            {
                // A non-critical action's exception is dropped and the list moves on. A critical
                // action's exception is rethrown as a new exception whose message includes the
                // full text of the original, wrapped inner exception included.
                if (akcja.CzyKrytyczna.NaBool())
                {
                    throw new Exception(string.Format("Wystąpił błąd podczas budowania obrazu wersji. Dodatkowe informacje:\n{0}\n", ex.ToString()));
                }
            }
        }

        /// <summary>
        /// Adds an empty, non-temporary folder entry named Nazwa under the path Sciezka. Only the
        /// first path level is created when missing; deeper levels must already exist, or the
        /// lookup below throws. An existing folder of the same name is handled by GdyJuzIstnieje,
        /// but a file of that name is not treated as a conflict.
        /// </summary>
        public void DodajFolder(DodajFolder akcja)
        {
            // A null or empty level list means the path cannot be used at all, and the message
            // quotes the raw path.
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 0)
            {
                throw new Exception(string.Format("Podana ścieżka jest nieprawidłowa: \"{0}\".", akcja.Sciezka));
            }

            // Makes sure the top-level folder named by the first path level exists in
            // SystemPlikow, so that OtworzObrazFolderu has a place to start. A blank first level
            // is skipped rather than added as a nameless root. This runs before every later check,
            // so the root stays in the image even if the action then fails.
            if (fKomponent.SystemPlikow.FirstOrDefault(f => string.Compare(f.Nazwa, poziomySciezki.First(), true) == 0) == null &&
                !string.IsNullOrWhiteSpace(poziomySciezki.First())
            )
            {
                fKomponent.SystemPlikow.Add(new ObrazFolderu() { Nazwa = poziomySciezki.First() });
            }

            // With a blank path the new folder becomes a top-level entry itself. This branch
            // returns before the conflict step, so an existing top-level folder of the same name
            // is not looked at.
            if (string.IsNullOrWhiteSpace(akcja.Sciezka))
            {
                fKomponent.SystemPlikow.Add(new ObrazFolderu() { Nazwa = akcja.Nazwa });
                return;
            }

            // sprawdzić czy folder/ścieżka do folderu istnieje

            ObrazFolderu folderDocelowy = fKomponent.OtworzObrazFolderu(akcja.Sciezka);
            // OtworzObrazFolderu resolves the whole path to the parent folder. Null means some
            // level below the first does not exist.
            if (folderDocelowy == null)
            {
                throw new Exception(string.Format("Podana ścieżka nie istnieje: \"{0}\".", akcja.Sciezka));
            }

            
            // sprawdzic czy sciezka nie istnieje w folderze docelowym
            ObrazFolderu folderIstniejacy = null;
            // Looks only for a folder whose name matches Nazwa without regard to case.
            if ((folderIstniejacy = folderDocelowy.Zawartosc.FirstOrDefault(z => string.Compare(z.Nazwa, akcja.Nazwa, true) == 0 && z is ObrazFolderu) as ObrazFolderu) != null && folderDocelowy.Zawartosc.Count > 0)
            {
                // Wykonaj drops the old folder with all its contents and then adds the new empty
                // one. Pomin leaves the image unchanged, and Blad throws. A value not handled by
                // this switch falls through to the add, so the old and new folders then share one
                // name.
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        folderDocelowy.Zawartosc.Remove(folderIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Folder {0} istnieje już pod sciezką: \"{1}\".", akcja.Nazwa, akcja.Sciezka));
                }
            }

            // jeśli wszystko ok to dodajemy folder do folderu docelowego
            folderDocelowy.Zawartosc.Add(
                new ObrazFolderu()
                {
                    Nazwa = akcja.Nazwa,
                    CzyTymczasowy = EOdpowiedzOgolna.Nie
                }
                );
        }

        /// <summary>
        /// Follows the same steps and rules as DodajFolder. The only difference is that the folder
        /// added by the last step has CzyTymczasowy set to Tak, which marks it as temporary in the
        /// image.
        /// </summary>
        public void DodajFolderTymczasowy(DodajFolderTymczasowy akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 0)
            {
                throw new Exception(string.Format("Podana sciezka jest nieprawidlowa: \"{0}\".", akcja.Sciezka));
            }

            // As in DodajFolder, the top-level folder is ensured first so the path lookup has a
            // starting point. A blank first level is skipped.
            if (fKomponent.SystemPlikow.FirstOrDefault(f => string.Compare(f.Nazwa, poziomySciezki.First(), true) == 0) == null &&
                !string.IsNullOrWhiteSpace(poziomySciezki.First())
            )
            {
                fKomponent.SystemPlikow.Add(new ObrazFolderu() { Nazwa = poziomySciezki.First() });
            }

            // With a blank path the folder goes straight into SystemPlikow, and the conflict check
            // is skipped.
            if (string.IsNullOrWhiteSpace(akcja.Sciezka))
            {
                fKomponent.SystemPlikow.Add(new ObrazFolderu() { Nazwa = akcja.Nazwa });
                return;
            }

            // Resolves the parent folder. Every level after the first must already exist.
            ObrazFolderu folderDocelowy = fKomponent.OtworzObrazFolderu(akcja.Sciezka);
            if (folderDocelowy == null)
            {
                throw new Exception(string.Format("Podana sciezka nie istnieje: \"{0}\".", akcja.Sciezka));
            }

            // sprawdzic czy sciezka nie istnieje w folderze docelowym
            ObrazFolderu folderIstniejacy = null;
            // Only a folder counts as a conflict; a file of the same name may sit beside the new
            // folder.
            if ((folderIstniejacy = folderDocelowy.Zawartosc.FirstOrDefault(z => string.Compare(z.Nazwa, akcja.Nazwa, true) == 0 && z is ObrazFolderu) as ObrazFolderu) != null && folderDocelowy.Zawartosc.Count > 0)
            {
                // Wykonaj replaces the old folder, and everything it holds, with the new empty
                // one. Pomin keeps the old folder, and Blad throws.
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        folderDocelowy.Zawartosc.Remove(folderIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Folder {0} istnieje już pod sciezka: \"{1}\".", akcja.Nazwa, akcja.Sciezka));
                }
            }

            // jeśli wszystko ok to dodajemy folder do folderu docelowego
            folderDocelowy.Zawartosc.Add(
                new ObrazFolderu()
                {
                    Nazwa = akcja.Nazwa,
                    CzyTymczasowy = EOdpowiedzOgolna.Tak
                }
                );
        }

        /// <summary>
        /// Adds an empty key named Nazwa under the key at PelnaSciezka. The first path level is a
        /// top-level key and is created if missing. When CzySciezkaStandardowa is set, every
        /// missing intermediate key is created as well. Otherwise every level below the first must
        /// already exist.
        /// </summary>
        public void DodajKluczRejestru(DodajKluczRejestru akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.PelnaSciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 0)
            {
                throw new Exception(string.Format("Podana sciezka jest nieprawidlowa: \"{0}\".", akcja.PelnaSciezka));
            }

            // Makes sure the top-level key exists. This must come before GenerujSciezkeRejestru,
            // which throws when the first level is not found in Rejestr.
            if (fKomponent.Rejestr.FirstOrDefault(f => string.Compare(f.Nazwa, poziomySciezki.First(), true) == 0) == null)
            {
                fKomponent.Rejestr.Add(new ObrazKluczaRejestru() { Nazwa = poziomySciezki.First() });
            }

            // Builds every missing key along PelnaSciezka, its last level included, so the lookup
            // just below can resolve the full path.
            if (akcja.CzySciezkaStandardowa.NaBool())
            {
                GenerujSciezkeRejestru(akcja.PelnaSciezka);
            }

            // sprawdzić czy klucz/ścieżka do klucza istnieje

            ObrazKluczaRejestru kluczDocelowy = fKomponent.OtworzObrazKluczaRejestru(akcja.PelnaSciezka);
            // Null means some level of the path is missing and was not generated.
            if (kluczDocelowy == null)
            {
                throw new Exception(string.Format("Podana sciezka nie istnieje: \"{0}\".", akcja.PelnaSciezka));
            }

            
            // sprawdzic czy sciezka nie istnieje w kluczu docelowym
            ObrazKluczaRejestru kluczIstniejacy = null;
            // Only a key of the same name is a conflict. A value with that name in the same key
            // does not block the new key.
            if ((kluczIstniejacy = kluczDocelowy.Zawartosc.FirstOrDefault(z => string.Compare(z.Nazwa, akcja.Nazwa, true) == 0 && z is ObrazKluczaRejestru) as ObrazKluczaRejestru) != null)
            {
                // Wykonaj replaces the existing key and discards its subkeys and values. Pomin
                // keeps the existing key, and Blad throws.
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        kluczDocelowy.Zawartosc.Remove(kluczIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Klucz {0} istnieje już pod sciezka: \"{1}\".", akcja.Nazwa, akcja.PelnaSciezka));
                }
            }

            // jeśli wszystko ok to dodajemy klucz do klucza docelowego
            kluczDocelowy.Zawartosc.Add(
                new ObrazKluczaRejestru()
                {
                    Nazwa = akcja.Nazwa,
                }
                );
        }

        /// <summary>
        /// Adds a non-temporary file entry under Sciezka that refers to repository file PlikRepo in
        /// version Wersja, with the checksum taken from fSchematyWersji. The order is: parse,
        /// ensure the top-level folder, resolve the parent, settle a name conflict, look up
        /// repository metadata, add. There is no blank-path shortcut, so the file always goes into
        /// a folder found by OtworzObrazFolderu.
        /// </summary>
        public void DodajPlikKomponentu(DodajPlikKomponentu akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            
            if (poziomySciezki == null || poziomySciezki.Count <= 0)
            {
                throw new Exception(string.Format("Podana sciezka jest nieprawidlowa: \"{0}\".", akcja.Sciezka));
            }
            
            // Unlike DodajFolder, this guard uses IsNullOrEmpty. A first level made only of spaces
            // is therefore added as a top-level folder when no entry of that name exists.
            if (fKomponent.SystemPlikow.FirstOrDefault(f => string.Compare(f.Nazwa, poziomySciezki.First(), true) == 0) == null &&
                !string.IsNullOrEmpty(poziomySciezki.First())
            )
            {
                fKomponent.SystemPlikow.Add(new ObrazFolderu() { Nazwa = poziomySciezki.First() });
            }

            ObrazFolderu folderDocelowy = fKomponent.OtworzObrazFolderu(akcja.Sciezka);
            if (folderDocelowy == null)
            {
                throw new Exception(string.Format("Podana sciezka nie istnieje \"{0}\".", akcja.Sciezka));
            }

            
            // sprawdzic czy sciezka nie istnieje w folderze docelowym
            ObrazPliku plikIstniejacy = null;
            // Only a file with the same name is a conflict; a folder of that name is not.
            if ((plikIstniejacy = folderDocelowy.Zawartosc.FirstOrDefault(z => string.Compare(z.Nazwa, akcja.Nazwa, true) == 0 && z is ObrazPliku) as ObrazPliku) != null)
            {
                // Under Wykonaj the old entry is removed here, before the repository lookup below
                // runs. Pomin returns with the image unchanged, and Blad throws.
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        folderDocelowy.Zawartosc.Remove(plikIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Plik {0} istnieje już pod sciezka \"{1}\".", akcja.Nazwa, akcja.Sciezka));
                }
            }

            // Looks up metadata by repository name and version; null means that pair is not
            // defined, and the action throws. The new entry stores the path, the repository
            // reference, the version and this checksum.
            InfoRepozytoriumPliku plik = fSchematyWersji.PobierzInfoRepozytoriumPliku(akcja.PlikRepo, akcja.Wersja);
            if (plik == null)
            {
                throw new Exception(string.Format("Brak zdefiniowanego skladnika \"{0}\" w wersji \"{1}\".", akcja.PlikRepo, akcja.Wersja));
            }

            // jeśli wszystko ok to dodajemy plik do folderu docelowego
            folderDocelowy.Zawartosc.Add(
                new ObrazPliku()
                {
                    Nazwa = akcja.Nazwa,
                    Sciezka = akcja.Sciezka,
                    Wersja = akcja.Wersja,
                    PlikRepo = akcja.PlikRepo,
                    SumaKontrolna = plik.SumaKontrolna,
                    CzyTymczasowy = EOdpowiedzOgolna.Nie
                }
                );
        }

        /// <summary>
        /// Follows the same flow as DodajPlikKomponentu but sets CzyTymczasowy to Tak. Sciezka is
        /// not copied into the entry here.
        /// </summary>
        public void DodajPlikTymczasowy(DodajPlikTymczasowy akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 0)
            {
                throw new Exception(string.Format("Podana sciezka jest nieprawidlowa: \"{0}\".", akcja.Sciezka));
            }

            if (fKomponent.SystemPlikow.FirstOrDefault(f => string.Compare(f.Nazwa, poziomySciezki.First(), true) == 0) == null &&
                !string.IsNullOrEmpty(poziomySciezki.First())
            )
            {
                fKomponent.SystemPlikow.Add(new ObrazFolderu() { Nazwa = poziomySciezki.First() });
            }

            ObrazFolderu folderDocelowy = fKomponent.OtworzObrazFolderu(akcja.Sciezka);
            if (folderDocelowy == null)
            {
                throw new Exception(string.Format("Podana sciezka nie istnieje \"{0}\".", akcja.Sciezka));
            }

            // sprawdzic czy sciezka nie istnieje w folderze docelowym
            ObrazPliku plikIstniejacy = null;
            // Only a file with the same name counts; Wykonaj replaces it, Pomin keeps it, and Blad
            // throws.
            if ((plikIstniejacy = folderDocelowy.Zawartosc.FirstOrDefault(z => string.Compare(z.Nazwa, akcja.Nazwa, true) == 0 && z is ObrazPliku) as ObrazPliku) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        folderDocelowy.Zawartosc.Remove(plikIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Plik {0} istnieje już pod sciezka \"{1}\".", akcja.Nazwa, akcja.Sciezka));
                }
            }

            // Repository metadata is required for temporary files too, and its checksum is copied
            // into the entry.
            InfoRepozytoriumPliku plik = fSchematyWersji.PobierzInfoRepozytoriumPliku(akcja.PlikRepo, akcja.Wersja);
            if (plik == null)
            {
                throw new Exception(string.Format("Brak zdefiniowanego skladnika \"{0}\" w wersji \"{1}\".", akcja.PlikRepo, akcja.Wersja));
            }

            // jeśli wszystko ok to dodajemy plik do folderu docelowego
            folderDocelowy.Zawartosc.Add(
                new ObrazPliku()
                {
                    Nazwa = akcja.Nazwa,
                    Wersja = akcja.Wersja,
                    PlikRepo = akcja.PlikRepo,
                    SumaKontrolna = plik.SumaKontrolna,
                    CzyTymczasowy = EOdpowiedzOgolna.Tak
                }
                );
        }

        /// <summary>
        /// Adds a value entry holding Nazwa, Typ and Wartosc to the key at PelnaSciezka. The order
        /// matches DodajKluczRejestru: ensure the top-level key, optionally generate the path,
        /// resolve the key, settle a conflict, add.
        /// </summary>
        public void DodajWartoscRejestru(DodajWartoscRejestru akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.PelnaSciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 0)
            {
                throw new Exception(string.Format("Podana sciezka jest nieprawidlowa: \"{0}\".", akcja.PelnaSciezka));
            }

            // The blank test here is IsNullOrEmpty, as in the file handlers.
            if (fKomponent.Rejestr.FirstOrDefault(f => string.Compare(f.Nazwa, poziomySciezki.First(), true) == 0) == null 
                && 
                !string.IsNullOrEmpty(poziomySciezki.First()))
            {
                fKomponent.Rejestr.Add(new ObrazKluczaRejestru() { Nazwa = poziomySciezki.First() });
            }

            // With CzySciezkaStandardowa set, every key along the path is created, so the target
            // key exists even in an image that had only the top-level key.
            if (akcja.CzySciezkaStandardowa.NaBool())
            {
                GenerujSciezkeRejestru(akcja.PelnaSciezka);
            }

            ObrazKluczaRejestru kluczDocelowy = fKomponent.OtworzObrazKluczaRejestru(akcja.PelnaSciezka);
            if (kluczDocelowy == null)
            {
                throw new Exception(string.Format("Podana sciezka nie istnieje \"{0}\".", akcja.PelnaSciezka));
            }

            // sprawdzic czy sciezka nie istnieje w kluczu docelowym
            ObrazWartosciRejestru wartoscIstniejaca = null;
            // Only a value of the same name is a conflict; a subkey with that name may coexist
            // with the new value.
            if ((wartoscIstniejaca = kluczDocelowy.Zawartosc.FirstOrDefault(z => string.Compare(z.Nazwa, akcja.Nazwa, true) == 0 && z is ObrazWartosciRejestru) as ObrazWartosciRejestru) != null)
            {
                // Wykonaj replaces the old value with the new type and data. Pomin keeps the old
                // value, and Blad throws.
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        kluczDocelowy.Zawartosc.Remove(wartoscIstniejaca);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Wartosc {0} istnieje już pod sciezka \"{1}\".", akcja.Nazwa, akcja.PelnaSciezka));
                }
            }

            // jeśli wszystko ok to dodajemy wartość do klucza docelowego
            kluczDocelowy.Zawartosc.Add(
                new ObrazWartosciRejestru()
                {
                    Nazwa = akcja.Nazwa,
                    Typ = akcja.Typ,
                    Wartosc = akcja.Wartosc,
                }
                );
        }

        /// <summary>
        /// Copies the folder named by the last level of Sciezka into the folder at NowaSciezka,
        /// optionally under NowaNazwa. The source stays where it is. For example, a path parsed
        /// into levels A, B, C means folder C is looked up inside the folder reached by A, B.
        /// </summary>
        public void KopiujFolder(KopiujFolder akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            // At least two levels are needed: one or more for the parent and one for the folder's
            // own name. A top-level folder therefore cannot be the source.
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".",akcja.Sciezka));
            }

            // Splits off the name. The list then holds only the parent levels and is passed to the
            // list overload of OtworzObrazFolderu.
            string nazwaFolderu = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć folder źródłowy
            ObrazFolderu folderZrodlowy = fKomponent.OtworzObrazFolderu(poziomySciezki);
            if (folderZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.Sciezka));
            }

            // Only a folder matches; a file of the same name in the parent is ignored.
            ObrazFolderu folder = folderZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaFolderu, true) == 0 && f is ObrazFolderu) as ObrazFolderu;
            if (folder == null)
            {
                throw new Exception(string.Format("Podany folder nie istnieje: \"{0}\".", akcja.Sciezka));
            }

            // znaleźć folder docelowy
            ObrazFolderu folderDocelowy = fKomponent.OtworzObrazFolderu(akcja.NowaSciezka);
            // The destination is resolved from the path string in one step and is not created when
            // missing.
            if (folderDocelowy == null)
            {
                throw new Exception(string.Format("Podany folder docelowy nie istnieje: \"{0}\".", akcja.NowaSciezka));
            }

            // skopiować folder
            ObrazFolderu nowyFolder = folder.Clone() as ObrazFolderu;
            // The rename is applied to the clone before the conflict test. The conflict is
            // therefore checked against the name the copy will actually carry.
            if (!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                nowyFolder.Nazwa = akcja.NowaNazwa;
            }

            // sprawdzić czy istnieje w folderze
            ObrazFolderu folderIstniejacy = null;
            // Existing folder with the copy's name in the destination: Wykonaj removes it with its
            // contents, Pomin leaves the destination unchanged, and Blad throws.
            if ((folderIstniejacy = folderDocelowy.Zawartosc.FirstOrDefault(s => s is ObrazFolderu && string.Compare(s.Nazwa, nowyFolder.Nazwa, true) == 0) as ObrazFolderu) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        folderDocelowy.Zawartosc.Remove(folderIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Folder \"{0}\" już zawiera folder o nazwie \"{1}\".",akcja.NowaSciezka,nowyFolder.Nazwa));
                }
            }

            // jeśli wszystko ok to kopiujemy folder do folderu docelowego
            folderDocelowy.Zawartosc.Add(nowyFolder);
        }

        /// <summary>
        /// Registry version of KopiujFolder. The last level of PelnaSciezka names the key to copy
        /// and the other levels name its parent. The clone is placed under NowaPelnaSciezka, with
        /// an optional new name. No key along either path is created here, so both must already
        /// exist.
        /// </summary>
        public void KopiujKluczRejestru(KopiujKluczRejestru akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.PelnaSciezka);
            // Paths of fewer than two levels are rejected, so a top-level key cannot be the
            // source.
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".", akcja.PelnaSciezka));
            }

            string nazwaKlucza = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć klucz źródłowy
            ObrazKluczaRejestru kluczZrodlowy = fKomponent.OtworzObrazKluczaRejestru(poziomySciezki);
            if (kluczZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.PelnaSciezka));
            }

            // Only subkeys match; a value of that name in the parent is skipped.
            ObrazKluczaRejestru klucz = kluczZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaKlucza, true) == 0 && f is ObrazKluczaRejestru) as ObrazKluczaRejestru;
            if (klucz == null)
            {
                throw new Exception(string.Format("Podany klucz nie istnieje: \"{0}\".", akcja.PelnaSciezka));
            }

            // znaleźć klucz docelowy
            ObrazKluczaRejestru kluczDocelowy = fKomponent.OtworzObrazKluczaRejestru(akcja.NowaPelnaSciezka);
            // The destination key is resolved as is, with no path generation.
            if (kluczDocelowy == null)
            {
                throw new Exception(string.Format("Podany klucz docelowy nie istnieje: \"{0}\".", akcja.NowaPelnaSciezka, akcja.NowyUl));
            }

            // skopiować klucz
            ObrazKluczaRejestru nowyKlucz = klucz.Clone() as ObrazKluczaRejestru;
            // The rename touches only the clone; the source key keeps its name.
            if (!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                nowyKlucz.Nazwa = akcja.NowaNazwa;
            }

            // sprawdzić czy istnieje w kluczu
            ObrazKluczaRejestru kluczIstniejacy = null;
            // The conflict is judged by the clone's final name, among the destination's subkeys
            // only.
            if ((kluczIstniejacy = kluczDocelowy.Zawartosc.FirstOrDefault(s => s is ObrazKluczaRejestru && string.Compare(s.Nazwa, nowyKlucz.Nazwa, true) == 0) as ObrazKluczaRejestru) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        kluczDocelowy.Zawartosc.Remove(kluczIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Klucz \"{0}\" już zawiera klucz o nazwie \"{1}\".", akcja.NowaSciezka, nowyKlucz.Nazwa));
                }
            }

            // jeśli wszystko ok to kopiujemy klucz do klucza docelowego
            kluczDocelowy.Zawartosc.Add(nowyKlucz);
        }

        /// <summary>
        /// Copies the file entry named by the last level of Sciezka into the folder at NowaSciezka
        /// and keeps the source. Nothing is looked up in fSchematyWersji; the copy keeps whatever
        /// data Clone carries over.
        /// </summary>
        public void KopiujPlik(KopiujPlik akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            // At least a parent level and a file name are required.
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".",akcja.Sciezka));
            }

            string nazwaPliku = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć folder źródłowy
            ObrazFolderu folderZrodlowy = fKomponent.OtworzObrazFolderu(poziomySciezki);
            if (folderZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.Sciezka));
            }

            // Only a file entry matches the name; a folder of that name is ignored.
            ObrazPliku plik = folderZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaPliku, true) == 0 && f is ObrazPliku) as ObrazPliku;
            if (plik == null)
            {
                throw new Exception(string.Format("Podany plik nie istnieje: \"{0}\".", akcja.Sciezka));
            }

            // znaleźć folder docelowy
            ObrazFolderu folderDocelowy = fKomponent.OtworzObrazFolderu(akcja.NowaSciezka);
            // The destination folder must already exist.
            if (folderDocelowy == null)
            {
                throw new Exception(string.Format("Podany folder docelowy nie istnieje: \"{0}\".", akcja.NowaSciezka));
            }

            // skopiować plik
            ObrazPliku nowyPlik = plik.Clone() as ObrazPliku;
            // A blank NowaNazwa keeps the source name on the copy.
            if (!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                nowyPlik.Nazwa = akcja.NowaNazwa;
            }

            // sprawdzić czy istnieje w folderze
            ObrazPliku plikIstniejacy = null;
            // Existing file with the copy's name: Wykonaj removes it before the add, Pomin skips
            // the copy, and Blad throws.
            if ((plikIstniejacy = folderDocelowy.Zawartosc.FirstOrDefault(s => s is ObrazPliku && string.Compare(s.Nazwa, nowyPlik.Nazwa, true) == 0) as ObrazPliku) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        folderDocelowy.Zawartosc.Remove(plikIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Folder \"{0}\" już zawiera plik o nazwie \"{1}\".", akcja.NowaSciezka, nowyPlik.Nazwa));
                }
            }

            // jeśli wszystko ok to kopiujemy plik do folderu docelowego
            folderDocelowy.Zawartosc.Add(nowyPlik);
        }

        /// <summary>
        /// Copies a registry value from the key given by all but the last level of PelnaSciezka
        /// into the key at NowaPelnaSciezka, optionally renamed. The source value stays where it
        /// is.
        /// </summary>
        public void KopiujWartoscRejestru(KopiujWartoscRejestru akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.PelnaSciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".", akcja.PelnaSciezka));
            }

            string nazwaWartości = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć klucz źródłowy
            ObrazKluczaRejestru kluczZrodlowy = fKomponent.OtworzObrazKluczaRejestru(poziomySciezki);
            if (kluczZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.PelnaSciezka));
            }

            // Only value entries match the name; a subkey of that name is ignored.
            ObrazWartosciRejestru wartosc = kluczZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaWartości, true) == 0 && f is ObrazWartosciRejestru) as ObrazWartosciRejestru;
            if (wartosc == null)
            {
                throw new Exception(string.Format("Podany plik nie istnieje: \"{0}\".", akcja.PelnaSciezka));
            }

            // The destination key must already exist; unlike DodajWartoscRejestru, this handler
            // does no path generation.
            ObrazKluczaRejestru kluczDocelowy = fKomponent.OtworzObrazKluczaRejestru(akcja.NowaPelnaSciezka);
            if (kluczDocelowy == null)
            {
                throw new Exception(string.Format("Podany klucz docelowy nie istnieje: \"{0}\".", akcja.NowyUl + "\\" + akcja.NowaPelnaSciezka));
            }

            ObrazWartosciRejestru nowaWartosc = wartosc.Clone() as ObrazWartosciRejestru;
            // A blank NowaNazwa keeps the source value's name on the copy.
            if (!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                nowaWartosc.Nazwa = akcja.NowaNazwa;
            }

            // sprawdzić czy istnieje w kluczu
            ObrazWartosciRejestru wartoscIstniejaca = null;
            // A value with the copy's name in the destination is handled by GdyJuzIstnieje:
            // Wykonaj replaces it, Pomin skips the copy, and Blad throws.
            if ((wartoscIstniejaca = kluczDocelowy.Zawartosc.FirstOrDefault(s => s is ObrazWartosciRejestru && string.Compare(s.Nazwa, nowaWartosc.Nazwa, true) == 0) as ObrazWartosciRejestru) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        kluczDocelowy.Zawartosc.Remove(wartoscIstniejaca);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Klucz \"{0}\" już zawiera wartość o nazwie \"{1}\".", akcja.NowaSciezka, nowaWartosc.Nazwa));
                }
            }

            // jeśli wszystko ok to kopiujemy wartość do klucza docelowego
            kluczDocelowy.Zawartosc.Add(nowaWartosc);
        }

        /// <summary>
        /// Moves a folder entry, with its contents, from its parent into the folder at NowaSciezka,
        /// optionally renaming it. The same object is moved, not a clone, so any reference to it
        /// sees the move. The target name is worked out first and the conflict is settled with that
        /// name. Only then is the folder renamed, so Pomin or Blad leaves the source folder
        /// untouched.
        /// </summary>
        public void PrzeniesFolder(PrzeniesFolder akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".",akcja.Sciezka));
            }

            string nazwaFolderu = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć folder źródłowy
            ObrazFolderu folderZrodlowy = fKomponent.OtworzObrazFolderu(poziomySciezki);
            if (folderZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.Sciezka));
            }

            // Only a folder matches; a file of that name in the parent is ignored.
            ObrazFolderu folder = folderZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaFolderu, true) == 0 && f is ObrazFolderu) as ObrazFolderu;
            if (folder == null)
            {
                throw new Exception(string.Format("Podany folder nie istnieje: \"{0}\".", akcja.Sciezka));
            }

            // znaleźć folder docelowy
            ObrazFolderu folderDocelowy = fKomponent.OtworzObrazFolderu(akcja.NowaSciezka);
            if (folderDocelowy == null)
            {
                throw new Exception(string.Format("Podany folder docelowy nie istnieje: \"{0}\".", akcja.NowaSciezka));
            }

            // Example: with NowaNazwa blank and a folder named Bin, the test below looks for Bin
            // in the destination. With NowaNazwa set to Lib, it looks for Lib.
            string nazwaDocelowa = !string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? akcja.NowaNazwa : folder.Nazwa;

            // sprawdzić czy istnieje w folderze
            ObrazFolderu folderIstniejacy = null;
            // Existing folder of the target name: Wykonaj removes it and everything it holds,
            // Pomin returns before any change, and Blad throws before any change.
            if ((folderIstniejacy = folderDocelowy.Zawartosc.FirstOrDefault(s => s is ObrazFolderu && string.Compare(s.Nazwa, nazwaDocelowa, true) == 0) as ObrazFolderu) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        folderDocelowy.Zawartosc.Remove(folderIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Folder \"{0}\" już zawiera folder o nazwie \"{1}\".", akcja.NowaSciezka, nazwaDocelowa));
                }
            }

            // zmienić nazwę folderu
            if (!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                // The folder is renamed only after the conflict step has passed, so a move stopped
                // by Pomin or Blad leaves its name unchanged.
                folder.Nazwa = akcja.NowaNazwa;
            }

            // jeśli wszystko ok to przenosimy folder do folderu docelowego
            folderDocelowy.Zawartosc.Add(folder);
            // The folder is added to the destination first and removed from the source last. After
            // this line it is reachable only through the destination.
            folderZrodlowy.Zawartosc.Remove(folder);
        }

        /// <summary>
        /// Moves a key, with its subkeys and values, under the key at NowaPelnaSciezka. It follows
        /// the order of PrzeniesFolder: compute the target name, settle the conflict, rename, add
        /// to the destination, remove from the source.
        /// </summary>
        public void PrzeniesKluczRejestru(PrzeniesKluczRejestru akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.PelnaSciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".", akcja.PelnaSciezka));
            }

            string nazwaKlucza = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć klucz źródłowy
            ObrazKluczaRejestru kluczZrodlowy = fKomponent.OtworzObrazKluczaRejestru(poziomySciezki);
            if (kluczZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.PelnaSciezka));
            }

            // Only a subkey matches; a value with that name in the parent is skipped.
            ObrazKluczaRejestru klucz = kluczZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaKlucza, true) == 0 && f is ObrazKluczaRejestru) as ObrazKluczaRejestru;
            if (klucz == null)
            {
                throw new Exception(string.Format("Podany klucz nie istnieje: \"{0}\".", akcja.PelnaSciezka));
            }

            // znaleźć klucz docelowy
            ObrazKluczaRejestru kluczDocelowy = fKomponent.OtworzObrazKluczaRejestru(akcja.NowaPelnaSciezka);
            if (kluczDocelowy == null)
            {
                throw new Exception(string.Format("Podany klucz docelowy nie istnieje: \"{0}\".", akcja.NowaPelnaSciezka));
            }

            // The target name is NowaNazwa when given, otherwise the key's current name.
            string nazwaDocelowa = !string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? akcja.NowaNazwa : klucz.Nazwa;

            // sprawdzić czy istnieje w kluczu
            ObrazKluczaRejestru kluczIstniejacy = null;
            // Only subkeys of the destination are compared with the target name.
            if ((kluczIstniejacy = kluczDocelowy.Zawartosc.FirstOrDefault(s => s is ObrazKluczaRejestru && string.Compare(s.Nazwa, nazwaDocelowa, true) == 0) as ObrazKluczaRejestru) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        kluczDocelowy.Zawartosc.Remove(kluczIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Klucz \"{0}\" już zawiera Klucz o nazwie \"{1}\".", akcja.NowaSciezka, nazwaDocelowa));
                }
            }

            // zmienić nazwę klucza
            if (!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                // The rename happens only after the conflict step has passed.
                klucz.Nazwa = akcja.NowaNazwa;
            }

            // jeśli wszystko ok to przenosimy klucz do klucza docelowego
            kluczDocelowy.Zawartosc.Add(klucz);
            // The key object is relinked, so its subkeys and values travel with it unchanged.
            kluczZrodlowy.Zawartosc.Remove(klucz);
        }

        /// <summary>
        /// Moves a file entry between folders, optionally renaming it. The entry object itself
        /// moves, so its repository reference, version and checksum stay as they are.
        /// </summary>
        public void PrzeniesPlik(PrzeniesPlik akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".",akcja.Sciezka));
            }

            string nazwaPliku = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć folder źródłowy
            ObrazFolderu folderZrodlowy = fKomponent.OtworzObrazFolderu(poziomySciezki);
            if (folderZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.Sciezka));
            }

            // Only a file entry matches; a folder of that name is ignored.
            ObrazPliku plik = folderZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaPliku, true) == 0 && f is ObrazPliku) as ObrazPliku;
            if (plik == null)
            {
                throw new Exception(string.Format("Podany plik nie istnieje: \"{0}\".", akcja.Sciezka));
            }

            // znaleźć folder docelowy
            ObrazFolderu folderDocelowy = fKomponent.OtworzObrazFolderu(akcja.NowaSciezka);
            if (folderDocelowy == null)
            {
                throw new Exception(string.Format("Podany folder docelowy nie istnieje: \"{0}\".", akcja.NowaSciezka));
            }

            // Example: a file named app.dll with NowaNazwa blank is checked as app.dll in the
            // destination. With a NowaNazwa given, it is checked under that new name.
            string nazwaDocelowa = !string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? akcja.NowaNazwa : plik.Nazwa;

            // sprawdzić czy istnieje w folderze
            ObrazPliku plikIstniejacy = null;
            // Wykonaj removes an existing file of the target name, Pomin returns with nothing
            // changed, and Blad throws.
            if ((plikIstniejacy = folderDocelowy.Zawartosc.FirstOrDefault(s => s is ObrazPliku && string.Compare(s.Nazwa, nazwaDocelowa, true) == 0) as ObrazPliku) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        folderDocelowy.Zawartosc.Remove(plikIstniejacy);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Folder \"{0}\" już zawiera plik nazwie \"{1}\".", akcja.NowaSciezka, nazwaDocelowa));
                }
            }

            // zmienić nazwę pliku
            if (!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                // The file is renamed only after the conflict is settled.
                plik.Nazwa = akcja.NowaNazwa;
            }

            // jeśli wszystko ok to przenosimy plik do folderu docelowego
            folderDocelowy.Zawartosc.Add(plik);
            // The file leaves the source only after it has been placed in the destination.
            folderZrodlowy.Zawartosc.Remove(plik);
        }

        /// <summary>
        /// Moves a registry value between keys, with the same rename-after-conflict order as the
        /// other move handlers.
        /// </summary>
        public void PrzeniesWartoscRejestru(PrzeniesWartoscRejestru akcja)
        {
            // The value is the last level of PelnaSciezka, and its key is found from the remaining
            // levels.
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.PelnaSciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".", akcja.PelnaSciezka));
            }

            // Removing the last level leaves the list with the parent key's levels only.
            string nazwaWartości = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć klucz źródłowy
            ObrazKluczaRejestru kluczZrodlowy = fKomponent.OtworzObrazKluczaRejestru(poziomySciezki);
            if (kluczZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.PelnaSciezka));
            }

            ObrazWartosciRejestru wartosc = kluczZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaWartości, true) == 0 && f is ObrazWartosciRejestru) as ObrazWartosciRejestru;
            if (wartosc == null)
            {
                throw new Exception(string.Format("Podany plik nie istnieje: \"{0}\".", akcja.PelnaSciezka));
            }

            // The destination key is never generated and must already exist.
            ObrazKluczaRejestru kluczDocelowy = fKomponent.OtworzObrazKluczaRejestru(akcja.NowaPelnaSciezka);
            if (kluczDocelowy == null)
            {
                throw new Exception(string.Format("Podany klucz docelowy nie istnieje: \"{0}\".", akcja.NowyUl + "\\" + akcja.NowaPelnaSciezka));
            }

            // The target name is NowaNazwa when given, otherwise the value's own name.
            string nazwaDocelowa = !string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? akcja.NowaNazwa : wartosc.Nazwa;

            // sprawdzić czy istnieje w kluczu
            ObrazWartosciRejestru wartoscIstniejaca = null;
            // Only value entries of the destination are compared; a subkey of that name does not
            // block the move.
            if ((wartoscIstniejaca = kluczDocelowy.Zawartosc.FirstOrDefault(s => s is ObrazWartosciRejestru && string.Compare(s.Nazwa, nazwaDocelowa, true) == 0) as ObrazWartosciRejestru) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        kluczDocelowy.Zawartosc.Remove(wartoscIstniejaca);
                        break;
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Klucz \"{0}\" już zawiera wartość o nazwie \"{1}\".", akcja.NowaSciezka, nazwaDocelowa));
                }
            }

            // The value is renamed after the conflict step, so Pomin or Blad leaves its name
            // unchanged.
            if (!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                wartosc.Nazwa = akcja.NowaNazwa;
            }

            // jeśli wszystko ok to przenosimy wartość do klucza docelowego
            kluczDocelowy.Zawartosc.Add(wartosc);
            // Only the value entry moves; its Typ and Wartosc stay as they were.
            kluczZrodlowy.Zawartosc.Remove(wartosc);
        }

        /// <summary>
        /// Leaves the image unchanged. Because a handler with this name exists, Wykonaj can
        /// dispatch Synchronizuj actions without reaching its catch block.
        /// </summary>
        public void Synchronizuj(Synchronizuj akcja)
        {
        }

        /// <summary>
        /// Removes the folder named by the last level of Sciezka from its parent. A path needs at
        /// least two levels, so top-level folders cannot be removed. A non-empty folder is handled
        /// by GdyNiepusty.
        /// </summary>
        public void UsunFolder(UsunFolder akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".",akcja.Sciezka));
            }

            string nazwaFolderu = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);
            
            // znaleźć folder źródłowy
            ObrazFolderu folderZrodlowy = fKomponent.OtworzObrazFolderu(poziomySciezki);
            if (folderZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.Sciezka));
            }

            // Compares the exact type with GetType instead of using is, so an entry whose type
            // derives from ObrazFolderu is not found here.
            ObrazFolderu folder = folderZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaFolderu, true) == 0 && f.GetType() == typeof(ObrazFolderu)) as ObrazFolderu;
            if (folder == null)
            {
                throw new Exception(string.Format("Podany folder nie istnieje: \"{0}\".", akcja.Sciezka));
            }

            // sprawdzić czy folder jest pusty
            if(folder.Zawartosc.Count > 0)
                switch (akcja.GdyNiepusty)
                {
                    // For a non-empty folder, Pomin keeps it and Blad throws. Any other
                    // GdyNiepusty value, Wykonaj included, falls through, and the folder is
                    // removed with everything in it.
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Folder \"{0}\" nie jest pusty.", akcja.Sciezka));
                 }

            // usunąć folder z folderu źródlowego
            folderZrodlowy.Zawartosc.Remove(folder);
        }

        /// <summary>
        /// Registry version of UsunFolder. It removes the key named by the last level of
        /// PelnaSciezka from its parent, and GdyNiepusty decides what happens when the key still
        /// holds subkeys or values.
        /// </summary>
        public void UsunKluczRejestru(UsunKluczRejestru akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.PelnaSciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".", akcja.PelnaSciezka));
            }

            string nazwaKlucza = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);
            
            // znaleźć klucz źródłowy
            ObrazKluczaRejestru kluczZrodlowy = fKomponent.OtworzObrazKluczaRejestru(poziomySciezki);
            if (kluczZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.PelnaSciezka));
            }

            // Uses an exact type comparison, so only entries whose runtime type is exactly
            // ObrazKluczaRejestru match.
            ObrazKluczaRejestru klucz = kluczZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaKlucza, true) == 0 && f.GetType() == typeof(ObrazKluczaRejestru)) as ObrazKluczaRejestru;
            if (klucz == null)
            {
                throw new Exception(string.Format("Podany klucz nie istnieje: \"{0}\".", akcja.PelnaSciezka));
            }

            // sprawdzić czy klucz jest pusty
            if (klucz.Zawartosc.Count > 0)
                switch (akcja.GdyNiepusty)
                {
                    // For a non-empty key, Pomin keeps it and Blad throws. Other values fall
                    // through, and the key is removed together with its contents.
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new Exception(string.Format("Klucz \"{0}\" nie jest pusty.", akcja.Sciezka));
                }

            // usunąć klucz z klucza źródłowego
            kluczZrodlowy.Zawartosc.Remove(klucz);
        }

        /// <summary>
        /// Removes the file entry named by the last level of Sciezka. There is no conflict or
        /// emptiness option, so a missing file always throws.
        /// </summary>
        public void UsunPlik(UsunPlik akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".",akcja.Sciezka));
            }

            string nazwaPliku = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć folder źródłowy
            ObrazFolderu folderZrodlowy = fKomponent.OtworzObrazFolderu(poziomySciezki);
            if (folderZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.Sciezka));
            }

            // Only a file entry matches; a folder of that name is left alone.
            ObrazPliku plik = folderZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaPliku, true) == 0 && f is ObrazPliku) as ObrazPliku;
            if (plik == null)
            {
                throw new Exception(string.Format("Podany plik nie istnieje: \"{0}\".", akcja.Sciezka));
            }

            // Removes the first matching entry only; if a second file of the same name exists, it
            // stays.
            folderZrodlowy.Zawartosc.Remove(plik);
        }

        /// <summary>
        /// Removes the value named by the last level of PelnaSciezka from the key given by the
        /// other levels. A missing key or value throws.
        /// </summary>
        public void UsunWartoscRejestru(UsunWartoscRejestru akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.PelnaSciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".", akcja.PelnaSciezka));
            }

            string nazwaWartości = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            // znaleźć klucz źródłowy
            ObrazKluczaRejestru kluczZrodlowy = fKomponent.OtworzObrazKluczaRejestru(poziomySciezki);
            if (kluczZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.PelnaSciezka));
            }

            // Only value entries match; a subkey of the same name is not removed.
            ObrazWartosciRejestru wartosc = kluczZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaWartości, true) == 0 && f is ObrazWartosciRejestru) as ObrazWartosciRejestru;
            if (wartosc == null)
            {
                throw new Exception(string.Format("Podana wartość nie istnieje: \"{0}\".", akcja.PelnaSciezka));
            }

            // Removes only the value entry that the search found.
            kluczZrodlowy.Zawartosc.Remove(wartosc);
        }

        /// <summary>
        /// Leaves the image unchanged. The method exists so that Wykonaj finds a handler for this
        /// action type.
        /// </summary>
        public void WywolajModul(WywolajModul akcja)
        {
        }

        /// <summary>
        /// Leaves the image unchanged. The method gives Wykonaj a match for this action type.
        /// </summary>
        public void WywolajShell(WywolajShell akcja)
        {
        }

        /// <summary>
        /// Leaves the image unchanged. The method gives Wykonaj a match for this action type.
        /// </summary>
        public void WywolajSQL(WywolajSQL akcja)
        {
        }

        /// <summary>
        /// Changes an existing file entry in place: it can give a new name and switch to another
        /// version, another repository file, or both. NowaWersja alone updates Wersja and keeps
        /// PlikRepo and SumaKontrolna. NowaWersja with NowyPlik updates all three. NowyPlik without
        /// NowaWersja throws. Neither changes only the name.
        /// </summary>
        public void ZmienPlikKomponentu(ZmienPlikKomponentu akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.Sciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".",akcja.Sciezka));
            }

            string nazwaPliku = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);
            
            // znaleźć folder źródłowy
            ObrazFolderu folderZrodlowy = fKomponent.OtworzObrazFolderu(poziomySciezki);
            if (folderZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.Sciezka));
            }

            // Only a file entry matches the last path level; the file must already exist.
            ObrazPliku plik = folderZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaPliku, true) == 0 && f is ObrazPliku) as ObrazPliku;
            if (plik == null)
            {
                throw new Exception(string.Format("Podany plik nie istnieje: \"{0}\".", akcja.Sciezka));
            }
            // The rename is applied before any repository check. It stays in place if a later step
            // throws.
            if(!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                plik.Nazwa = akcja.NowaNazwa;
            }
            if (!string.IsNullOrWhiteSpace(akcja.NowaWersja))
            {
                // The lookup is keyed by NowyPlik as given, together with NowaWersja. When
                // NowyPlik is blank, the error message shows the current PlikRepo instead.
                InfoRepozytoriumPliku infoPlik = fSchematyWersji.PobierzInfoRepozytoriumPliku(akcja.NowyPlik, akcja.NowaWersja);
                if (infoPlik == null)
                {
                    throw new Exception(string.Format("Brak zdefiniowanego skladnika \"{0}\" w wersji \"{1}\".", (!string.IsNullOrWhiteSpace(akcja.NowyPlik) ? akcja.NowyPlik : plik.PlikRepo), akcja.NowaWersja));
                }
                plik.Wersja = akcja.NowaWersja;
                // The checksum is taken from the repository only when the file itself changes; a
                // change of version alone keeps the old SumaKontrolna.
                if (!string.IsNullOrWhiteSpace(akcja.NowyPlik))
                {
                    plik.PlikRepo = akcja.NowyPlik;
                    plik.SumaKontrolna = infoPlik.SumaKontrolna;
                }
            }
            // This check runs last, so a rename from NowaNazwa has already been applied when it
            // throws.
            if(!string.IsNullOrWhiteSpace(akcja.NowyPlik) && string.IsNullOrWhiteSpace(akcja.NowaWersja))
            {
                throw new Exception(string.Format("Wskazujac plik w repozytorium należy także podać jego wersję."));
            }
        }

        /// <summary>
        /// Changes an existing registry value in place, giving it a new name, new data, or both.
        /// The key and the value must already exist.
        /// </summary>
        public void ZmienWartoscRejestru(ZmienWartoscRejestru akcja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(akcja.PelnaSciezka);
            if (poziomySciezki == null || poziomySciezki.Count <= 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".", akcja.PelnaSciezka));
            }

            string nazwaWartosci = poziomySciezki.Last();
            poziomySciezki.RemoveAt(poziomySciezki.Count - 1);

            ObrazKluczaRejestru kluczZrodlowy = fKomponent.OtworzObrazKluczaRejestru(poziomySciezki);
            if (kluczZrodlowy == null)
            {
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", akcja.PelnaSciezka));
            }

            // Only value entries match; a subkey of that name is not changed.
            ObrazWartosciRejestru wartosc = kluczZrodlowy.Zawartosc.FirstOrDefault(f => string.Compare(f.Nazwa, nazwaWartosci, true) == 0 && f is ObrazWartosciRejestru) as ObrazWartosciRejestru;
            if (wartosc == null)
            {
                throw new Exception(string.Format("Podana wartość nie istnieje: \"{0}\".", akcja.PelnaSciezka));
            }

            // Uses IsNullOrEmpty, unlike the file handler, so a NowaNazwa of only spaces is
            // applied as the new name.
            if (!string.IsNullOrEmpty(akcja.NowaNazwa))
            {
                wartosc.Nazwa = akcja.NowaNazwa;
            }
            // Value and type change together. A non-null NowaWartosc also overwrites Typ with
            // NowyTyp, so Typ cannot be changed on its own.
            if (akcja.NowaWartosc != null)
            {
                wartosc.Wartosc = akcja.NowaWartosc;
                wartosc.Typ = akcja.NowyTyp;
            }
        }

        /// <summary>
        /// Creates any missing keys along a full registry path. The first level must already be a
        /// top-level key in Rejestr, and each later level is created under its parent when absent.
        /// Example: for levels R, S, T with R present and S missing, R gets a new S, and that S
        /// gets a new T.
        /// </summary>
        private void GenerujSciezkeRejestru(string sciezka)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(sciezka);
            if (poziomySciezki == null || poziomySciezki.Count < 1)
            {
                throw new Exception(string.Format("Nieprawidłowa ścieżka: \"{0}\".", sciezka));
            }

            // Finds the top-level key without regard to case. DodajKluczRejestru and
            // DodajWartoscRejestru ensure it exists before calling here.
            ObrazKluczaRejestru ul = fKomponent.Rejestr.FirstOrDefault(k => string.Compare(k.Nazwa, poziomySciezki.First(), true) == 0);
            if (ul == null)
            {
                throw new Exception(string.Format("Nierozpoznany ul w scieżce: \"{0}\".", sciezka));
            }

            // The root level is consumed here, so the recursion starts from the level below it.
            poziomySciezki.RemoveAt(0);
            
            GenerujKluczRejestruWgSciezki(poziomySciezki, ul);
        }
        /// <summary>
        /// A recursive walk that consumes poziomySciezki from the front, one level per call, and
        /// leaves the caller's list empty. The recursion is as deep as the number of remaining
        /// levels.
        /// </summary>
        private void GenerujKluczRejestruWgSciezki(List<string> poziomySciezki, ObrazKluczaRejestru klucz)
        {
            // Base case: every level has been consumed.
            if (poziomySciezki.Count <= 0)
            {
                return;
            }

            // Only a key can match. A value with that name does not count, so a new key is added
            // beside it.
            ObrazKluczaRejestru podklucz = klucz.Zawartosc.FirstOrDefault(s => string.Compare(s.Nazwa, poziomySciezki.First(), true) == 0 && s is ObrazKluczaRejestru) as ObrazKluczaRejestru;
            if (podklucz == null)
            {
                podklucz = new ObrazKluczaRejestru() { Nazwa = poziomySciezki.First() };
                klucz.Zawartosc.Add(podklucz);
            }

            // Dropping the handled level before recursing moves the walk one level down.
            poziomySciezki.RemoveAt(0);

            // Continues from the found or newly created subkey, so each level hangs under the one
            // before it.
            GenerujKluczRejestruWgSciezki(poziomySciezki, podklucz);
        }
    }
}
