/*
 * Inspects and changes the local installation of one component for the updater. PrzetworzAnkiete
 * prunes a component image down to the folders, files, registry keys and values actually present,
 * fills in file checksums and registry value kinds and data, and runs restriction-check modules.
 * UtworzKopieZapasowaWersji copies installed files and exports registry keys to a backup
 * directory, and AktualizujKomponent runs an update plan. Paths are built from the values set
 * through the properties, and private fields carry state between calls: the hive chosen by
 * UstawUlRejestru is read when base keys are opened, and the backup directory stored for a backup
 * is read by the copy helpers. File, folder, module and shell actions are carried out by a
 * RealizatorPlanowDzialania built per operation with a new process record listing repository files
 * by name and version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AktualizatorWspolne;
using UslugaAktualizacji;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using UslugaAktualizacji.StrukturaWersjiSystemu;
using AgentAktualizatora;
using Microsoft.Win32;
using System.IO;
using AktualizatorWspolne.Dziennik;
using UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji;
using UslugaAktualizacji.SumyKontrolne;
using UslugaAktualizacji.Wspolne;

namespace AgentLokalny
{
    /// <summary>
    /// Klasa implementuje zasady pracy Agenta lokalnego
    /// </summary>
    public class Agent
    {
        /// <summary>
        /// Nazwa systemu
        /// </summary>
        private string fNazwaSystemu;

        /// <summary>
        /// Nazwa komponentu
        /// </summary>
        private string fNazwaKomponentu;

        /// <summary>
        /// Ścieżka do katalogu roboczego Agenta
        /// </summary>
        private string fKatalogRoboczy;

        /// <summary>
        /// Ścieżka do katalogu instalacji klienta
        /// </summary>
        private string fKatalogInstalacji;
        
        /// <summary>
        /// Ścieżka do katalogu tymczasowego
        /// </summary>
        private string fKatalogTymczasowy;

        /// <summary>
        /// Ścieżka do katalogu kopii zapasowej
        /// </summary>
        private string fKatalogZapasowy;

        /// <summary>
        /// Włość rejestru
        /// </summary>
        private RegistryHive fUlRejestru;

        /// <summary>
        /// Klucz rejestru
        /// </summary>
        private RegistryKey fKluczRejestru;

        /// <summary>
        /// Ścieżka do klucza rejestru
        /// </summary>
        private string fSciezkaRejestru;

        #region Wlasciwości
        /// <summary>
        /// Właściwosć przechowyująca nazwę systemu
        /// </summary>
        public string NazwaSystemu
        {
            get
            {
                return fNazwaSystemu;
            }
            set
            {
                fNazwaSystemu = value;
            }
        }

        /// <summary>
        /// Właściwości przechowująca nazwę komponentu
        /// </summary>
        public string NazwaKomponentu
        {
            get
            {
                return fNazwaKomponentu;
            }
            set
            {
                fNazwaKomponentu = value;
            }
        }
        
        /// <summary>
        /// Właściwości przechowująca nazwę katalogu roboczego
        /// </summary>
        public string KatalogRoboczy
        {
            get
            {
                return fKatalogRoboczy;
            }
            set
            {
                // Base for the "tmp" scratch folder and the "KW" exchange folder that the
                // restriction-check, export and update methods derive from it.
                fKatalogRoboczy = value;
            }
        }

        /// <summary>
        /// Właściwość przechowująca nazwę katalogu instalacji
        /// </summary>
        public string KatalogInstalacji
        {
            get
            {
                return fKatalogInstalacji;
            }
            set
            {
                // Installation paths are resolved against this value: the "|instalacja|"
                // placeholder in image names is replaced by it, and backup targets are made by
                // replacing its text with the backup directory, so it must match the spelling used
                // in those paths.
                fKatalogInstalacji = value;
            }
        }
        #endregion
        
        /// <summary>
        /// Konstruktor klasy Agent
        /// </summary>
        public Agent()
        {
        }

        /// <summary>
        /// Metoda wyszukuje włość na podstawie nazwy obrazu
        /// </summary>
        /// <param name="obrazKlucza">Obraz klianta</param>

        private void UstawUlRejestru(ObrazKluczaRejestru obrazKlucza)
        {
            // Maps the image's name to a registry hive; the parse is case-sensitive, so "HKLM"
            // matches but "hklm" does not. On a failed parse or an unlisted member fUlRejestru
            // keeps whatever an earlier call set, and the next OpenBaseKey uses that hive.
            EUlRejestru znaczenie;

            if (Enum.TryParse(obrazKlucza.Nazwa, out znaczenie))
            {
                switch (znaczenie)
                {
                    case EUlRejestru.HKLM:
                        fUlRejestru = RegistryHive.LocalMachine;
                        break;
                    case EUlRejestru.HKCC:
                        fUlRejestru = RegistryHive.CurrentConfig;
                        break;
                    case EUlRejestru.HKCR:
                        fUlRejestru = RegistryHive.ClassesRoot;
                        break;
                    case EUlRejestru.HKU:
                        fUlRejestru = RegistryHive.Users;
                        break;
                    case EUlRejestru.HKCU:
                        fUlRejestru = RegistryHive.CurrentUser;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Przetwarza przykazanie ankiety
        /// </summary>
        /// <param name="ankieta">Przekazana ankieta od Agenta aktualizatora</param>
        /// <param name="odpowiedz">Zwrócona odpowiedź </param>
        /// <returns>Zwraca status operacji</returns>
        public EStatusOperacjiAgent PrzetworzAnkiete(PrzekazAnkiete ankieta, out PrzekazAnkieteZwrotny odpowiedz)
        {
            // Starts as Nieznany; both the try and the catch replace it, so the caller gets either
            // OK or Niepowodzenie.
            EStatusOperacjiAgent wynik = EStatusOperacjiAgent.Nieznany;
            PrzekazAnkieteZwrotny odp = null;
            
            try
            {
                // Pruning and filling in are applied to the object returned by Clone, and that
                // object is the one sent back in the answer.
                ObrazKomponentu akObrazKomponentu = ankieta.ObrazKomponentu.Clone() as ObrazKomponentu;
                List<ObrazFolderu> usunObrazFolderu = new List<ObrazFolderu>();
                List<ObrazKluczaRejestru> usunObrazKluczaRejestru = new List<ObrazKluczaRejestru>();
                

                // Sprawdzanie systemu plików
                foreach (ObrazFolderu folder in akObrazKomponentu.SystemPlikow)
                {
                    // SprawdzFolder both reports whether the top folder exists and prunes missing
                    // entries inside it, so kept folders come back already trimmed and with
                    // checksums filled in for their files.
                    if (!SprawdzFolder(folder))
                    {
                        // Missing folders are collected and removed after the loop, because
                        // changing SystemPlikow while foreach walks it would throw; Except also
                        // drops duplicate entries from the list.
                        usunObrazFolderu.Add(folder);
                    }
                }


                // Usuwanie elemntów
                akObrazKomponentu.SystemPlikow = akObrazKomponentu.SystemPlikow.Except(usunObrazFolderu).ToList();
                
                // Sprawdzanie rejestru
                foreach (ObrazKluczaRejestru klucz in akObrazKomponentu.Rejestr)
                {
                    // The top-level overload always returns true, so top-level keys are never
                    // removed here; only their missing subkeys and values are pruned inside them.
                    if (!SprawdzKluczRejestru(klucz))
                    {
                        usunObrazKluczaRejestru.Add(klucz);
                    }
                }
                
                // Usuwanie elemntów
                akObrazKomponentu.Rejestr = akObrazKomponentu.Rejestr.Except(usunObrazKluczaRejestru).ToList();
                
                // Runs after the image is pruned; an exception from a restriction module also
                // lands in the catch, so the whole answer fails rather than carrying a partial
                // result.
                Dictionary<string, string> odpowiedziOgraniczenia =
                    SprawdzOgraniczenia(ankieta.ModulySprawdzaniaOgraniczen, ankieta.PlanSprawdzaniaOgraniczen);

                odp = new PrzekazAnkieteZwrotny()
                {
                    CzySukces = true,
                    IdProcesu = ankieta.IdProcesu,
                    Komponent = ankieta.Komponent,
                    Korelacja = ankieta.Korelacja,
                    ObrazKomponentu = akObrazKomponentu,
                    WartosciOgraniczen = odpowiedziOgraniczenia
                };
                
                wynik = EStatusOperacjiAgent.OK;
            }
            catch (Exception wyjatek)
            {
                // The exception is logged with event code 1 and its stack trace, then a failed
                // answer with the request's process, component and correlation values is built so
                // the caller can match it to its request.
                ManagerDziennika.PobierzDziennik().Dodaj(ETypZdarzenia.Informacja, 1, wyjatek.Message, String.Format("Lokalizacja: {0}", wyjatek.StackTrace));

                odp = new PrzekazAnkieteZwrotny()
                {
                    CzySukces = false,
                    IdProcesu = ankieta.IdProcesu,
                    Komponent = ankieta.Komponent,
                    Korelacja = ankieta.Korelacja,
                    ObrazKomponentu = null
                };

                wynik = EStatusOperacjiAgent.Niepowodzenie;
            }
            // The out parameter is set on both paths, from whichever answer the try or the catch
            // built.
            odpowiedz = odp;
            return wynik;
        }

        /// <summary>
        /// Metoda rekursyjnie sprawdza katalogi oraz pliki w systemie plików
        /// </summary>
        /// <param name="obrazFolderu">Obraz sekcji plików i folderów</param>
        /// <param name="folderNadrzedny">Ścieżka folderu nadrzędnego</param>
        /// <returns>Zwraca prawda, jeżeli sekcja ma się w instalacji</returns>
        private bool SprawdzFolder(ObrazFolderu obrazFolderu, string folderNadrzedny = "")
        {
            // Returns true only when the folder exists on disk; then each child folder is checked
            // recursively against this folder's path, each file against its own Sciezka, and
            // missing children are removed from Zawartosc.
            bool zwrot = false;
            List<ObrazSkladnikaSystemuPlikow> usunSumPelny = new List<ObrazSkladnikaSystemuPlikow>();
            string sciezkaFolderu = String.Empty;
            
            // The name is lowercased before the "|instalacja|" placeholder is replaced, so the
            // placeholder matches in any letter case while the installation path keeps its own
            // case. Example: with fKatalogInstalacji "C:\App", Nazwa "|INSTALACJA|\Bin" becomes
            // "C:\App\bin".
            string nazwaFolderu = obrazFolderu.Nazwa.ToLower().Replace("|instalacja|", fKatalogInstalacji);

            // An empty parent marks the top level, where the name is resolved against the
            // installation directory; Path.Combine returns the second path unchanged when it is
            // rooted, so "C:\App\bin" from the example stays "C:\App\bin".
            if (folderNadrzedny == "")
            {
                sciezkaFolderu = Path.Combine(fKatalogInstalacji, nazwaFolderu);
                folderNadrzedny = sciezkaFolderu;
            }
            else
            {
                sciezkaFolderu = Path.Combine(folderNadrzedny, nazwaFolderu);
            }

            if (Directory.Exists(sciezkaFolderu))
            {
                zwrot = true;
                // The existing folder becomes the parent for nested folders, so a child "lib" of
                // "C:\App\bin" is looked up as "C:\App\bin\lib".
                folderNadrzedny = sciezkaFolderu;

                foreach (ObrazSkladnikaSystemuPlikow skl in obrazFolderu.Zawartosc)
                {
                    // Compares the exact runtime type name, so only ObrazFolderu instances recurse
                    // and every other element is handled as a file.
                    if (skl.GetType().Name == nameof(ObrazFolderu))
                    {
                        if (!SprawdzFolder(skl as ObrazFolderu, folderNadrzedny))
                        {
                            usunSumPelny.Add(skl);
                        }
                    }
                    else
                    {
                        ObrazPliku p = skl as ObrazPliku;
                        // Files are resolved from their own Sciezka, not from the folder path
                        // built here, so a file is kept or pruned by where its Sciezka points.
                        if (!SprawdzPlik(p))
                        {
                            usunSumPelny.Add(skl);
                        }
                    }
                }
            }

            // Also runs when the folder is missing; then nothing was collected, Zawartosc is only
            // rebuilt by Except, and the caller removes the folder itself.
            obrazFolderu.Zawartosc = obrazFolderu.Zawartosc.Except(usunSumPelny).ToList();
            return zwrot;
        }

        /// <summary>
        /// Metoda sprawdza istnienie pliku w instalacji i wylicza jego sumę kontrolną
        /// </summary>
        /// <param name="obrazPliku">Obraz sekcji plików i folderów</param>
        /// <returns>Zwraca prawda, jeżeli sekcja ma się w instalacji</returns>
        private bool SprawdzPlik(ObrazPliku obrazPliku)
        {

            // The directory is lowercased with the placeholder replaced as in SprawdzFolder, then
            // joined with the lowercased file name; for Sciezka "|instalacja|\Bin", Nazwa
            // "App.exe" and installation "C:\App" the checked path is "C:\App\bin\app.exe".
            string nazwaTmp = obrazPliku.Sciezka.ToLower().Replace("|instalacja|", fKatalogInstalacji);
            
            string nazwaKatalogu = Path.Combine(nazwaTmp, obrazPliku.Nazwa.ToLower());

            bool zwrot = File.Exists(nazwaKatalogu);

            if (zwrot)
            {
                // The checksum is computed only for a file that exists and is written straight
                // into the image, which is how the answer carries current checksums back to the
                // caller.
                SumaKontrolna sk = SumaKontrolna.Domyslna();
                obrazPliku.SumaKontrolna = sk.PoliczZPliku(nazwaKatalogu);
            }

            return zwrot;
        }

        /// <summary>
        /// Metoda rekurencyjnie sprawdza klucze rejestru w zakresie ustawionej włości
        /// </summary>
        /// <param name="obrazKlucza">Obraz kltucza rejestru</param>
        /// <returns>Zwraca prawda, jeżeli sekcja ma się w instalacji</returns>
        private bool SprawdzKluczRejestru(ObrazKluczaRejestru obrazKlucza)
        {
            bool zwrot = false;
            List<ObrazSkladnikaRejestru> usunSkladnik = new List<ObrazSkladnikaRejestru>();

            // Ustawienie włości rejestru
            UstawUlRejestru(obrazKlucza);

            // A top-level key stands for the hive itself, so it counts as present without any
            // lookup.
            zwrot = true;

            // Null or empty contents return before the base key is opened, so such entries cause
            // no registry access.
            if (obrazKlucza.Zawartosc == null)
            {
                return zwrot;
            }

            if (obrazKlucza.Zawartosc.Count == 0)
            {
                return zwrot;
            }

            // The base key of the chosen hive, in the default view, is kept in fKluczRejestru and
            // passed down as the parent for the first level of subkeys.
            fKluczRejestru = RegistryKey.OpenBaseKey(fUlRejestru, RegistryView.Default);

            foreach (ObrazSkladnikaRejestru skl in obrazKlucza.Zawartosc)
            {
                // Same exact type-name test as for folders: only ObrazKluczaRejestru recurses, all
                // other elements are treated as values of this key.
                if (skl.GetType().Name == nameof(ObrazKluczaRejestru))
                {
                    if (!SprawdzKluczRejestru(skl as ObrazKluczaRejestru, fKluczRejestru))
                    {
                        usunSkladnik.Add(skl);
                    }
                }
                else
                {
                    ObrazWartosciRejestru wartosc = skl as ObrazWartosciRejestru;
                    if (!SprawdzWartoscRejestru(wartosc, fKluczRejestru))
                    {
                        usunSkladnik.Add(skl);
                    }
                }
            }

            // Missing subkeys and values are removed after the loop, because the collection cannot
            // change while foreach walks it.
            obrazKlucza.Zawartosc = obrazKlucza.Zawartosc.Except(usunSkladnik).ToList();



            return zwrot;
        }

        /// <summary>
        /// Metoda rekurencyjnie sprawdza klucze rejestru 
        /// </summary>
        /// <param name="obrazKlucza">Obraz kltucza rejestru</param>
        /// <param name="kluczNadrzedny">Klucz nadrzedny w rejestrze</param>
        /// <returns>Zwraca prawda, jeżeli sekcja ma się w instalacji</returns>

        private bool SprawdzKluczRejestru(ObrazKluczaRejestru obrazKlucza, RegistryKey kluczNadrzedny)
        {
            bool zwrot = false;
            List<ObrazSkladnikaRejestru> usunSkladnik = new List<ObrazSkladnikaRejestru>();

            // The name is opened read-only relative to the parent; a missing subkey yields null,
            // the method returns false and the caller removes this key from its own contents.
            RegistryKey kluczRejestru = kluczNadrzedny.OpenSubKey(obrazKlucza.Nazwa);

            if (kluczRejestru != null)
            {
                // Once the key exists it counts as present even if some or all of its values and
                // subkeys turn out to be missing; those are pruned one by one below.
                zwrot = true;

                if (obrazKlucza.Zawartosc == null)
                {
                    return zwrot;
                }

                if (obrazKlucza.Zawartosc.Count == 0)   
                {
                    return zwrot;
                }

                foreach (ObrazSkladnikaRejestru skl in obrazKlucza.Zawartosc)
                {

                    if (skl.GetType().Name == nameof(ObrazKluczaRejestru))
                    {
                        // Passing the key just opened as the parent resolves nested names one
                        // level at a time, e.g. "A" under the base key, then "B" under "A".
                        if (!SprawdzKluczRejestru(skl as ObrazKluczaRejestru, kluczRejestru))
                        {
                            usunSkladnik.Add(skl);
                        }
                    }
                    else
                    {
                        ObrazWartosciRejestru wartosc = skl as ObrazWartosciRejestru;
                        if (!SprawdzWartoscRejestru(wartosc, kluczRejestru))
                        {
                            usunSkladnik.Add(skl);
                        }
                    }
                }
            }
            else
            {
                // Jeżeli klucz nie występuję to ustaw globalnie dla tego klucza również
                usunSkladnik.Add(obrazKlucza);
            }

            obrazKlucza.Zawartosc = obrazKlucza.Zawartosc.Except(usunSkladnik).ToList();
            return zwrot;
        }

        /// <summary>
        /// Metoda sprawdza wartości rejestru przypisany do klucza
        /// </summary>
        /// <param name="obrazWartosci">Zdjęcie obrazu klity wartości rejestru</param>
        /// <param name="kluczRejestru">Klucz rejestru</param>
        /// <returns>Zwraca prawda, jeżeli sekcja wartości rejestru istnieje</returns>
        private bool SprawdzWartoscRejestru(ObrazWartosciRejestru obrazWartosci, RegistryKey kluczRejestru)
        {
            // Returns true and fills in the image only when the value exists; GetValue returns
            // null for a missing name, and the image is then left as it was and pruned by the
            // caller.
            bool zwrot = false;

            var wartosc = kluczRejestru.GetValue(obrazWartosci.Nazwa);

            if (wartosc != null)
            {
                zwrot = true;
                // The kind is read separately because GetValue returns only the data, not its
                // registry type.
                RegistryValueKind wartTyp = kluczRejestru.GetValueKind(obrazWartosci.Nazwa);

                
                //Find matches to all types 
                ETypWartosciRejestru typed;
                // The RegistryValueKind name (for example "String" or "DWord") is parsed
                // case-insensitively into ETypWartosciRejestru. Any kind without a matching name
                // is recorded as None.
                if (Enum.TryParse(wartTyp.ToString(), true, out typed))
                {
                    obrazWartosci.Typ = typed;
                }
                else
                {
                    obrazWartosci.Typ = ETypWartosciRejestru.None;
                }
                
                // The data is stored as text through ToString, e.g. a DWord holding 5 becomes "5".
                obrazWartosci.Wartosc = wartosc.ToString();

            }

            return zwrot;
        }

        /// <summary>
        /// Metoda pobiera moduły ograniczeń do katalogu tymczsowego oraz rozpakowuje je
        /// </summary>
        /// <param name="modulyOgraniczen">Lista pobieranych modułów ograniczeń</param>

        private void PobierzModulyOgraniczen(Dictionary<IdPlikuRepo, string> modulyOgraniczen)
        {

            // Downloads restriction modules into "tmp" under the working directory through a
            // separate realizator run; each module's relative directory is created there before
            // its file action runs.
            fKatalogTymczasowy = Path.Combine(fKatalogRoboczy, "tmp");

            if (!Directory.Exists(fKatalogTymczasowy))
            {
                Directory.CreateDirectory(fKatalogTymczasowy);
            }

            // The exchange-directory configuration uses the fixed id -3 and the "KW" folder under
            // the working directory, the same values SprawdzOgraniczenia uses.
            KonfiguracjaKataloguWymiany konfKatalogTmp = new KonfiguracjaKataloguWymiany()
            {
                KwId = -3,
                Sciezka = Path.Combine(fKatalogRoboczy, "KW")
            };

            // A new process record with a new id is built per call; its SciagnietePliki map tells
            // the realizator which repository file and version belongs to each name.
            ProcesAgentaInstalacji procesAgent = new ProcesAgentaInstalacji()
            {
                IdProcesu = Guid.NewGuid(),
                SciagnietePliki = new Dictionary<string, Dictionary<WersjaWewnetrzna, Guid>>(),
                System = fNazwaSystemu,
            };

            List<AkcjaInstalacjiKomponentu> akcjeOgraniczen = new List<AkcjaInstalacjiKomponentu>();

            foreach (KeyValuePair<IdPlikuRepo, string> mod in modulyOgraniczen)
            {
                IdPlikuRepo idModulu = mod.Key;
                String plikRepo = mod.Value;

                // The last element returned by ParserSciezek.Parsuj is taken as the file name and
                // cut off the end of Nazwa by length; if Parsuj ends with "mod.dll" for
                // "a\b\mod.dll", the directory part "a\b\" is placed under the temporary
                // directory.
                String nazwaModulu = ParserSciezek.Parsuj(idModulu.Nazwa).Last();
                String sciezkaModulu = idModulu.Nazwa.Substring(0, idModulu.Nazwa.Length - nazwaModulu.Length);
                sciezkaModulu = Path.Combine(fKatalogTymczasowy, sciezkaModulu);

                if (!Directory.Exists(sciezkaModulu))
                {
                    Directory.CreateDirectory(sciezkaModulu);
                }

                // Keyed by the repository file string, which is also parsed as the Guid; Add
                // throws for a repeated key and Guid.Parse throws if the string is not a Guid.
                procesAgent.SciagnietePliki.Add(plikRepo, new Dictionary<WersjaWewnetrzna, Guid>());
                procesAgent.SciagnietePliki[plikRepo].Add(WersjaWewnetrzna.ZeStringa(idModulu.Wersja), Guid.Parse(plikRepo));

                // Each module becomes a non-critical temporary-file action that still runs when
                // the file already exists, all with order 1, and the whole list is executed in one
                // WykonajListe call.
                DodajPlikTymczasowy dpt = new DodajPlikTymczasowy()
                {
                    CzyKrytyczna = EOdpowiedzOgolna.Nie,
                    GdyJuzIstnieje = EKonflikt.Wykonaj,
                    Kolejnosc = 1,
                    Nazwa = nazwaModulu,
                    Opis = "",
                    PlikRepo = plikRepo,
                    Sciezka = sciezkaModulu,
                    Wersja = idModulu.Wersja
                };
                akcjeOgraniczen.Add(dpt);

            }

            RealizatorPlanowDzialania real = new RealizatorPlanowDzialania(procesAgent, konfKatalogTmp, fKatalogInstalacji, fKatalogTymczasowy);
            real.WykonajListe(akcjeOgraniczen);
        }

        /// <summary>
        /// Metoda umieszcza moduły ograniczeń w katalogu tymczasowym i wywołuje je zgodnie z akcjami <paramref name="akcjeOgraniczen"/>
        /// </summary>
        /// <param name="modulyOgraniczen">Lista plików modułu ograniczeń</param>
        /// <param name="akcjeOgraniczen">Lista akcji do wykonania</param>
        /// <returns>Zwraca wartości zwrócone przez wywołane moduły</returns>
        private Dictionary<string, string> SprawdzOgraniczenia(Dictionary<IdPlikuRepo, string> modulyOgraniczen, List<AkcjaInstalacjiKomponentu> akcjeOgraniczen)
        {
            // Places the modules named by the plan's temporary-file actions, then runs its
            // module-call actions and collects the value each call leaves in the realizator's
            // variables under its WartoscZwrotna name. All files are placed before any module
            // runs.
            fKatalogTymczasowy = Path.Combine(fKatalogRoboczy, "tmp");

            KonfiguracjaKataloguWymiany konfKatalogTmp = new KonfiguracjaKataloguWymiany()
            {
                KwId = -3,
                Sciezka = Path.Combine(fKatalogRoboczy, "KW")
            };

            ProcesAgentaInstalacji procesAgent = new ProcesAgentaInstalacji()
            {
                IdProcesu = Guid.NewGuid(),
                SciagnietePliki = new Dictionary<string, Dictionary<WersjaWewnetrzna, Guid>>(),
                System = fNazwaSystemu,
            };

            // The realizator is built before the tmp check so that a missing folder can be created
            // through it with a DodajFolder action.
            RealizatorPlanowDzialania real = new RealizatorPlanowDzialania(procesAgent, konfKatalogTmp, fKatalogInstalacji, fKatalogTymczasowy);

            List<AkcjaInstalacjiKomponentu> akcjeOgraniczenKopia = new List<AkcjaInstalacjiKomponentu>();

            if (!Directory.Exists(fKatalogTymczasowy))
            {
                DodajFolder dft = new DodajFolder()
                {
                    CzyKrytyczna = EOdpowiedzOgolna.Nie,
                    GdyJuzIstnieje = EKonflikt.Wykonaj,
                    Kolejnosc = 1,
                    Nazwa = "tmp",
                    Sciezka = fKatalogRoboczy
                };
                real.DodajFolder(dft);
            }

            // Only actions whose type is exactly DodajPlikTymczasowy are taken; other action types
            // are handled in the loop below or ignored.
            foreach (DodajPlikTymczasowy akcjaPliku in akcjeOgraniczen.FindAll(a => a.GetType() == typeof(DodajPlikTymczasowy)))
            {
                // Single requires exactly one module key with the same Nazwa as the action; no
                // match or several matches throw, and the whole answer then fails.
                IdPlikuRepo modul = modulyOgraniczen.Keys.Single(k => k.Nazwa == akcjaPliku.Nazwa);
                String plikRepo = modulyOgraniczen[modul];

                // katalogTymczasowy\katalog\katalog\plik
                List<String> sciezkaPliku = ParserSciezek.Parsuj(akcjaPliku.Nazwa);

                // plik
                String nazwaDocelowa = sciezkaPliku.Last();

                // katalog/katalog/...
                String sciezkaPlikuBezPliku = ParserSciezek.Skladaj(sciezkaPliku.FindAll(s => s != nazwaDocelowa));

                // FindAll keeps every segment that differs from the file name and Skladaj joins
                // them back, so for segments "a", "b" and "mod.dll" the folder part is built from
                // "a" and "b". That folder is created under the realizator's module folder only
                // when missing.
                if (!Directory.Exists(Path.Combine(real.fSciezkaFolderuTymczasowegoModulow, sciezkaPlikuBezPliku)))
                {
                    DodajFolderTymczasowy dft = new DodajFolderTymczasowy()
                    {
                        CzyKrytyczna = EOdpowiedzOgolna.Nie,
                        GdyJuzIstnieje = EKonflikt.Wykonaj,
                        Kolejnosc = 2,
                        Nazwa = sciezkaPlikuBezPliku,
                        Sciezka = akcjaPliku.Sciezka
                    };
                    real.DodajFolderTymczasowy(dft);
                }

                // Here SciagnietePliki is keyed by the module's Nazwa with its parsed version, so
                // the queued file action can be matched by name; a module name listed twice makes
                // Add throw.
                procesAgent.SciagnietePliki.Add(modul.Nazwa, new Dictionary<WersjaWewnetrzna, Guid>());
                procesAgent.SciagnietePliki[modul.Nazwa].Add(WersjaWewnetrzna.ZeStringa(modul.Wersja), Guid.Parse(plikRepo));

                // A copy of each file action is queued with order 3 and the version taken from the
                // module key, leaving the plan's own actions unchanged.
                akcjeOgraniczenKopia.Add(
                    new DodajPlikTymczasowy
                    {
                        CzyKrytyczna = akcjaPliku.CzyKrytyczna,
                        GdyJuzIstnieje = akcjaPliku.GdyJuzIstnieje,
                        Kolejnosc = 3,
                        Nazwa = akcjaPliku.Nazwa,
                        PlikRepo = akcjaPliku.PlikRepo,
                        Sciezka = akcjaPliku.Sciezka,
                        Wersja = modul.Wersja
                    }
                );
            }

            // All module files are placed in this one run, before any module call below.
            real.WykonajListe(akcjeOgraniczenKopia);

            Dictionary<string, string> odpowiedzi = new Dictionary<string, string>();

            foreach (WywolajModul akcjaModulu in akcjeOgraniczen.FindAll(a => a.GetType() == typeof(WywolajModul)))
            {
                // Calls run in plan order; each result is read back from real.Zmienne under the
                // action's WartoscZwrotna name, and two calls with the same WartoscZwrotna make
                // the Add below throw.
                real.WywolajModul(akcjaModulu);
                String wynik = real.Zmienne[akcjaModulu.WartoscZwrotna].ToString();

                odpowiedzi.Add(akcjaModulu.WartoscZwrotna, wynik);
            }

            return odpowiedzi;
        }

        /// <summary>
        /// Metoda wykonujące proces tworzenia kopii zapasowej aktualnej wersji komponentu klienta
        /// </summary>
        /// <param name="obrazKomponentu">Obraz komponentu instalacji klienta</param>
        /// <param name="katalogZapasowy">Lokalizacja katalogu zapasowego</param>
        /// <param name="wersja">Numer wersji komponentu</param>
        public void UtworzKopieZapasowaWersji(ObrazKomponentu obrazKomponentu, string katalogZapasowy, string wersja)
        {

            // The backup directory is kept in a field because the recursive copy helpers read it
            // to build every target path; folders and files are copied first, then registry keys
            // are exported.
            fKatalogZapasowy = katalogZapasowy;

            // Utworzenie kopii folderów
            foreach (ObrazFolderu folder in obrazKomponentu.SystemPlikow)
            {
                KopiaFolderu(folder);
            }

            // Utworzenie kopii rejestru
            foreach (ObrazKluczaRejestru klucz in obrazKomponentu.Rejestr)
            {
                KopiaRejestru(klucz);
            }
        }

        /// <summary>
        /// Metoda rekurencyjnie służąca do utworzenia kopii zapasowej folderu i plików instalacji klienta
        /// </summary>
        /// <param name="obrazFolderu">Obraz źródłowej folderu</param>
        /// <param name="folderNadrzedny">Ścieżka folderu nadrzędnego</param>
        private void KopiaFolderu(ObrazFolderu obrazFolderu, string folderNadrzedny = "")
        {
            // Obsługa ścieżki
            string zrodlo = String.Empty;

            // Top-level folder names go through ParserSciezek.PodstawPodInstalacje with the
            // installation directory; nested folders are joined onto the parent's source path.
            if (folderNadrzedny == "")
            {
                zrodlo = ParserSciezek.PodstawPodInstalacje( obrazFolderu.Nazwa, fKatalogInstalacji);
                
            }
            else
            {
                zrodlo = Path.Combine(folderNadrzedny, obrazFolderu.Nazwa);

            }

            // The target is the source path with the installation directory text replaced by the
            // backup directory, e.g. "C:\App\bin" with backup "D:\Kopia" gives "D:\Kopia\bin";
            // string.Replace is case-sensitive, so the source must contain the installation path
            // spelled exactly as set.
            string cel = zrodlo.Replace(fKatalogInstalacji, fKatalogZapasowy);

            // A folder missing from the installation is skipped together with all its contents,
            // and no backup folder is made for it.
            if (Directory.Exists(zrodlo))
            {
               
                // CreateDirectory also creates missing parent folders and does nothing when the
                // folder exists, so a repeated backup does not fail here.
                Directory.CreateDirectory(cel);

                foreach (ObrazSkladnikaSystemuPlikow skl in obrazFolderu.Zawartosc)
                {
                    if (skl.GetType().Name == nameof(ObrazFolderu))
                    {
                        // Nested folders receive this folder's source path, not the backup path,
                        // so the replacement above is done once per folder from a source path.
                        KopiaFolderu(skl as ObrazFolderu, zrodlo);
                    }
                    else
                    {
                        ObrazPliku plik = skl as ObrazPliku;
                        // Files are resolved from their own Sciezka, as in SprawdzPlik, not from
                        // the folder path.
                        KopiaPliku(plik);
                    }
                }
            }
        }

        /// <summary>
        /// Metoda służąca do utworzenia kopii zapasowej plików intstalacji klienta
        /// </summary>
        /// <param name="obrazPliku">Obraz źródłowy pliku</param>
        private void KopiaPliku(ObrazPliku obrazPliku)
        {
            // The source is the file's Sciezka resolved by ParserSciezek.PodstawPodInstalacje and
            // joined with its name; a file missing from disk is skipped without error.
            string plikZrodlo = Path.Combine(ParserSciezek.PodstawPodInstalacje( obrazPliku.Sciezka, fKatalogInstalacji), obrazPliku.Nazwa);

            if (File.Exists(plikZrodlo))
            {
                // The target follows the same rule as folders: with installation "C:\App" and
                // backup "D:\Kopia", "C:\App\bin\app.exe" is copied to "D:\Kopia\bin\app.exe".
                string plikCel = plikZrodlo.Replace(fKatalogInstalacji, fKatalogZapasowy);

                // A repeated backup of the same version replaces the earlier copy. The target
                // folder must exist; KopiaFolderu creates it first only when the file path matches
                // the folder walk.
                File.Copy(plikZrodlo, plikCel, true);
            }
        }

        /// <summary>
        /// Metoda rekurencyjnie służąca do utworzenia kopii zapasowej koluczy rejestru instalacji klienta
        /// </summary>
        /// <param name="obrazKlucza">Obraz źródłowy klucza rejestru</param>
        private void KopiaRejestru(ObrazKluczaRejestru obrazKlucza)
        {
            // Ustawienie włości rejestru
            UstawUlRejestru(obrazKlucza);

            // The hive is chosen from the top-level key's name and its base key opened;
            // fSciezkaRejestru starts as the hive root name, such as "HKEY_LOCAL_MACHINE", and
            // each deeper level overwrites it.
            fKluczRejestru = RegistryKey.OpenBaseKey(fUlRejestru, RegistryView.Default);
            fSciezkaRejestru = fKluczRejestru.Name;

            foreach (ObrazKluczaRejestru skl in obrazKlucza.Zawartosc.OfType<ObrazKluczaRejestru>())
            {
                // Only keys are walked; values go out with their key's export.
                KopiaRejestru(skl, fKluczRejestru);
            }
        }

        /// <summary>
        /// Metoda rekurencyjnie służąca do sprawdzenia i utworzenia kopii zapasowej koluczy rejestru instalacji klienta
        /// </summary>
        /// <param name="obrazKlucza">Obraz źródłowy klucza rejestru</param>
        /// <param name="kluczNadrzedny">Klucz nadrzędny w rejestrze systemu</param>
        private void KopiaRejestru(ObrazKluczaRejestru obrazKlucza, RegistryKey kluczNadrzedny)
        {
            // The key is opened read-only relative to its parent, and its full name becomes the
            // path given to reg export.
            RegistryKey klucz = kluczNadrzedny.OpenSubKey(obrazKlucza.Nazwa);
            fSciezkaRejestru = klucz.Name;

            // Eksport klucza do pliku .reg
            if (kluczNadrzedny.Name.IndexOf("Mitaria") != -1)
            {
                
                // Export happens at the first key whose parent's full name contains the fixed
                // marker string, case-sensitively; that key is exported whole and the walk stops
                // there, while keys above it only recurse into their subkeys.
                KonfiguracjaKataloguWymiany konfKatalogTmp = new KonfiguracjaKataloguWymiany()
                {
                    KwId = -3,
                };

                ProcesAgentaInstalacji procesAgent = new ProcesAgentaInstalacji()
                {
                    IdProcesu = Guid.NewGuid(),
                    SciagnietePliki = new Dictionary<string, Dictionary<WersjaWewnetrzna, Guid>>(),
                    System = fNazwaSystemu,
                };


                // The realizator runs the export as a batch shell action; its process record lists
                // no repository files, since nothing is downloaded here.
                RealizatorPlanowDzialania real = new RealizatorPlanowDzialania(procesAgent, konfKatalogTmp, fKatalogInstalacji, fKatalogTymczasowy);
                // The export file is named after the component and written into the backup
                // directory; /y replaces the file of an earlier backup of the same version.
                string plik = String.Format("reg Export \"{0}\" \"{1}\\{2}.reg\" /y", fSciezkaRejestru, fKatalogZapasowy, fNazwaKomponentu);
                WywolajShell wywShell = new WywolajShell()
                {
                    Skrypt = plik,
                    Typ = ETypWywolaniaShell.Batch
                };

                real.WywolajShell(wywShell);

                if (Environment.Is64BitOperatingSystem)
                {
                    // On a 64-bit OS the same key is exported again, to a file of its own, with
                    // "Software" rewritten to "Software\Wow6432Node", the 32-bit registry view. The
                    // match is case-sensitive, so it only applies when the path contains
                    // "Software" exactly.
                    plik = String.Format("reg Export \"{0}\" \"{1}\\{2}_Wow6432Node.reg\" /y", fSciezkaRejestru.Replace("Software", @"Software\Wow6432Node"), fKatalogZapasowy, fNazwaKomponentu);

                    wywShell.Skrypt = plik;

                    real.WywolajShell(wywShell);
                }
            }
            else
            {
                // A key whose parent lacks the marker is not exported itself; only its subkeys are
                // walked, each with the key opened here as the new parent.
                foreach (ObrazKluczaRejestru skl in obrazKlucza.Zawartosc.OfType<ObrazKluczaRejestru>())
                {
                    KopiaRejestru(skl, klucz);
                }
            }

           
        }

      
        /// <summary>
        /// Metoda służąca do uruchomienia procesu aktualizacji instalacji komponentu klienta
        /// </summary>
        /// <param name="planAktualizacjiKomponentu">Plan aktualizacji komponentu</param>
        /// <param name="plikiKomponentu">Pliki komponentu</param>
        public void AktualizujKomponent(PlanInstalacjiKomponentu planAktualizacjiKomponentu, Dictionary<IdPlikuRepo,String> plikiKomponentu)
        {

            // All three phases run in fixed order, initial, main and final, through one realizator
            // and one process record shared by every action.
            fKatalogTymczasowy = Path.Combine(fKatalogRoboczy, "tmp");

            KonfiguracjaKataloguWymiany konfKatalogTmp = new KonfiguracjaKataloguWymiany()
            {
                KwId = -3,
            };

            ProcesAgentaInstalacji procesAgent = new ProcesAgentaInstalacji()
            {
                IdProcesu = Guid.NewGuid(),
                System = fNazwaSystemu,
                SciagnietePliki = new Dictionary<string, Dictionary<WersjaWewnetrzna, Guid>>()
            };

            // A null file map is allowed and leaves SciagnietePliki empty; each entry is keyed by
            // the file's Nazwa with its parsed version, the value is parsed as the repository
            // Guid, and a name listed twice makes Add throw.
            if (plikiKomponentu != null)
            {
                foreach (KeyValuePair<IdPlikuRepo, string> p in plikiKomponentu)
                {
                    IdPlikuRepo plik = p.Key;

                    procesAgent.SciagnietePliki.Add(plik.Nazwa, new Dictionary<WersjaWewnetrzna, Guid>());
                    procesAgent.SciagnietePliki[plik.Nazwa].Add(WersjaWewnetrzna.ZeStringa(plik.Wersja), Guid.Parse(p.Value));
                }
            }

            RealizatorPlanowDzialania realizator = new RealizatorPlanowDzialania(procesAgent, konfKatalogTmp, fKatalogInstalacji, fKatalogTymczasowy);

            // The first failing action stops everything: the thrown BladInstalacji leaves ForEach,
            // so the rest of this phase and all later phases are skipped.
            if (planAktualizacjiKomponentu.AkcjePoczatkowe.Count > 0)
            {
                planAktualizacjiKomponentu.AkcjePoczatkowe.ForEach(akcja =>
                {
                    try
                    {
                        realizator.Wykonaj(akcja);
                    }
                    catch (Exception wyjatek)
                    {
                        // FindIndex finds the failing action by Equals and steps back one to name
                        // the action before it; a failure at index 0 gives -1 and a null previous
                        // action, one at index 3 names the action at index 2.
                        int indwyagtajemnica = planAktualizacjiKomponentu.AkcjePoczatkowe.FindIndex(a => a.Equals(akcja)) - 1;
                        AkcjaDodatkowa akcjaOst = indwyagtajemnica >= 0 ? planAktualizacjiKomponentu.AkcjePoczatkowe[indwyagtajemnica] : null;

                        BladInstalacji blad = new BladInstalacji("Wystąpił błąd podczas instalacji komponentu", wyjatek);
                        // The error is built with the original exception and records the phase
                        // name, the previous and failing actions, the component and the system.
                        blad.UstawDane("AkcjePoczatkowe", akcjaOst, akcja, fNazwaKomponentu, fNazwaSystemu);
                             
                        throw blad;
                    }
                });
            }
            if (planAktualizacjiKomponentu.AkcjeWlasciwe.Count > 0)
            {
                // Main actions run only after every initial action succeeded; failures are
                // reported the same way under the name "AkcjeWlasciwe".
                planAktualizacjiKomponentu.AkcjeWlasciwe.ForEach(akcja =>
                {
                    try
                    {
                        realizator.Wykonaj(akcja);
                    }
                    catch (Exception wyjatek)
                    {
                        int indwyagtajemnica = planAktualizacjiKomponentu.AkcjeWlasciwe.FindIndex(a => a.Equals(akcja)) - 1;
                        AkcjaInstalacjiKomponentu akcjaOst = indwyagtajemnica >= 0 ? planAktualizacjiKomponentu.AkcjeWlasciwe[indwyagtajemnica] : null;

                        BladInstalacji blad = new BladInstalacji("Wystąpił błąd podczas instalacji komponentu", wyjatek);
                        blad.UstawDane("AkcjeWlasciwe", akcjaOst, akcja, fNazwaKomponentu, fNazwaSystemu);

                        throw blad;
                    }
                });
            }

            if (planAktualizacjiKomponentu.AkcjeKoncowe.Count > 0)
            {
                // Final actions run last, after all main actions succeeded, with failures reported
                // under "AkcjeKoncowe".
                planAktualizacjiKomponentu.AkcjeKoncowe.ForEach(akcja =>
                {
                    try
                    {
                        realizator.Wykonaj(akcja);
                    }
                    catch (Exception wyjatek)
                    {
                        int indwyagtajemnica = planAktualizacjiKomponentu.AkcjeKoncowe.FindIndex(a => a.Equals(akcja)) - 1;
                        AkcjaDodatkowa akcjaOst = indwyagtajemnica >= 0 ? planAktualizacjiKomponentu.AkcjeKoncowe[indwyagtajemnica] : null;

                        BladInstalacji blad = new BladInstalacji("Wystąpił błąd podczas instalacji komponentu", wyjatek);
                        blad.UstawDane("AkcjeKoncowe", akcjaOst, akcja, fNazwaKomponentu, fNazwaSystemu);

                        throw blad;
                    }
                });
            }

        }
    }
}
