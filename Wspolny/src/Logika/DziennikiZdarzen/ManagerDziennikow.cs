/*
 * Creates the client log on the first request, reads its configuration once, and returns that same
 * instance on every later call.
 */
namespace Wspolny.Logika.DziennikiZdarzen
{
	public class ManagerDziennikow
	{
		private static DziennikZdarzenKlientaKom fDziennikKlienta = null;

		public static DziennikZdarzenKlientaKom DajDziennikKlienta()
        {
			if (fDziennikKlienta == null)
            { 
                fDziennikKlienta = new DziennikZdarzenKlientaKom();
				fDziennikKlienta.OdczytajKonfiguracje();
			}

            return fDziennikKlienta;
        }
    }
}
