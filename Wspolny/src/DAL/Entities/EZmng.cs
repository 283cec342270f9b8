/*
 * Record that owns a list of EZmpz objects in Pozycje. It also carries a Dost reference to an
 * ELokalnaBazaDostawcow and the plain int IDDOST, which this class does not keep in step with
 * Dost. IDDCEN is int?, so it may be empty.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    public class EZmng
    {
        public virtual int ID { get; set; }
        public virtual ELokalnaBazaDostawcow Dost { get; set; }
        public virtual int Idfirm { get; set; }
        public virtual int IDDOST { get; set; }
        public virtual int? IDDCEN { get; set; }
        public virtual int Idpers { get; set; }
        public virtual int Typzm { get; set; }
        public virtual int Stats { get; set; }
        public virtual DateTime Dgakt { get; set; }
        public virtual DateTime Datzm { get; set; }
        public virtual int GDZZM { get; set; }
        public virtual string SYMZM { get; set; }
        public virtual string UWAGI { get; set; }
        public virtual string NZPLK { get; set; }
        public virtual string GIDNZ { get; set; }
        public virtual DateTime? DATAW { get; set; }
        public virtual string Idzewn { get; set; }
        public virtual int? IDPTNG { get; set; }
        public virtual int? BZPSD { get; set; }
        public virtual int IDMAGZ { get; set; }
        public virtual int? IDTELE { get; set; }
        public virtual int? TARGO { get; set; }
        public virtual int? Wskus { get; set; }
        public virtual string NGUID { get; set; }
        public virtual DateTime? DATAR { get; set; }
        public virtual DateTime? DATBR { get; set; }
        public virtual int? IDSYS { get; set; }
        public virtual int? IDKSC { get; set; }
        public virtual IList<EZmpz> Pozycje { get; set; }

        /// <summary>
        /// The constructor sets Pozycje to an empty List&lt;EZmpz&gt;, so items can be added to a
        /// new instance without a null check. The public setter can still replace the list,
        /// including with null.
        /// </summary>
        public EZmng()
        {
            Pozycje = new List<EZmpz>();
        }
    }
}
