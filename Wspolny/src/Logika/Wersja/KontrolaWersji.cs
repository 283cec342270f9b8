using System;
using System.Diagnostics;
using System.IO;
using Wspolny.Komunikaty;
using Wspolny.Zasoby;

namespace Wspolny.Logika.Wersja
{
    /// <summary>
    /// Versions of the environment's files (KonfDomyslne.KonfigPlikiAplikacji) beside this assembly.
    /// </summary>
    public class KontrolaWersji
    {
        /// <summary>
        /// Files that are not there are left out of the list.
        /// </summary>
        public static WersjaPlikowSrodowiska DajWersjePlikowSrodowiska()
        {
            var wynik = new WersjaPlikowSrodowiska();
            string katalog = Path.GetDirectoryName(new Uri(typeof(KontrolaWersji).Assembly.CodeBase).LocalPath);
            foreach (string nazwa in KonfDomyslne.KonfigPlikiAplikacji.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string sciezka = Path.Combine(katalog, nazwa.Trim());
                if (!File.Exists(sciezka))
                    continue;
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(sciezka);
                wynik.WykazAssembly.Add(new DaneWersjiAssembly { Nazwa = nazwa.Trim(), WersjaPliku = info.FileVersion, NrWydania = info.ProductVersion });
            }
            return wynik;
        }

        /// <summary>
        /// The highest file version of the environment, or null when no file has one.
        /// </summary>
        public static string DajWersjeSrodowiska()
        {
            string wynik = null;
            foreach (DaneWersjiAssembly plik in DajWersjePlikowSrodowiska().WykazAssembly)
                wynik = DajWyzsza(wynik, plik.WersjaPliku);
            return wynik;
        }

        /// <summary>
        /// The higher of two version texts; a text that is not a version loses, and null comes back
        /// when neither is one.
        /// </summary>
        public static string DajWyzsza(string aWersja1, string aWersja2)
        {
            Version w1, w2;
            bool jest1 = Version.TryParse(aWersja1, out w1);
            bool jest2 = Version.TryParse(aWersja2, out w2);
            if (jest1 && jest2)
                return w1 >= w2 ? aWersja1 : aWersja2;
            return jest1 ? aWersja1 : jest2 ? aWersja2 : null;
        }
    }
}
