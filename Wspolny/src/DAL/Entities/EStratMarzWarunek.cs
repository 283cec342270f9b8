/*
 * Entity that sits between EStratMarzNaglowek and EStratMarzPozycja. It points up to one header
 * through Naglowek and holds its own Pozycje list, which the constructor creates empty so it is
 * non-null on a new instance.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    public class EStratMarzWarunek
    {
        public EStratMarzWarunek()
        {
            Pozycje = new List<EStratMarzPozycja>();
        }

        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int? TYPWR { get; set; }
        public virtual int? POZLP { get; set; }
        public virtual int? AKTYW { get; set; }
        /// <summary>
        /// DATOD and DATDO are DateTime?, like the header's pair, while DGAKT is required.
        /// </summary>
        public virtual System.DateTime? DATOD { get; set; }
        public virtual System.DateTime? DATDO { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? CANCP { get; set; }
        public virtual EStratMarzNaglowek Naglowek { get; set; }
        public virtual IList<EStratMarzPozycja> Pozycje { get; set; }
    }
}
