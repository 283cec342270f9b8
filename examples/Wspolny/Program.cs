using System;
using System.IO;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Logika.Konfiguracja;

// Loads Konfiguracja.XML beside the program (made from KonfDomyslne on first run), changes the
// server polling interval, saves it and writes one event to the client's log.
class Program
{
    static void Main(string[] args)
    {
        ManagerKonfiguracji mk = ManagerKonfiguracji.DajInstancje();
        mk.OdczytajKonfiguracje();
        Console.WriteLine("Interwał odpytywania serwera: " + mk.KonfigUsluga.InterOdpytSerwer);

        mk.KonfigUsluga.InterOdpytSerwer = args.Length > 0 ? args[0] : "120";
        mk.ZapiszKonfiguracje();
        Console.WriteLine("Zapisano: " + mk.KonfigUsluga.InterOdpytSerwer);
        string plik = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Konfiguracja.XML");
        foreach (string linia in File.ReadAllLines(plik))
            if (linia.Contains("Haslo>"))
                Console.WriteLine("W pliku: " + linia.Trim());

        DziennikZdarzenKlientaKom dziennik = ManagerDziennikow.DajDziennikKlienta();
        dziennik.DodajFormat(TypZdarzeniaLog.Informacja, 1, "Interwał odpytywania serwera zmieniony na {0}", mk.KonfigUsluga.InterOdpytSerwer);
        Console.WriteLine("Dziennik: " + dziennik.ZapisywaczTekstowy.NazwaPliku + ", " + dziennik.ZapisywaczXML.NazwaPliku);
        dziennik.ZapisywaczTekstowy.Wylacz();
        dziennik.ZapisywaczXML.Wylacz();
    }
}
