/*
 * Extends the OsozEdiDostawca record with four extra properties and overrides ToString to give a
 * short label.
 */
using System;
using Osoz.Edi.Wspolne;

namespace Osoz.Edi.Kartoteki.Dostawcy
{
    public class OsozEdiDostawcaRozszerzony : OsozEdiDostawca
    {
        //Id w LKD
        public int IdDostawcyLkd { get; set; }

        public string IdRejMedyczny { get; set; }

        public int? IdDostawcyCentralnego { get; set; }

        public int? WskaznikUsuniecia { get; set; }

        public override string ToString()
        {
            // Builds a tab-separated label; for example, IdDostawcy 5 and Nazwa X give "[5]", a
            // tab, then "X".
            return String.Format("[{0}]\t{1}", IdDostawcy, Nazwa);
        }
    }
}
