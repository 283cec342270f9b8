/*
 * Maps a promotion header row with the list of its conditions and one nested enum for the kind of
 * condition.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Promotion header (PRMN) with its conditions.
    /// </summary>
    public class EPromocja
    {
        public enum ERodzajWarunkuPromocji
        {
            /// <summary>
            /// The only kind named here; its value is 1.
            /// </summary>
            KategoriaPacjenta = 1
        }

        public virtual int ID { get; set; }
        public virtual int IDFirm { get; set; }
        public virtual int IDPromocjiCentralny { get; set; }
        public virtual int IdentyfikatorSystemu { get; set; }
        /// <summary>
        /// Active flag kept as an int, not a bool.
        /// </summary>
        public virtual int CzyAktywna { get; set; }
        public virtual DateTime DataKonca { get; set; }
        public virtual int MiejsceSprawdzaniaWarunkow { get; set; }
        /// <summary>
        /// Null on a new instance until it is assigned.
        /// </summary>
        public virtual IList<EWarunekPromocji> ListaWarunkiPromocji { get; set; }
    }
}
