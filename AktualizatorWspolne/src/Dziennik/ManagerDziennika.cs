/*
 * Creates the single shared log on first request, which also clears old log files, and returns
 * that same instance afterwards.
 */
namespace AktualizatorWspolne.Dziennik
{
    public class ManagerDziennika
    {
        private static DziennikZdarzen fDziennik;

        public static DziennikZdarzen PobierzDziennik()
        {
            if (fDziennik == null)
            {
                fDziennik = new DziennikZdarzenAktualizatora();
            }
            return fDziennik;
        }
    }
}
