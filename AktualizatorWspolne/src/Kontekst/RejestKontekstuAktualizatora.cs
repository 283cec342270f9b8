/*
 * Stores the update context under an Aktualizator key below HKEY_LOCAL_MACHINE\SOFTWARE and reads
 * it back. Folders, protocol and client key are values of that key, and the servers sit in a
 * Serwery subkey. Each system gets its own subkey under Systemy, holding the version, the database
 * type, an optional InformacjeWersjiSystemu subkey and a Komponenty subkey of numeric values.
 * Wczytaj expects the layout that Zapisz produces, and a missing key or value makes it throw.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using UslugaAktualizacji;

namespace AktualizatorWspolne.Kontekst
{
    /// <summary>
    /// Utrwalacz kontekstu aktualizatora w rejestrach Windows
    /// </summary>
    public class RejestKontekstuAktualizatora : IUtrwalaczKontekstuAktualizatora
    {
        /// <summary>
        /// Utrwala podany kontekst aktualizatora
        /// </summary>
        /// <param name="kontekst">Kontekst do utrwalenia</param>
        public void Zapisz(KontekstAktualizatora kontekst)
        {
            // Opened writable, which needs rights to change HKEY_LOCAL_MACHINE; CreateSubKey then
            // opens each key below, or creates it when it is absent.
            RegistryKey lmLocalMachine = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
            RegistryKey lmMitaria = lmLocalMachine.CreateSubKey("Mitaria");
            RegistryKey lmMitariaUsl = lmMitaria.CreateSubKey("Aktualizator");

            // SetValue rejects a null value, so every string written here, including the folders,
            // the protocol and the main server, must be set.
            lmMitariaUsl.SetValue("KatalogRoboczy", kontekst.KatalogRoboczy);
            lmMitariaUsl.SetValue("KatalogTymczasowy", kontekst.KatalogTymczasowy);
            lmMitariaUsl.SetValue("KatalogInstalacji", kontekst.KatalogInstalacji);
            lmMitariaUsl.SetValue("KatalogPobierania", kontekst.KatalogPobierania);
            lmMitariaUsl.SetValue("ProtokolKomunikacyjny", kontekst.ProtokolKomunikacyjny);
            // Stored as a DWORD so that Wczytaj can unbox it straight to int.
            lmMitariaUsl.SetValue("KwId", kontekst.KwId, RegistryValueKind.DWord);
            RegistryKey lmMitariaUslSerwery = lmMitariaUsl.CreateSubKey("Serwery");
            lmMitariaUslSerwery.SetValue("Glowny", kontekst.GlownySerwer);
            // A multi-string value keeps the additional servers in their list order.
            lmMitariaUslSerwery.SetValue("Dodatkowe", kontekst.SerweryDodatkowe.ToArray(), RegistryValueKind.MultiString);
            lmMitariaUslSerwery.Close();

            RegistryKey lmMitariaUslSystemy = lmMitariaUsl.CreateSubKey("Systemy");
            // Keys and values are only created or overwritten here, never deleted, so a system or
            // component dropped from the context since an earlier save stays in the registry and
            // Wczytaj returns it again.
            foreach (string nazwaSys in kontekst.Systemy.Keys)
            {
                // Registry key names ignore letter case, so systems named Abc and ABC end up in
                // one subkey.
                RegistryKey lmMitariaUslSystem = lmMitariaUslSystemy.CreateSubKey(nazwaSys);
                //Wersja
                lmMitariaUslSystem.SetValue("Wersja", kontekst.Systemy[nazwaSys].Wersja.ToString());
                // Stored by enum member name, the form that Enum.Parse in Wczytaj expects.
                lmMitariaUslSystem.SetValue("TypBazyDanych", kontekst.Systemy[nazwaSys].TypBazyDanych.ToString());
                //InformacjeWersjiSystemu
                InformacjeKonfiguracjiSystemu konfiguracjaSystemu = kontekst.Systemy[nazwaSys].KonfiguracjaSystemu;
                if (konfiguracjaSystemu != null)
                {
                    RegistryKey lmMitariaUslSystemKonfiguracja = lmMitariaUslSystem.CreateSubKey("InformacjeWersjiSystemu");
                    lmMitariaUslSystemKonfiguracja.SetValue("FolderMitaria", konfiguracjaSystemu.FolderMitaria);
                    lmMitariaUslSystemKonfiguracja.SetValue("FolderInstalacji", konfiguracjaSystemu.FolderInstalacji);
                    lmMitariaUslSystemKonfiguracja.SetValue("NazwaPliku", konfiguracjaSystemu.NazwaPliku);
                    lmMitariaUslSystemKonfiguracja.SetValue("ElementGlowny", konfiguracjaSystemu.ElementGlowny);
                    lmMitariaUslSystemKonfiguracja.SetValue("ElementWersji", konfiguracjaSystemu.ElementWersji);
                    lmMitariaUslSystemKonfiguracja.Close();
                }
                //AdresyKwKomponentow
                RegistryKey lmMitariaUslSystemKomponenty = lmMitariaUslSystem.CreateSubKey("Komponenty");
                foreach (string klucz in kontekst.Systemy[nazwaSys].AdresyKwKomponentow.Keys)
                {
                    // An int value is stored as a DWORD, which Wczytaj casts back to int.
                    lmMitariaUslSystemKomponenty.SetValue(klucz, kontekst.Systemy[nazwaSys].AdresyKwKomponentow[klucz]);
                }
                lmMitariaUslSystemKomponenty.Close();

                lmMitariaUslSystem.Close();
            }
            lmMitariaUslSystemy.Close();
            lmMitariaUsl.Close();
            lmMitaria.Close();
            lmLocalMachine.Close();
        }

        /// <summary>
        /// Odczytuje podany kontekst Aktualizatora
        /// </summary>
        /// <returns>Odczytany kontekst</returns>
        public KontekstAktualizatora Wczytaj()
        {
            var aplikacja = new KontekstAktualizatora();
            // This opens SOFTWARE read-only, since it only reads; any missing key
            // returns null, and the next call then throws.
            RegistryKey lmLocalMachine = Registry.LocalMachine.OpenSubKey("SOFTWARE");
            RegistryKey lmMitaria = lmLocalMachine.OpenSubKey("Mitaria");
            RegistryKey lmMitariaUsl = lmMitaria.OpenSubKey("Aktualizator");

            aplikacja.KatalogRoboczy = lmMitariaUsl.GetValue("KatalogRoboczy") as string;
            aplikacja.KatalogTymczasowy = lmMitariaUsl.GetValue("KatalogTymczasowy") as string;
            aplikacja.KatalogInstalacji = lmMitariaUsl.GetValue("KatalogInstalacji") as string;
            aplikacja.KatalogPobierania = lmMitariaUsl.GetValue("KatalogPobierania") as string;
            aplikacja.ProtokolKomunikacyjny = lmMitariaUsl.GetValue("ProtokolKomunikacyjny") as string;
            // The cast needs a DWORD value; a missing KwId gives null and the unboxing throws.
            aplikacja.KwId = (int)lmMitariaUsl.GetValue("KwId");
            RegistryKey lmMitariaUslSerwery = lmMitariaUsl.OpenSubKey("Serwery");
            aplikacja.GlownySerwer = lmMitariaUslSerwery.GetValue("Glowny") as string;
            // A multi-string value comes back as a string array; if the value is missing, the cast
            // gives null and AddRange throws.
            aplikacja.SerweryDodatkowe.AddRange(lmMitariaUslSerwery.GetValue("Dodatkowe") as IEnumerable<string>);
            lmMitariaUslSerwery.Close();

            RegistryKey lmMitariaUslSystemy = lmMitariaUsl.OpenSubKey("Systemy");
            // Each subkey of Systemy becomes one system, named after the subkey.
            foreach (string nazwaSys in lmMitariaUslSystemy.GetSubKeyNames())
            {
                RegistryKey lmMitariaUslSystem = lmMitariaUslSystemy.OpenSubKey(nazwaSys);
                var informacjeSystemu = new InformacjeSystemu();
                informacjeSystemu.Wersja = WersjaWewnetrzna.ZeStringa(lmMitariaUslSystem.GetValue("Wersja") as string);
                // TypBazyDanych must hold a member name; a missing or unknown value makes
                // Enum.Parse throw.
                informacjeSystemu.TypBazyDanych = (ETypBazyDanych)Enum.Parse(typeof(ETypBazyDanych), lmMitariaUslSystem.GetValue("TypBazyDanych") as string);
                // The subkey is written only for a system with a configuration; without it
                // KonfiguracjaSystemu stays null.
                RegistryKey lmMitariaUslSystemKonfiguracja = lmMitariaUslSystem.OpenSubKey("InformacjeWersjiSystemu");
                if (lmMitariaUslSystemKonfiguracja != null)
                {
                    informacjeSystemu.KonfiguracjaSystemu = new InformacjeKonfiguracjiSystemu()
                    {
                        FolderMitaria = lmMitariaUslSystemKonfiguracja.GetValue("FolderMitaria") as string,
                        FolderInstalacji = lmMitariaUslSystemKonfiguracja.GetValue("FolderInstalacji") as string,
                        NazwaPliku = lmMitariaUslSystemKonfiguracja.GetValue("NazwaPliku") as string,
                        ElementGlowny = lmMitariaUslSystemKonfiguracja.GetValue("ElementGlowny") as string,
                        ElementWersji = lmMitariaUslSystemKonfiguracja.GetValue("ElementWersji") as string
                    };
                    lmMitariaUslSystemKonfiguracja.Close();
                }
                // Zapisz always creates Komponenty, even when it is empty; without it,
                // GetValueNames is called on null and throws.
                RegistryKey lmMitariaUslSystemKomponenty = lmMitariaUslSystem.OpenSubKey("Komponenty");
                foreach (string klucz in lmMitariaUslSystemKomponenty.GetValueNames())
                {
                    // Each component value must be a DWORD for the int cast to succeed.
                    informacjeSystemu.AdresyKwKomponentow.Add(klucz, (int)lmMitariaUslSystemKomponenty.GetValue(klucz));
                }
                aplikacja.Systemy.Add(nazwaSys, informacjeSystemu);
                lmMitariaUslSystemKomponenty.Close();
                lmMitariaUslSystem.Close();
            }
            lmMitariaUslSystemy.Close();
            lmMitariaUsl.Close();
            lmMitaria.Close();
            lmLocalMachine.Close();

            return aplikacja;
        }
    }
}
