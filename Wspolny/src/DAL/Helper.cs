using Wspolny.DAL.DAO;
using Wspolny.Pomocnicze;

namespace Wspolny.DAL
{
    /// <summary>
    /// Values shared by the DAOs.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// System id of this system's rows (IDSYS = 65 in the DAOs' own SQL).
        /// </summary>
        public const int cIdentyfikatorLanlaVex = 65;

        /// <summary>
        /// Source system of suggestions that came from the central (ESugestia: Centralny=1, Lokalny=2).
        /// </summary>
        public const int cIdentyfikatorLanlaVex_Sugestie = 1;

        /// <summary>
        /// The firm id is the id of the retail point, as the DAOs filtering by IDFIRM read it.
        /// </summary>
        public static int DajIDFirmy()
        {
            using (var dao = new DAOInfoPunktuDetalicznego())
                return dao.DajInfo().Id;
        }

        public static int TimeToInt_AOW(this System.DateTime aCzas) => KonwerterZasobow.TimeToInt(aCzas);
    }
}
