/*
 * Runs installation plans by executing one action object at a time. Each action is passed to the
 * public method whose name equals the action's runtime type name. Those methods change files and
 * folders under the installation root or the temporary modules folder, registry keys and values,
 * Windows services and processes, and the configured database, and they call static methods in
 * loaded modules. Paths are resolved through ParserSciezek. Most handlers follow the action's
 * EKonflikt setting: Blad throws, Pomin returns, Wykonaj deletes the target first. The Zmienne
 * dictionary is the only state shared between actions: WywolajModul writes results into it and
 * ParametrNaWartosc reads them, so a variable must be stored by an earlier action in the list.
 */
using AktualizatorWspolne.Dziennik;
using AktualizatorWspolne.Konfiguracja;
using AktualizatorWspolne.Kontekst;
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Data.Common;
using System.Data.OracleClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.IO;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Diagnostics;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;
using UslugaAktualizacji.ProcesInstalacji.KomunikatyProcesuInstalacji;
using Microsoft.Win32;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using UslugaAktualizacji;
using System.Collections.Specialized;

namespace AgentAktualizatora
{
    /// <summary>
    /// Implements IInterpreterAkcji for the installation process given to the constructor, whose
    /// SciagnietePliki table maps a repository file and version to a name inside the temporary
    /// Pliki folder.
    /// </summary>
    public class RealizatorPlanowDzialania : IInterpreterAkcji
    {
        /// <summary>
        /// Subfolder of the temporary folder that holds downloaded files; DodajPlikKomponentu,
        /// DodajPlikTymczasowy and ZmienPlikKomponentu look up their source files here.
        /// </summary>
        private const string fPodfolderPlikow = "Pliki";
        /// <summary>
        /// Subfolder of the temporary folder that "|temp|" paths resolve against, through
        /// PodstawPodTymczasowy and Podstaw.
        /// </summary>
        private const string fPodfolderModulow = "Moduly";
        public readonly string fSciezkaFolderuTymczasowegoPlikow;
        public readonly string fSciezkaFolderuTymczasowegoModulow;
        /// <summary>
        /// Installation root used by nearly every path resolution; the service state files are also
        /// stored under it, in "Dane aktualizatora".
        /// </summary>
        public string fSciezkaFolderuInstalacji;
        /// <summary>
        /// Raw temporary path; after construction only the two derived subfolder paths are used.
        /// </summary>
        private string fSciezkaFolderuTymczasowego;

        private ProcesAgentaInstalacji fProcesInstalacji;
        private KonfiguracjaKataloguWymiany fKonfiguracjaKw;
        /// <summary>
        /// Values stored by WywolajModul under WartoscZwrotna and read by ParametrNaWartosc for
        /// "{name}" references; they persist for the lifetime of this instance.
        /// </summary>
        private Dictionary<string, object> fZmienne = new Dictionary<string, object>();

        public RealizatorPlanowDzialania(ProcesAgentaInstalacji procesInstalacji, KonfiguracjaKataloguWymiany konfiguracjaKw, string sciezkaFolderuInstalacji, string sciezkaFolderuTymczasowego)
        {
            fProcesInstalacji = procesInstalacji;
            fKonfiguracjaKw = konfiguracjaKw;
            fSciezkaFolderuInstalacji = sciezkaFolderuInstalacji;
            fSciezkaFolderuTymczasowego = sciezkaFolderuTymczasowego;

            // Plain concatenation: a temporary folder "C:\T" gives "C:\T\Pliki" here and
            // "C:\T\Moduly" on the next line.
            fSciezkaFolderuTymczasowegoPlikow = sciezkaFolderuTymczasowego + @"\" + fPodfolderPlikow;
            fSciezkaFolderuTymczasowegoModulow = sciezkaFolderuTymczasowego + @"\" + fPodfolderModulow;
        }

        #region Implementacja interfejsu IInterpreterAkcji
        public Dictionary<string, object> Zmienne
        {
            get { return fZmienne; }
        }

        /// <summary>
        /// Actions run strictly in list order. A critical failure rethrown by Wykonaj stops the
        /// loop, so later actions are not run; a non-critical failure lets the loop continue.
        /// </summary>
        public void WykonajListe(IList<AkcjaInstalacjiKomponentu> akcje)
        {
            foreach (var akcja in akcje)
            {
                Wykonaj(akcja);
            }
        }

        /// <summary>
        /// Any exception from an action is turned into one text that joins the whole InnerException
        /// chain; it is rethrown only when the action is marked critical.
        /// </summary>
        public void Wykonaj(AkcjaInstalacjiKomponentu akcja)
        {
            try
            {
                // GetMethod(string) matches public methods by exact name, so an action type
                // DodajFolder runs DodajFolder(DodajFolder). An action type with no matching
                // method makes GetMethod return null, and the null Invoke is caught below like any
                // other failure.
                this.GetType().GetMethod(akcja.GetType().Name).Invoke(this, new object[] { akcja });
            }
            catch (Exception wyjatek)
            {
                // Invoke wraps whatever the handler throws in a TargetInvocationException, so the
                // real cause is only reached by walking InnerException; each level adds one "Type:
                // message" line.
                string daneWyjatku = wyjatek.GetType().Name + ": " + wyjatek.Message;
                Exception w = wyjatek;
                while (w.InnerException != null)
                {
                    w = w.InnerException;
                    daneWyjatku += "\n" + w.GetType().Name + ": " + w.Message;
                }

                // For a non-critical action the collected text is discarded here and execution
                // continues; for a critical one the original exception is kept as the inner
                // exception.
                if (akcja.CzyKrytyczna.NaBool())
                {
                    throw new Exception(string.Format("Błąd obsługi akcji {0}. Dodatkowe informacje: {1}\n", akcja.GetType().Name, daneWyjatku), wyjatek);
                }
            }
        }

        #region Realizacja akcji
        /// <summary>
        /// Creates Sciezka\Nazwa under the installation root. CreateDirectory also creates any
        /// missing parent folders.
        /// </summary>
        public void DodajFolder(DodajFolder akcja)
        {
            string pelnaSciezka = ParserSciezek.PodstawPodInstalacje(akcja.Sciezka + @"\" + akcja.Nazwa, fSciezkaFolderuInstalacji);

            if (Directory.Exists(pelnaSciezka))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("DodajFolder: Podany folder już istnieje: \"{0}\".\nOpis:\n{1}", pelnaSciezka, akcja.Opis));
                    case EKonflikt.Wykonaj:
                    {
                        // Wykonaj deletes the existing folder recursively, so everything inside it
                        // is lost before the empty folder is created again below.
                        Directory.Delete(pelnaSciezka, true);
                        break;
                    }
                    case EKonflikt.Pomin:
                        return;
                }
            }
            Directory.CreateDirectory(pelnaSciezka);
        }

        /// <summary>
        /// Same flow as DodajFolder, but placeholders are resolved against the temporary modules
        /// folder instead of the installation root.
        /// </summary>
        public void DodajFolderTymczasowy(DodajFolderTymczasowy akcja)
        {
            string pelnaSciezka = ParserSciezek.PodstawPodTymczasowy(akcja.Sciezka + @"\" + akcja.Nazwa, fSciezkaFolderuTymczasowegoModulow);

            if (Directory.Exists(pelnaSciezka))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("DodajFolder: Podany folder już istnieje: \"{0}\".\nOpis:\n{1}", pelnaSciezka, akcja.Opis));
                    case EKonflikt.Wykonaj:
                        {
                            Directory.Delete(pelnaSciezka, true);
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                }
            }
            Directory.CreateDirectory(pelnaSciezka);
        }

        /// <summary>
        /// Works directly under the hive chosen by PobierzUl. OpenSubKey returns null when the key
        /// is absent, which is how the conflict check detects an existing key.
        /// </summary>
        public void DodajKluczRejestru(DodajKluczRejestru akcja)
        {
            RegistryKey ul = PobierzUl(akcja.Ul);
            string pelnaSciezka = akcja.Sciezka + @"\" + akcja.Nazwa;

            if (ul.OpenSubKey(pelnaSciezka) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("DodajFolder: Podany klucz już istnieje: \"{0}\".\nOpis:\n{1}", pelnaSciezka, akcja.Opis));
                    case EKonflikt.Wykonaj:
                        {
                            // Passing false means no exception is thrown if the subtree disappears
                            // between the check and the delete; the key is then created empty, so
                            // all earlier values and subkeys are gone.
                            ul.DeleteSubKeyTree(pelnaSciezka, false);
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                }
            }

            // CreateSubKey returns an open handle, which is closed at once because only the key's
            // existence matters here.
            ul.CreateSubKey(pelnaSciezka).Close();
            ul.Close();
        }

        /// <summary>
        /// Copies a downloaded file to Sciezka\Nazwa under the installation root. The source name
        /// comes from SciagnietePliki, looked up first by the repository file name and then by the
        /// version parsed from the action's Wersja text.
        /// </summary>
        public void DodajPlikKomponentu(DodajPlikKomponentu akcja)
        {
            // Logs the installed file name at level 3 before any work, so the entry is written
            // even if the copy then fails.
            ManagerDziennika.PobierzDziennik().Dodaj(ETypZdarzenia.Informacja, 3, "plik:", akcja.Nazwa);
            string sciezkaPliku = fSciezkaFolderuTymczasowegoPlikow + @"\" + fProcesInstalacji.SciagnietePliki[akcja.PlikRepo][WersjaWewnetrzna.ZeStringa(akcja.Wersja)];
            string pelnaSciezka = ParserSciezek.PodstawPodInstalacje(akcja.Sciezka + @"\" + akcja.Nazwa, fSciezkaFolderuInstalacji);

            if (File.Exists(pelnaSciezka))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("DodajPlik: podany plik już istnieje: \"{0}\\{1}\".\nOpis:\n{2}", akcja.Sciezka, akcja.Nazwa, akcja.Opis));
                    case EKonflikt.Wykonaj:
                        {
                            // File.Copy below does not overwrite, so the existing file must be
                            // removed first or the copy would throw.
                            File.Delete(pelnaSciezka);
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                }
            }

            File.Copy(sciezkaPliku, pelnaSciezka);
        }

        /// <summary>
        /// Copies a downloaded file into the temporary modules area. Unlike DodajPlikKomponentu,
        /// Wykonaj first compares checksums and leaves an identical target untouched.
        /// </summary>
        public void DodajPlikTymczasowy(DodajPlikTymczasowy akcja)
        {
            string sciezkaPliku = fSciezkaFolderuTymczasowegoPlikow + @"\" + fProcesInstalacji.SciagnietePliki[akcja.PlikRepo][WersjaWewnetrzna.ZeStringa(akcja.Wersja)];
            string pelnaSciezka = ParserSciezek.PodstawPodTymczasowy(akcja.Sciezka + @"\" + akcja.Nazwa, fSciezkaFolderuTymczasowegoModulow);

            if (File.Exists(pelnaSciezka))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("DodajPlikTymczasowy: podany plik już istnieje: \"{0}\\{1}\".\nOpis:\n{2}", akcja.Sciezka, akcja.Nazwa, akcja.Opis));
                    case EKonflikt.Wykonaj:
                        {
                            // Both checksums are computed with the default SumaKontrolna. If they
                            // compare equal under ==, the method returns without deleting or
                            // copying anything.
                            var sumaOrginalnegoPliku = UslugaAktualizacji.SumyKontrolne.SumaKontrolna.Domyslna().PoliczZPliku(sciezkaPliku);
                            var sumaPlikuDocelowego = UslugaAktualizacji.SumyKontrolne.SumaKontrolna.Domyslna().PoliczZPliku(pelnaSciezka);
                            
                            if (sumaOrginalnegoPliku == sumaPlikuDocelowego) return;

                            // If the target cannot be deleted, for example because another process
                            // still holds it open, the code tries to rename it to "<name>.old" so
                            // the new copy can take the original name. "mod.dll" becomes
                            // "mod.dll.old", and any earlier "mod.dll.old" is deleted first so
                            // that File.Move does not fail.
                            try
                            {
                                File.Delete(pelnaSciezka);
                            }
                            catch(Exception)
                            {
                                string nowaSciezka = $"{pelnaSciezka}.old";
                                if(File.Exists(nowaSciezka))
                                {
                                    File.Delete(nowaSciezka);
                                }

                                File.Move(pelnaSciezka, nowaSciezka);
                            }
                            
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                }
            }

            File.Copy(sciezkaPliku, pelnaSciezka);
        }

        /// <summary>
        /// Sets a value in the existing key Sciezka; OpenSubKey is asked for write access because
        /// SetValue needs it. A null from GetValue means the value is absent.
        /// </summary>
        public void DodajWartoscRejestru(DodajWartoscRejestru akcja)
        {
            RegistryKey ul = PobierzUl(akcja.Ul);
            RegistryKey rejestr = ul.OpenSubKey(akcja.Sciezka, true);

            if (rejestr.GetValue(akcja.Nazwa) != null)
            {
                // Only Blad and Pomin are handled. Any other setting, Wykonaj included, falls
                // through to SetValue, which overwrites the existing value. Blad throws only for
                // critical actions; otherwise the action returns silently.
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Blad:
                        {
                            if (akcja.CzyKrytyczna.NaBool()) throw new System.Exception(string.Format("PrzeniesWartoscRejestru: Podana wartosc już istnieje: \"{0}\".\nOpis:\n{1}", akcja.PelnaSciezka + @"\" + akcja.Nazwa, akcja.Opis));
                            return;
                        }
                    case EKonflikt.Pomin:
                        return;
                }
            }

            // The text in Wartosc is converted by PobierzWartoscRejestru, and the explicit kind
            // from PobierzTypW32WartosciRejestru is stored with it.
            rejestr.SetValue(akcja.Nazwa, PobierzWartoscRejestru(akcja.Wartosc, akcja.Typ), PobierzTypW32WartosciRejestru(akcja.Typ));
            rejestr.Close();
            ul.Close();
        }

        /// <summary>
        /// Podstaw resolves either placeholder, so the source and destination may each lie in the
        /// installation root or in the temporary modules folder.
        /// </summary>
        public void KopiujFolder(KopiujFolder akcja)
        {
            string sciezkaRzeczywistaZrodlowa = ParserSciezek.Podstaw(akcja.Sciezka, fSciezkaFolderuInstalacji, fSciezkaFolderuTymczasowegoModulow); ;
            string sciezkaRzeczywistaDocelowa = "";

            // The destination is the resolved NowaSciezka plus either NowaNazwa or the last
            // segment of the source. With source "C:\App\Cfg\" and NowaSciezka resolving to
            // "D:\Bak", the empty entry after the trailing backslash is dropped and the
            // destination is "D:\Bak\Cfg".
            sciezkaRzeczywistaDocelowa = ParserSciezek.Podstaw(akcja.NowaSciezka, fSciezkaFolderuInstalacji, fSciezkaFolderuTymczasowegoModulow) + @"\" + (string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? sciezkaRzeczywistaZrodlowa.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last() : akcja.NowaNazwa);

            if (Directory.Exists(sciezkaRzeczywistaDocelowa))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        {
                            // Wykonaj removes the old destination tree first, so the result holds
                            // only the copied content and is not merged with earlier files.
                            Directory.Delete(sciezkaRzeczywistaDocelowa, true);
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("KopiujFolder: Folder docelowy już istnieje: \"{0}\".\nOpis:\n{1}", sciezkaRzeczywistaDocelowa, akcja.Opis));
                }
            }

            // The helper creates the destination folder and copies recursively, without
            // overwriting files.
            KopiujFolderPomocniczy(sciezkaRzeczywistaZrodlowa, sciezkaRzeczywistaDocelowa);
        }

        /// <summary>
        /// Copies a whole key tree. The source and destination hives can differ, for example HKCU
        /// to HKLM.
        /// </summary>
        public void KopiujKluczRejestru(KopiujKluczRejestru akcja)
        {
            RegistryKey ulZrodlowy = PobierzUl(akcja.Ul);
            RegistryKey ulDocelowy = PobierzUl(akcja.NowyUl);

            // The destination key name follows the same rule as for folders: NowaNazwa if given,
            // otherwise the last segment of the source path.
            string pelnaSciezkaDocelowa = akcja.NowaSciezka + @"\" + (string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? akcja.Sciezka.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last() : akcja.NowaNazwa);

            if (ulDocelowy.OpenSubKey(pelnaSciezkaDocelowa) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        {
                            // Deleting the existing destination first means the copy does not mix
                            // old values with the copied ones.
                            ulDocelowy.DeleteSubKeyTree(pelnaSciezkaDocelowa, false);
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("KopiujKluczRejestru: Klucz docelowy już istnieje: \"{0}\".\nOpis:\n{1}", pelnaSciezkaDocelowa, akcja.Opis));
                }
            }

            KopiujKluczRejestruPomocniczy(ulZrodlowy, akcja.Sciezka, ulDocelowy, pelnaSciezkaDocelowa);

            ulDocelowy.Close();
            ulZrodlowy.Close();
        }

        /// <summary>
        /// Copies one file; the destination name is derived in the same way as in KopiujFolder.
        /// </summary>
        public void KopiujPlik(KopiujPlik akcja)
        {
            string sciezkaRzeczywistaZrodlowa = ParserSciezek.Podstaw(akcja.Sciezka, fSciezkaFolderuInstalacji, fSciezkaFolderuTymczasowegoModulow);
            string sciezkaRzeczywistaDocelowa = "";

            sciezkaRzeczywistaDocelowa = ParserSciezek.Podstaw(akcja.NowaSciezka, fSciezkaFolderuInstalacji, fSciezkaFolderuTymczasowegoModulow) + @"\" + (string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? sciezkaRzeczywistaZrodlowa.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last() : akcja.NowaNazwa);

            if (File.Exists(sciezkaRzeczywistaDocelowa))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        {
                            // File.Copy does not overwrite, so Wykonaj must delete the old file
                            // for the copy to succeed.
                            File.Delete(sciezkaRzeczywistaDocelowa);
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("KopiujFolder: Plik docelowy już istnieje: \"{0}\".\nOpis:\n{1}", sciezkaRzeczywistaDocelowa, akcja.Opis));
                }
            }

            File.Copy(sciezkaRzeczywistaZrodlowa, sciezkaRzeczywistaDocelowa);
        }

        /// <summary>
        /// Here Sciezka is the full path of a value: the key is everything before the last
        /// backslash and the value name is the last segment. "Software\X\Port" reads value "Port"
        /// from key "Software\X". NowaSciezka names only the destination key, which must already
        /// exist.
        /// </summary>
        public void KopiujWartoscRejestru(KopiujWartoscRejestru akcja)
        {
            RegistryKey ulZrodlowy = PobierzUl(akcja.Ul);
            RegistryKey ulDocelowy = PobierzUl(akcja.NowyUl);

            RegistryKey rejestrZrodlowy = ulZrodlowy.OpenSubKey(akcja.Sciezka.Substring(0, akcja.Sciezka.LastIndexOf('\\')));
            RegistryKey rejestrDocelowy = ulDocelowy.OpenSubKey(akcja.NowaSciezka, true);

            string nazwaZrodlowa = akcja.Sciezka.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last();
            string nazwaDocelowa = string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? nazwaZrodlowa : akcja.NowaNazwa;

            // There is no Wykonaj case, so for any setting other than Blad or Pomin SetValue
            // simply overwrites the existing destination value.
            if (rejestrDocelowy.GetValueNames().Contains(nazwaDocelowa))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Blad:
                        {
                            throw new System.Exception(string.Format("KopiujWartoscRejestru: Wartosc docelowa już istnieje: \"{0}\".\nOpis:\n{1}", akcja.NowaSciezka + @"\" + nazwaDocelowa, akcja.Opis));
                        }
                    case EKonflikt.Pomin:
                        return;
                }
            }

            // The source value is turned into text and converted back according to its original
            // kind. The SetValue overload without a kind lets the runtime choose the stored kind
            // from the .NET type of the converted object.
            rejestrDocelowy.SetValue(nazwaDocelowa, PobierzWartoscRejestru(rejestrZrodlowy.GetValue(nazwaZrodlowa).ToString(), PobierzTypWewnetrznyWartosciRejestru(rejestrZrodlowy.GetValueKind(nazwaZrodlowa))));

            rejestrZrodlowy.Close();
            rejestrDocelowy.Close();
            ulZrodlowy.Close();
            ulDocelowy.Close();
        }

        /// <summary>
        /// Moves a folder using the same source, destination and conflict rules as KopiujFolder.
        /// </summary>
        public void PrzeniesFolder(PrzeniesFolder akcja)
        {
            string sciezkaRzeczywistaZrodlowa = ParserSciezek.Podstaw(akcja.Sciezka, fSciezkaFolderuInstalacji, fSciezkaFolderuTymczasowegoModulow); ;
            string sciezkaRzeczywistaDocelowa = "";

            sciezkaRzeczywistaDocelowa = ParserSciezek.Podstaw(akcja.NowaSciezka, fSciezkaFolderuInstalacji, fSciezkaFolderuTymczasowegoModulow) + @"\" + (string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? sciezkaRzeczywistaZrodlowa.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last() : akcja.NowaNazwa);

            if (Directory.Exists(sciezkaRzeczywistaDocelowa))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        {
                            Directory.Delete(sciezkaRzeczywistaDocelowa, true);
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("PrzeniesFolder: Folder docelowy już istnieje: \"{0}\".\nOpis:\n{1}", sciezkaRzeczywistaDocelowa, akcja.Opis));
                }
            }

            // Directory.Move fails when the destination exists, which is why Wykonaj deletes it
            // above.
            Directory.Move(sciezkaRzeczywistaZrodlowa, sciezkaRzeczywistaDocelowa);
        }

        /// <summary>
        /// The registry API has no move, so this copies the tree and then deletes the source. The
        /// source is removed only after the copy has finished, so a failure during copying leaves
        /// it in place.
        /// </summary>
        public void PrzeniesKluczRejestru(PrzeniesKluczRejestru akcja)
        {
            RegistryKey ulZrodlowy = PobierzUl(akcja.Ul);
            RegistryKey ulDocelowy = PobierzUl(akcja.NowyUl);

            string pelnaSciezkaDocelowa = akcja.NowaSciezka + @"\" + (string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? akcja.Sciezka.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last() : akcja.NowaNazwa);

            if (ulDocelowy.OpenSubKey(pelnaSciezkaDocelowa) != null)
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        {
                            ulDocelowy.DeleteSubKeyTree(pelnaSciezkaDocelowa, false);
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("KopiujKluczRejestru: Klucz docelowy już istnieje: \"{0}\".\nOpis:\n{1}", pelnaSciezkaDocelowa, akcja.Opis));
                }
            }

            KopiujKluczRejestruPomocniczy(ulZrodlowy, akcja.Sciezka, ulDocelowy, pelnaSciezkaDocelowa);
            // This DeleteSubKeyTree overload throws if the source key is missing at this point.
            ulZrodlowy.DeleteSubKeyTree(akcja.Sciezka);

            ulZrodlowy.Close();
            ulDocelowy.Close();
        }

        /// <summary>
        /// Moves one file. Destination naming and conflict handling are the same as in KopiujPlik.
        /// </summary>
        public void PrzeniesPlik(PrzeniesPlik akcja)
        {
            string sciezkaRzeczywistaZrodlowa = ParserSciezek.Podstaw(akcja.Sciezka, fSciezkaFolderuInstalacji, fSciezkaFolderuTymczasowegoModulow); ;
            string sciezkaRzeczywistaDocelowa = "";

            sciezkaRzeczywistaDocelowa = ParserSciezek.Podstaw(akcja.NowaSciezka, fSciezkaFolderuInstalacji, fSciezkaFolderuTymczasowegoModulow) + @"\" + (string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? sciezkaRzeczywistaZrodlowa.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last() : akcja.NowaNazwa);

            if (File.Exists(sciezkaRzeczywistaDocelowa))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Wykonaj:
                        {
                            File.Delete(sciezkaRzeczywistaDocelowa);
                            break;
                        }
                    case EKonflikt.Pomin:
                        return;
                    case EKonflikt.Blad:
                        throw new System.Exception(string.Format("KopiujPlik: Plik docelowy już istnieje: \"{0}\".\nOpis:\n{1}", sciezkaRzeczywistaDocelowa, akcja.Opis));
                }
            }

            // File.Move here does not overwrite an existing destination; the Wykonaj branch
            // removes it first.
            File.Move(sciezkaRzeczywistaZrodlowa, sciezkaRzeczywistaDocelowa);
        }

        /// <summary>
        /// Same path rules as KopiujWartoscRejestru. The source key is opened writable because the
        /// value is deleted from it after copying.
        /// </summary>
        public void PrzeniesWartoscRejestru(PrzeniesWartoscRejestru akcja)
        {
            RegistryKey ulZrodlowy = PobierzUl(akcja.Ul);
            RegistryKey ulDocelowy = PobierzUl(akcja.NowyUl);

            RegistryKey rejestrZrodlowy = ulZrodlowy.OpenSubKey(akcja.Sciezka.Substring(0, akcja.Sciezka.LastIndexOf('\\')), true);
            RegistryKey rejestrDocelowy = ulDocelowy.OpenSubKey(akcja.NowaSciezka, true);

            string nazwaZrodlowa = akcja.Sciezka.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last();
            string nazwaDocelowa = string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? nazwaZrodlowa : akcja.NowaNazwa;

            if (rejestrDocelowy.GetValueNames().Contains(nazwaDocelowa))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Blad:
                        {
                            throw new System.Exception(string.Format("PrzeniesWartoscRejestru: Wartosc docelowa już istnieje: \"{0}\".\nOpis:\n{1}", akcja.NowaSciezka + @"\" + nazwaDocelowa, akcja.Opis));
                        }
                    case EKonflikt.Pomin:
                        return;
                }
            }

            // The value is written to the destination before the source value is deleted, so a
            // failed write leaves the source unchanged.
            rejestrDocelowy.SetValue(nazwaDocelowa, PobierzWartoscRejestru(rejestrZrodlowy.GetValue(nazwaZrodlowa).ToString(), PobierzTypWewnetrznyWartosciRejestru(rejestrZrodlowy.GetValueKind(nazwaZrodlowa))));
            rejestrZrodlowy.DeleteValue(nazwaZrodlowa);

            rejestrZrodlowy.Close();
            rejestrDocelowy.Close();
            ulZrodlowy.Close();
            ulDocelowy.Close();
        }

        public void Synchronizuj(Synchronizuj akcja)
        {
            ZadanieSynchronizacji zadanie = new ZadanieSynchronizacji() { IdProcesu = fProcesInstalacji.IdProcesu, PunktSpotkania = akcja.PunktSpotkan };
        }

        /// <summary>
        /// Resolves only against the installation root. An empty folder is always deleted. For a
        /// non-empty one, Blad throws, Pomin keeps it, and any other setting falls through to a
        /// recursive delete.
        /// </summary>
        public void UsunFolder(UsunFolder akcja)
        {
            DirectoryInfo folder = new DirectoryInfo(ParserSciezek.PodstawPodInstalacje(akcja.Sciezka, fSciezkaFolderuInstalacji));

            // A folder that does not exist makes GetDirectories throw, so the action fails instead
            // of being skipped.
            if (folder.GetDirectories().Count() + folder.GetFiles().Count() > 0)
            {
                switch (akcja.GdyNiepusty)
                {
                    case EKonflikt.Blad:
                        {
                            throw new System.Exception(string.Format("UsunFolder: Wskazany folder nie jest pusty: \"{0}\".", akcja.Sciezka));
                        }
                    case EKonflikt.Pomin:
                        return;
                }
            }

            folder.Delete(true);
        }

        /// <summary>
        /// Same rule as UsunFolder, applied to a key: any subkey or value makes it non-empty, and
        /// Wykonaj removes the whole tree.
        /// </summary>
        public void UsunKluczRejestru(UsunKluczRejestru akcja)
        {
            RegistryKey ul = PobierzUl(akcja.Ul);
            RegistryKey rejestr = ul.OpenSubKey(akcja.Sciezka);

            if (rejestr.GetSubKeyNames().Count() + rejestr.GetValueNames().Count() > 0)
            {
                switch (akcja.GdyNiepusty)
                {
                    case EKonflikt.Blad:
                        {
                            throw new System.Exception(string.Format("UsunKluczRejestru: Wskazany klucz nie jest pusty: \"{0}\".", akcja.Sciezka));
                        }
                    case EKonflikt.Pomin:
                        return;
                }
            }

            ul.DeleteSubKeyTree(akcja.Sciezka);

            rejestr.Close();
            ul.Close();
        }

        /// <summary>
        /// Accepts either placeholder. File.Delete raises no error when the file does not exist.
        /// </summary>
        public void UsunPlik(UsunPlik akcja)
        {
            File.Delete(ParserSciezek.Podstaw(akcja.Sciezka, fSciezkaFolderuInstalacji, fSciezkaFolderuTymczasowegoModulow));
        }

        /// <summary>
        /// Sciezka names the value itself: "Software\X\Port" deletes value "Port" from key
        /// "Software\X". DeleteValue without a second argument throws if the value is missing.
        /// </summary>
        public void UsunWartoscRejestru(UsunWartoscRejestru akcja)
        {
            RegistryKey ul = PobierzUl(akcja.Ul);
            string pelnaSciezkaRejestruNadrzednego = akcja.Sciezka.Substring(0, akcja.Sciezka.LastIndexOf('\\'));
            string nazwaWartosci = akcja.Sciezka.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last();

            RegistryKey rejestr = ul.OpenSubKey(pelnaSciezkaRejestruNadrzednego, true);
            rejestr.DeleteValue(nazwaWartosci);
            rejestr.Close();
            ul.Close();
        }

        /// <summary>
        /// Calls a public static method of a type inside a loaded module. Parameters are converted
        /// from text, and the result can be stored in Zmienne for later actions.
        /// </summary>
        public void WywolajModul(WywolajModul akcja)
        {
            DziennikZdarzen dziennik = ManagerDziennika.PobierzDziennik();
            string sciezka = string.Empty;

            // A module path without "|temp|" is passed to ManagerModulow unchanged; only "|temp|"
            // paths are resolved against the temporary modules folder.
            if (!akcja.Sciezka.Contains("|temp|"))
            {
                sciezka = akcja.Sciezka;
            }
            else
            {
                sciezka = ParserSciezek.PodstawPodTymczasowy(akcja.Sciezka, fSciezkaFolderuTymczasowegoModulow);
            }

            // The module returned for the path is asked for the type named in TypDanych; null
            // means the type was not found.
            Type typ = ManagerModulow.PobierzModul(sciezka).GetType(akcja.TypDanych);
            if (typ == null)
            {
                throw new System.Exception(string.Format("Niewłaściwy typ obiektu w akcji {0}", akcja.Metoda));
            }
            // Only public static methods are searched, and the name is matched case-insensitively,
            // so "Uruchom" also finds "uruchom".
            MethodInfo metoda = typ.GetMethod(akcja.Metoda, BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase);
            if (metoda == null)
            {
                throw new System.Exception(string.Format("Niepoprawna metoda w akcji {0}", akcja.Metoda));
            }

            // String parameters that hold placeholders are rewritten in place, first
            // "|instalacja|" and then "|temp|". This changes the action's own parameter objects,
            // so they keep the resolved paths afterwards.
            akcja.Parametry
                .Where(p => p.TypWartosci.Equals(ETypWartosciParametru.String)
                    && (p.Wartosc.Contains("|instalacja|") || p.Wartosc.Contains("|temp|")))
                .ToList().ForEach(p =>
                {
                    if (p.Wartosc.Contains("|instalacja|"))
                    {
                        p.Wartosc = ParserSciezek.PodstawPodInstalacje(p.Wartosc, fSciezkaFolderuInstalacji);
                    }
                    if (p.Wartosc.Contains("|temp|"))
                    {
                        p.Wartosc = ParserSciezek.PodstawPodTymczasowy(p.Wartosc, fSciezkaFolderuTymczasowegoModulow);
                    }
                });

            // This is a lazy query. Each later enumeration (All, each FirstOrDefault, the
            // positional Select) runs ParametrNaWartosc again, including the variable lookups and
            // parsing.
            var parametry = akcja.Parametry.Select(p => ParametrNaWartosc(p));
            object wynik = null;
            object[] wartosciParametrow = null;

            // Named binding is used only when every converted parameter has a name. A parameter of
            // an unhandled type returns a null name, which forces positional binding in action
            // order.
            if (parametry.All(p => !string.IsNullOrWhiteSpace(p.Item1)))
            {
                List<object> listaParametrow = new List<object>();
                var parametryMetody = metoda.GetParameters();
                foreach (var pi in parametryMetody)
                {
                    // Names are matched exactly and case-sensitively against the method's
                    // parameter names. A missing optional parameter is passed as null rather than
                    // its declared default, and a parameter whose converted value is null counts
                    // as missing.
                    object par = parametry.FirstOrDefault(p => p.Item1 == pi.Name)?.Item2;
                    if (par == null && !pi.IsOptional)
                    {
                        throw new Exception(string.Format("Parametr: {0}  nie pasuje do wybranej metody: {1}", pi.Name, metoda.Name));
                    }
                    listaParametrow.Add(par);
                }

                if (listaParametrow.Count < parametryMetody.Count(pi => !pi.IsOptional && pi.IsIn))
                {
                    throw new System.Exception("Liczba parametrów przekazana w akcji nie jest zgodna z definicją metody w wywołanym module");
                }

                wartosciParametrow = listaParametrow.ToArray();
            }
            else
            {
                wartosciParametrow = parametry.Select(p => p.Item2).ToArray();
            }

            try
            {
                // The target is null because only static methods are looked up. Invoke wraps
                // exceptions thrown by the module in TargetInvocationException.
                wynik = metoda.Invoke(null, wartosciParametrow);
            }
            catch(TargetInvocationException ex)
            {
                // Logs the module's own message and, when present, the source and message of the
                // exception beneath it. The bare throw then rethrows the original wrapper, which
                // Wykonaj unwinds again.
                string info = null;
                string info2 = null;

                if(ex.InnerException != null)
                {
                    info = ex.InnerException.Message;

                    if(ex.InnerException.InnerException != null)
                    {
                        info2 = string.Format("{0}: {1}", ex.InnerException.InnerException.Source, ex.InnerException.InnerException.Message);
                    }
                }

                dziennik.Dodaj(ETypZdarzenia.Blad, 1, 
                    info,
                    info2
                    );

                throw;
            }

            // Invoke returns null for a void method, so with BladNaZwroconymNull set a void method
            // always fails here.
            if (akcja.BladNaZwroconymNull.NaBool() && wynik == null)
            {
                throw new System.Exception("Wywołana metoda zwróciła pustą wartość");
            }
            // Stores the result, null included, under the given name. An earlier value with that
            // name is replaced, and a later parameter "{name}" picks it up.
            if (!string.IsNullOrWhiteSpace(akcja.WartoscZwrotna))
            {
                Zmienne[akcja.WartoscZwrotna] = wynik;
            }
        }

        /// <summary>
        /// Only the Batch type is handled; any other value of Typ does nothing.
        /// </summary>
        public void WywolajShell(WywolajShell akcja)
        {
            switch (akcja.Typ)
            {
                case ETypWywolaniaShell.Batch:
                    {
                        Process proc = new Process()
                        {
                            StartInfo = new ProcessStartInfo("cmd")
                            {
                                RedirectStandardOutput = true,
                                RedirectStandardInput = true,
                                RedirectStandardError = true,
                                UseShellExecute = false,
                                CreateNoWindow = true
                            }
                        };
                        proc.Start();
                        // The script is written to cmd's standard input followed by "exit", so the
                        // shell ends after the last script line instead of waiting for more input.
                        proc.StandardInput.Write(akcja.Skrypt + proc.StandardInput.NewLine + "exit" + proc.StandardInput.NewLine);

                        // Standard error is read asynchronously while standard output is read
                        // synchronously; draining both pipes at once keeps the child from blocking
                        // on a full buffer. Neither the collected text nor the exit code affects
                        // the action's result.
                        var bledy = proc.StandardError.ReadToEndAsync();
                        proc.StandardOutput.ReadToEnd();

                        proc.WaitForExit();
                        bledy.Wait();

                        break;
                    }
            }
        }

        /// <summary>
        /// Runs the command on the database of the updater's configuration (PolaczenieZBaza).
        /// </summary>
        public void WywolajSQL(WywolajSQL akcja)
        {
            // Oracle is chosen only for ETypBazyDanych.Oracle; every other value uses Firebird
            // settings built with FbConnectionStringBuilder.
            KonfiguracjaBazyDanych baza = Konfiguracja.DajInstancje().PolaczenieZBaza;
            DbConnection polaczenie = baza.TypBazyDanych == ETypBazyDanych.Oracle
                ? (DbConnection)new OracleConnection(string.Format("Data Source={0};User Id={1};Password={2}", baza.KonfigPolOracle.DataSource, baza.KonfigPolOracle.UserId, baza.KonfigPolOracle.Password))
                : new FbConnection(new FbConnectionStringBuilder { DataSource = baza.KonfigPolFirebird.DataSource, Database = baza.KonfigPolFirebird.Database,
                    UserID = baza.KonfigPolFirebird.UserId, Password = baza.KonfigPolFirebird.Password, Dialect = baza.KonfigPolFirebird.Dialect }.ToString());
            // Both the connection and the command are disposed when the block ends. The command
            // runs once, and the affected-row count from ExecuteNonQuery is ignored.
            using (polaczenie)
            using (DbCommand komenda = polaczenie.CreateCommand())
            {
                polaczenie.Open();
                komenda.CommandText = akcja.Komenda;
                komenda.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Renames or replaces an installed file. With NowaNazwa and no new file, the file is moved
        /// to the new name in the same folder. With NowaNazwa and a new file, the downloaded file
        /// is copied under the new name and the original stays. With only a new file, the original
        /// is replaced in place. With neither, nothing changes.
        /// </summary>
        public void ZmienPlikKomponentu(ZmienPlikKomponentu akcja)
        {
            string sciezkaRzeczywistaZrodlowa = ParserSciezek.PodstawPodInstalacje(akcja.Sciezka, fSciezkaFolderuInstalacji);
            string sciezkaFolderu = sciezkaRzeczywistaZrodlowa.Substring(0, sciezkaRzeczywistaZrodlowa.LastIndexOf('\\'));
            string nazwaPliku = akcja.Sciezka.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last();

            string sciezkaRzeczywistaDocelowa = string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? null : sciezkaFolderu + @"\" + akcja.NowaNazwa;
            // A downloaded file path is built when either NowyPlik or NowaWersja is set, but the
            // SciagnietePliki lookup uses both.
            string sciezkaPlikuNowego = (string.IsNullOrWhiteSpace(akcja.NowyPlik) && string.IsNullOrWhiteSpace(akcja.NowaWersja)) ? null : fSciezkaFolderuTymczasowegoPlikow + @"\" + fProcesInstalacji.SciagnietePliki[akcja.NowyPlik][WersjaWewnetrzna.ZeStringa(akcja.NowaWersja)];

            // Only a rename can collide. Blad throws and Pomin returns; other settings fall
            // through to the delete below.
            if (sciezkaRzeczywistaDocelowa != null && File.Exists(sciezkaRzeczywistaDocelowa))
            {
                switch (akcja.GdyJuzIstnieje)
                {
                    case EKonflikt.Blad:
                        {
                            throw new System.Exception(string.Format("ZmienPlikKomponentu: podany plik już istnieje: \"{0}\".\nOpis:\n{1}", sciezkaRzeczywistaDocelowa != null ? sciezkaRzeczywistaDocelowa : sciezkaFolderu, akcja.Opis));
                        }
                    case EKonflikt.Pomin:
                        {
                            return;
                        }
                }
            }

            if (sciezkaRzeczywistaDocelowa != null)
            {
                if (File.Exists(sciezkaRzeczywistaDocelowa))
                {
                    File.Delete(sciezkaRzeczywistaDocelowa);
                }

                if (sciezkaPlikuNowego == null)
                {
                    File.Move(sciezkaRzeczywistaZrodlowa, sciezkaRzeczywistaDocelowa);
                }
                else
                {
                    File.Copy(sciezkaPlikuNowego, sciezkaRzeczywistaDocelowa);
                }
            }
            else if (sciezkaPlikuNowego != null)
            {
                // The original is deleted before the copy because File.Copy does not overwrite.
                File.Delete(sciezkaRzeczywistaZrodlowa);
                File.Copy(sciezkaPlikuNowego, sciezkaRzeczywistaZrodlowa);
            }
        }

        /// <summary>
        /// Renames a value, changes its content and type, or both. Sciezka is the full value path,
        /// split into its parent key and value name as in UsunWartoscRejestru.
        /// </summary>
        public void ZmienWartoscRejestru(ZmienWartoscRejestru akcja)
        {
            RegistryKey ul = PobierzUl(akcja.Ul);
            string pelnaSciezkaRejestruNadrzednego = akcja.Sciezka.Substring(0, akcja.Sciezka.LastIndexOf('\\'));
            string nazwaWartosci = akcja.Sciezka.TrimEnd().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last();

            RegistryKey rejestrNadrzedny = ul.OpenSubKey(pelnaSciezkaRejestruNadrzednego, true);

            // A non-null but blank NowaNazwa still passes this conflict check, but the whitespace
            // test below treats it as "no rename".
            if (akcja.NowaNazwa != null)
            {
                if (rejestrNadrzedny.GetValueNames().Contains(akcja.NowaNazwa))
                {
                    switch (akcja.GdyJuzIstnieje)
                    {
                        case EKonflikt.Blad:
                            {
                                throw new System.Exception(string.Format("ZmienWartoscRejestru: podana wartosc już istnieje: \"{0}\".\nOpis:\n{1}", pelnaSciezkaRejestruNadrzednego + (!string.IsNullOrWhiteSpace(akcja.NowaNazwa) ? akcja.NowaNazwa : pelnaSciezkaRejestruNadrzednego), akcja.Opis));
                            }
                        case EKonflikt.Wykonaj:
                            {
                                // Wykonaj removes the value already holding the new name, so the
                                // renamed value replaces it.
                                rejestrNadrzedny.DeleteValue(akcja.NowaNazwa);
                                break;
                            }
                        case EKonflikt.Pomin:
                            {
                                return;
                            }
                    }
                }
            }

            // Unknown in NowyTyp means "keep the current kind". GetValueKind then requires the
            // source value to exist.
            ETypWartosciRejestru typDocelowy = akcja.NowyTyp != ETypWartosciRejestru.Unknown ? akcja.NowyTyp : PobierzTypWewnetrznyWartosciRejestru(rejestrNadrzedny.GetValueKind(nazwaWartosci));

            if (!string.IsNullOrWhiteSpace(akcja.NowaNazwa))
            {
                if (string.IsNullOrWhiteSpace(akcja.NowaWartosc))
                {
                    // A rename without a new value copies the raw value, then deletes the old
                    // name. For example, "Software\X\Port" with NowaNazwa "Port2" leaves only
                    // "Port2" holding the old content.
                    rejestrNadrzedny.SetValue(akcja.NowaNazwa, rejestrNadrzedny.GetValue(nazwaWartosci));
                }
                else
                {
                    rejestrNadrzedny.SetValue(akcja.NowaNazwa, PobierzWartoscRejestru(akcja.NowaWartosc, typDocelowy), PobierzTypW32WartosciRejestru(typDocelowy));
                }
                rejestrNadrzedny.DeleteValue(nazwaWartosci);
            }
            else
            {
                // Without a rename, only a non-blank NowaWartosc changes anything; otherwise the
                // action does nothing.
                if (!string.IsNullOrWhiteSpace(akcja.NowaWartosc))
                {
                    rejestrNadrzedny.SetValue(nazwaWartosci, PobierzWartoscRejestru(akcja.NowaWartosc, typDocelowy), PobierzTypW32WartosciRejestru(typDocelowy));
                }
            }
        }

        /// <summary>
        /// Starts an executable from a folder under the installation root. ".exe" is appended when
        /// the name lacks it, so "Klient" runs "&lt;folder&gt;\Klient.exe"; the check is a
        /// case-sensitive substring test.
        /// </summary>
        public void UruchomProces(UruchomProces akcja)
        {
            string sciezkaDoKatalogu = ParserSciezek.PodstawPodInstalacje(akcja.Sciezka, fSciezkaFolderuInstalacji);
            string nazwaPlikuWykonywalnego = String.Empty;
            if (!akcja.Nazwa.Contains(".exe"))
            {
                nazwaPlikuWykonywalnego = Path.Combine(sciezkaDoKatalogu, akcja.Nazwa + ".exe");
            }
            else
            {
                nazwaPlikuWykonywalnego = Path.Combine(sciezkaDoKatalogu, akcja.Nazwa);
            }
            // The process is started without waiting for it to exit, and the returned Process is
            // not kept.
            Process.Start(new ProcessStartInfo()
            {
                FileName = nazwaPlikuWykonywalnego
            });
        }

        /// <summary>
        /// Kills every running process whose name equals Nazwa (GetProcessesByName expects the name
        /// without ".exe"), without waiting for the processes to exit. If none match, nothing
        /// happens.
        /// </summary>
        public void ZakonczProces(ZakonczProces akcja)
        {
            var listaProcesow = Process.GetProcessesByName(akcja.Nazwa);

            foreach (Process p in listaProcesow)
            {
                p.Kill();
                p.Dispose();
            }
        }

        public void ZatrzymajUsluge(ZatrzymajUsluge akcja)
        {
            try
            {
                // The service is found by an exact, case-sensitive ServiceName match. A missing
                // service, or one in any state other than Running, leaves the action with nothing
                // to do.
                var usluga = ServiceController.GetServices().Where(s => s.ServiceName.Equals(akcja.Nazwa)).FirstOrDefault();
                if (usluga != null && usluga.Status == ServiceControllerStatus.Running)
                {
                    usluga.Stop();
                    try
                    {
                        // Waits up to three minutes. On timeout a warning is logged and the first
                        // process named NazwaProcesu is killed instead.
                        usluga.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(3));
                    }
                    catch (System.ServiceProcess.TimeoutException)
                    {
                        ManagerDziennika.PobierzDziennik().Dodaj(ETypZdarzenia.Ostrzezenie, 0, string.Format("Usługa {0} nie zatrzymała się w ciągu 3 min. Nastąpi zatrzymanie procesu", akcja.Nazwa), null);
                        Process.GetProcessesByName(akcja.NazwaProcesu).FirstOrDefault().Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including one from the forced kill, is wrapped in a message that
                // names the service.
                throw new Exception(string.Format("Nie udało się zatrzymać usługi: {0}", akcja.Nazwa), ex);
            }
        }

        public void UruchomUsluge(UruchomUsluge akcja)
        {
            try
            {
                // A missing service is ignored. A Stopped one is started; any other state is
                // logged as an error and thrown.
                var usluga = ServiceController.GetServices().Where(s => s.ServiceName.Equals(akcja.Nazwa)).FirstOrDefault();
                if (usluga != null)
                {
                    if (usluga.Status == ServiceControllerStatus.Stopped)
                    {
                        usluga.Start();
                        try
                        {
                            // A start that takes longer than three minutes is only logged as a
                            // warning; the action still counts as successful.
                            usluga.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(3));
                        }
                        catch (System.ServiceProcess.TimeoutException)
                        {
                            ManagerDziennika.PobierzDziennik().Dodaj(ETypZdarzenia.Ostrzezenie, 0, string.Format("Usługa {0} nie uruchomiła się w ciągu 3 min.", akcja.Nazwa), null);
                        }
                    }
                    else
                    {
                        ManagerDziennika.PobierzDziennik().Dodaj(ETypZdarzenia.Blad, 1, "Stan usługi nie pozwala na jej uruchomienie", string.Format("Usługa {0}, jest w stanie {1}", usluga.DisplayName, usluga.Status.ToString()));
                        throw new Exception("Stan usługi nie pozwala na jej uruchomienie");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception thrown for a wrong state is also caught here, so it reaches the
                // caller wrapped once more.
                throw new Exception(string.Format("Nie udało się uruchomić usługi {0}", akcja.Nazwa), ex);
            }
        }

        public void ZainstalujUsluge(ZainstalujUsluge akcja)
        {
            try
            {
                // Builds a ServiceInstaller under a ServiceProcessInstaller that runs the service
                // as LocalSystem. The executable is passed through the install context as a
                // "/assemblypath=" argument.
                string sciezka = ParserSciezek.PodstawPodInstalacje(akcja.Sciezka, fSciezkaFolderuInstalacji);
                ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();
                processInstaller.Account = ServiceAccount.LocalSystem;

                ServiceInstaller serviceInstaller = new ServiceInstaller();
                InstallContext context = new InstallContext();
                sciezka = string.Format("/assemblypath={0}", sciezka);
                String[] cmdline = { sciezka };
                context = new InstallContext("", cmdline);

                serviceInstaller.Context = context;
                serviceInstaller.Description = akcja.Opis;
                serviceInstaller.ServiceName = akcja.Nazwa;

                // An Autostart value outside these three cases leaves the installer's default
                // start type.
                switch (akcja.Autostart)
                {
                    case EStartUslugi.Automatyczny:
                        {
                            serviceInstaller.StartType = ServiceStartMode.Automatic;
                            break;
                        }
                    case EStartUslugi.Manualny:
                        {
                            serviceInstaller.StartType = ServiceStartMode.Manual;
                            break;
                        }
                    case EStartUslugi.Wylaczony:
                        {
                            serviceInstaller.StartType = ServiceStartMode.Disabled;
                            break;
                        }
                }

                serviceInstaller.Parent = processInstaller;

                // Install records its state in this dictionary, which is saved to disk so that
                // OdinstalujUsluge can later give Uninstall the same state.
                ListDictionary state = new ListDictionary();
                serviceInstaller.Install(state);
                ZapiszStanInstalacjiUslugi(state, akcja.Nazwa);
            }
            catch (System.ComponentModel.Win32Exception winEx)
            {
                if (akcja.GdyJuzIstnieje != EKonflikt.Pomin)
                    throw new Exception(string.Format("Usługa jest zainstalowana: {0}", akcja.Nazwa), winEx);
            }
        }

        /// <summary>
        /// Uninstalls using the state saved by ZainstalujUsluge. The state file must exist, because
        /// it is opened with FileMode.Open; it is skipped only when the file does not hold a
        /// ListDictionary.
        /// </summary>
        public void OdinstalujUsluge(OdinstalujUsluge akcja)
        {
            ListDictionary state = OdczytajStanInstalacjiUslugi(akcja.Nazwa);
            if (state != null)
            {
                ServiceInstaller serviceInstaller = new ServiceInstaller();
                serviceInstaller.Context = new InstallContext();
                serviceInstaller.ServiceName = akcja.Nazwa;
                serviceInstaller.Uninstall(state);
            }
        }

        #endregion

        #endregion

        #region Metody pomocnicze
        /// <summary>
        /// Turns a parameter's text into a (name, value) pair. First each "{name}" reference is
        /// replaced with the value from Zmienne, then the text is parsed according to
        /// TypWartosciParametru.
        /// </summary>
        private Tuple<string, object> ParametrNaWartosc(ParametrWywolania p)
        {
            string wartLocalna = p.Wartosc;
            // Matches "{name}" only when it is not preceded by "{" and not followed by "}", so the
            // escapes "{{" and "}}" are skipped here and turned into single braces after
            // substitution.
            Regex r = new Regex(@"(^|[^\{])(?<podstawienie>\{(?<zmienna>\w*?)\})($|[^\}])");
            foreach (Match m in r.Matches(p.Wartosc))
            {
                if (m.Success)
                {
                    string nazwaZmiennej = m.Groups["zmienna"].Value;

                    // A reference to a name that no earlier action stored throws; substitution
                    // never yields an empty string.
                    if (!Zmienne.ContainsKey(nazwaZmiennej))
                    {
                        throw new System.Exception(string.Format("Odwolanie do nieznanej zmiennej: \"{0}\".", nazwaZmiennej));
                    }
                    
                    object wartZmiennej = Zmienne[nazwaZmiennej];

                    // When the whole trimmed value is one reference and the type is Undefined, the
                    // stored object is returned as it is, keeping its type: "{conn}" returns the
                    // connection object itself, not its text.
                    if (wartLocalna.Trim().Length == m.Length && p.TypWartosci == ETypWartosciParametru.Undefined)
                    {
                        return new Tuple<string, object>(p.Nazwa, wartZmiennej);
                    }

                    // Otherwise the value is inserted as text: with Zmienne["ver"] = 2,
                    // "v{ver}.zip" becomes "v2.zip".
                    wartLocalna = wartLocalna.Replace(m.Groups["podstawienie"].Value, wartZmiennej.ToString());
                }
            }
            wartLocalna = wartLocalna.Replace("{{", "{").Replace("}}", "}");

            switch (p.TypWartosci)
            {
                case ETypWartosciParametru.Boolean:
                    {
                        return new Tuple<string, object>(p.Nazwa, Boolean.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.Byte:
                    {
                        return new Tuple<string, object>(p.Nazwa, Byte.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.DateTime:
                    {
                        // DateTime and the integer types parse with the current culture; Decimal
                        // and Double use the invariant culture, so "1.5" always uses a dot as the
                        // decimal separator.
                        return new Tuple<string, object>(p.Nazwa, DateTime.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.Decimal:
                    {
                        return new Tuple<string, object>(p.Nazwa, Decimal.Parse(wartLocalna, CultureInfo.InvariantCulture));
                    }
                case ETypWartosciParametru.Double:
                    {
                        return new Tuple<string, object>(p.Nazwa, Double.Parse(wartLocalna, CultureInfo.InvariantCulture));
                    }
                case ETypWartosciParametru.Guid:
                    {
                        return new Tuple<string, object>(p.Nazwa, Guid.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.Int:
                    {
                        return new Tuple<string, object>(p.Nazwa, int.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.Long:
                    {
                        return new Tuple<string, object>(p.Nazwa, Int64.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.Short:
                    {
                        return new Tuple<string, object>(p.Nazwa, Int16.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.String:
                    {
                        return new Tuple<string, object>(p.Nazwa, wartLocalna);
                    }
                case ETypWartosciParametru.UInt:
                    {
                        return new Tuple<string, object>(p.Nazwa, UInt32.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.ULong:
                    {
                        return new Tuple<string, object>(p.Nazwa, UInt64.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.UShort:
                    {
                        return new Tuple<string, object>(p.Nazwa, UInt16.Parse(wartLocalna));
                    }
                case ETypWartosciParametru.Void:
                    {
                        return new Tuple<string, object>(p.Nazwa, null);
                    }
            }
            // An Undefined parameter that was not a single reference ends here with a null name,
            // which makes WywolajModul bind every parameter by position.
            return new Tuple<string, object>(null, null);
        }

        /// <summary>
        /// Maps the hive enum to the static root keys of the Registry class; an unknown value
        /// returns null, and the caller's first call on it then fails.
        /// </summary>
        private static Microsoft.Win32.RegistryKey PobierzUl(EUlRejestru eUl)
        {
            switch (eUl)
            {
                case EUlRejestru.HKLM:
                    {
                        return Registry.LocalMachine;
                    }
                case EUlRejestru.HKCU:
                    {
                        return Registry.CurrentUser;
                    }
                case EUlRejestru.HKU:
                    {
                        return Registry.Users;
                    }
                case EUlRejestru.HKCR:
                    {
                        return Registry.ClassesRoot;
                    }
                case EUlRejestru.HKCC:
                    {
                        return Registry.CurrentConfig;
                    }
            }
            return null;
        }

        /// <summary>
        /// A one-to-one mapping to the Win32 value kinds; an unmapped value throws.
        /// </summary>
        private static RegistryValueKind PobierzTypW32WartosciRejestru(ETypWartosciRejestru eTyp)
        {
            switch (eTyp)
            {
                case ETypWartosciRejestru.Binary:
                    {
                        return RegistryValueKind.Binary;
                    }
                case ETypWartosciRejestru.DWord:
                    {
                        return RegistryValueKind.DWord;
                    }
                case ETypWartosciRejestru.ExpandString:
                    {
                        return RegistryValueKind.ExpandString;
                    }
                case ETypWartosciRejestru.MultiString:
                    {
                        return RegistryValueKind.MultiString;
                    }
                case ETypWartosciRejestru.None:
                    {
                        return RegistryValueKind.None;
                    }
                case ETypWartosciRejestru.QWord:
                    {
                        return RegistryValueKind.QWord;
                    }
                case ETypWartosciRejestru.String:
                    {
                        return RegistryValueKind.String;
                    }
                case ETypWartosciRejestru.Unknown:
                    {
                        return RegistryValueKind.Unknown;
                    }
            }
            throw new System.Exception(string.Format("Nierozpoznana wartosc enumeracji: \"{0}\".", eTyp));
        }

        /// <summary>
        /// The reverse of PobierzTypW32WartosciRejestru; used when copying, moving or keeping the
        /// kind of an existing value.
        /// </summary>
        private static ETypWartosciRejestru PobierzTypWewnetrznyWartosciRejestru(RegistryValueKind eTyp)
        {
            switch (eTyp)
            {
                case RegistryValueKind.Binary:
                    {
                        return ETypWartosciRejestru.Binary;
                    }
                case RegistryValueKind.DWord:
                    {
                        return ETypWartosciRejestru.DWord;
                    }
                case RegistryValueKind.ExpandString:
                    {
                        return ETypWartosciRejestru.ExpandString;
                    }
                case RegistryValueKind.MultiString:
                    {
                        return ETypWartosciRejestru.MultiString;
                    }
                case RegistryValueKind.None:
                    {
                        return ETypWartosciRejestru.None;
                    }
                case RegistryValueKind.QWord:
                    {
                        return ETypWartosciRejestru.QWord;
                    }
                case RegistryValueKind.String:
                    {
                        return ETypWartosciRejestru.String;
                    }
                case RegistryValueKind.Unknown:
                    {
                        return ETypWartosciRejestru.Unknown;
                    }
            }
            throw new System.Exception(string.Format("Nierozpoznana wartosc enumeracji: \"{0}\".", eTyp));
        }

        /// <summary>
        /// Converts registry value text to the object SetValue expects.
        /// </summary>
        private static object PobierzWartoscRejestru(string wartosc, ETypWartosciRejestru eTyp)
        {
            switch (eTyp)
            {
                case ETypWartosciRejestru.Binary:
                {
                    // Each character becomes one ASCII byte, so "AB" gives a two-byte value.
                    ASCIIEncoding encoder = new ASCIIEncoding();
                    return encoder.GetBytes(wartosc);
                }
                case ETypWartosciRejestru.DWord:
                {
                    return int.Parse(wartosc);
                }
                case ETypWartosciRejestru.ExpandString:
                {
                    return wartosc;
                }
                case ETypWartosciRejestru.MultiString:
                {
                    // Items are split on commas with no trimming, so "a, b" gives "a" and " b".
                    return wartosc.Split(',');
                }
                case ETypWartosciRejestru.None:
                {
                    // None and Unknown both yield null.
                    return null;
                }
                case ETypWartosciRejestru.QWord:
                {
                    return Int64.Parse(wartosc);
                }
                case ETypWartosciRejestru.String:
                {
                    return wartosc;
                }
                case ETypWartosciRejestru.Unknown:
                {
                    return null;
                }
            }
            throw new System.Exception(string.Format("Nierozpoznana wartosc enumeracji: \"{0}\".", eTyp));
        }

        /// <summary>
        /// Recursive folder copy. A trailing separator is added to the destination so that plain
        /// concatenation with each entry name gives a valid path.
        /// </summary>
        public static void KopiujFolderPomocniczy(string zrodlowy, string docelowy)
        {
            if (docelowy[docelowy.Length - 1] != Path.DirectorySeparatorChar)
                docelowy += Path.DirectorySeparatorChar;

            if (!Directory.Exists(docelowy))
                Directory.CreateDirectory(docelowy);

            foreach (string zasob in Directory.GetFileSystemEntries(zrodlowy))
            {
                // Subfolders recurse with their own name appended; each call creates its
                // destination folder first.
                if (Directory.Exists(zasob))
                {
                    KopiujFolderPomocniczy(zasob, (docelowy + Path.GetFileName(zasob)));
                }
                if (File.Exists(zasob))
                {
                    // File.Copy does not overwrite, so a file already in the destination stops the
                    // copy with an exception partway through.
                    File.Copy(zasob, docelowy + Path.GetFileName(zasob));
                }
            }
        }

        /// <summary>
        /// Recursive key copy. The destination key is created if missing, then all values are
        /// copied and each subkey recurses with its name appended to both paths.
        /// </summary>
        private void KopiujKluczRejestruPomocniczy(RegistryKey ulZrodlowy, string sciezkaZrodlowa, RegistryKey ulDocelowy, string pelnaSciezkaDocelowa)
        {
            if (pelnaSciezkaDocelowa[pelnaSciezkaDocelowa.Length - 1] != '\\')
                pelnaSciezkaDocelowa += "\\";

            if (ulDocelowy.OpenSubKey(pelnaSciezkaDocelowa) == null)
                ulDocelowy.CreateSubKey(pelnaSciezkaDocelowa);

            RegistryKey rejestrZrodlowy = ulZrodlowy.OpenSubKey(sciezkaZrodlowa);
            RegistryKey rejestrDocelowy = ulDocelowy.OpenSubKey(pelnaSciezkaDocelowa, true);

            foreach (string zasob in rejestrZrodlowy.GetValueNames())
            {
                // Values are written with the overload that infers the kind from the .NET type of
                // the value read.
                rejestrDocelowy.SetValue(zasob, rejestrZrodlowy.GetValue(zasob));
            }

            foreach (string zasob in rejestrZrodlowy.GetSubKeyNames())
            {
                KopiujKluczRejestruPomocniczy(ulZrodlowy, sciezkaZrodlowa + @"\" + zasob, ulDocelowy, pelnaSciezkaDocelowa + @"\" + zasob);
            }

            rejestrZrodlowy.Close();
            rejestrDocelowy.Close();
        }

        private void ZapiszStanInstalacjiUslugi(ListDictionary stan, string nazwaUslugi)
        {
            // The state file is "<installation root>\Dane aktualizatora\<service>.bin"; the folder
            // is created on first use.
            string folderUsług = Path.Combine(fSciezkaFolderuInstalacji, "Dane aktualizatora");

            if (!Directory.Exists(folderUsług))
            {
                Directory.CreateDirectory(folderUsług);
            }

            // FileMode.Create replaces the state left by an earlier install of a service with the
            // same name.
            var fileStream = new FileStream(Path.Combine(folderUsług, nazwaUslugi + ".bin"), FileMode.Create);
            BinaryFormatter bf1 = new BinaryFormatter();
            // The ListDictionary filled by Install is written with BinaryFormatter;
            // OdczytajStanInstalacjiUslugi reads it back in the same format.
            bf1.Serialize(fileStream, stan);
            fileStream.Close();
        }

        private ListDictionary OdczytajStanInstalacjiUslugi(string nazwaUslugi)
        {
            string folderUsług = Path.Combine(fSciezkaFolderuInstalacji, "Dane aktualizatora");

            // Opening with FileMode.Open throws if no state was saved for this name.
            var fileStream = new FileStream(Path.Combine(folderUsług, nazwaUslugi + ".bin"), FileMode.Open);
            BinaryFormatter bf1 = new BinaryFormatter();
            // The as cast yields null when the stored object is not a ListDictionary, which
            // OdinstalujUsluge takes as nothing to uninstall.
            return bf1.Deserialize(fileStream) as ListDictionary;
        }
        #endregion
    }
}
