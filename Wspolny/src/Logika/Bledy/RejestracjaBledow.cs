/*
 * Writes an exception, and optionally its chain of inner exceptions, to the client log as message
 * id 2, and swallows any failure, including a bad configuration value.
 */
using System;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Logika.Konfiguracja;
using Wspolny.Zasoby;

namespace Wspolny.Logika.Bledy
{
	using Bledy = Wspolny.Zasoby.Bledy;
	public class RejestracjaBledow
	{
		public static void ZapiszWyjatekWDzienniku(Exception aWyjatek, bool aZapisWyjWewn = true, TypZdarzeniaLog aTypZdarzenia = TypZdarzeniaLog.Blad, bool aSprawdzKonfig = false, bool PrzeslijRaport = false)
		{
			try
			{
				// When the check is requested, nothing is logged if WlaczRejBledow converts to
				// false.
				if (aSprawdzKonfig && !System.Convert.ToBoolean(ManagerKonfiguracji.DajInstancje().KonfigUsluga.WlaczRejBledow))
					return;

				DziennikZdarzenKlientaKom lDziennik = ManagerDziennikow.DajDziennikKlienta();
				lDziennik.DodajFormat(aTypZdarzenia, 2, Bledy.BladOpisWyjatku, aWyjatek.Source, aWyjatek.Message, aWyjatek.StackTrace);
				Exception lWyjatekWew = aWyjatek.InnerException;
				// Each inner exception adds a marker line and then a description, so an exception
				// with two nested inner ones yields five entries.
				while (lWyjatekWew != null && aZapisWyjWewn != false)
				{
					lDziennik.Dodaj(aTypZdarzenia, 2, Bledy.BladWewnetrzny);
					lDziennik.DodajFormat(aTypZdarzenia, 2, Bledy.BladOpisWyjatku, lWyjatekWew.Source, lWyjatekWew.Message, lWyjatekWew.StackTrace);
					lWyjatekWew = lWyjatekWew.InnerException;
				}
			}
			catch
			{
			}
		}
	}
}
