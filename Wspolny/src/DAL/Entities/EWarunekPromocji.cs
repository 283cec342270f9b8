/*
 * Entity holding one Promocja reference, three parallel Od/Do pairs of different types (string,
 * float? and DateTime?) and several optional IDs. The class does not check that any pair is filled
 * or ordered.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EWarunekPromocji
    {
        public virtual int ID { get; set; }
        /// <summary>
        /// Spelled IDFirm here, unlike IDFIRM in other entities, so mapping between entities by
        /// name will not match it.
        /// </summary>
        public virtual int IDFirm { get; set; }
        public virtual EPromocja Promocja { get; set; }
        public virtual int IdCentralneWarunku { get; set; }
        public virtual int RodzajWarunku { get; set; }
        public virtual string TekstOd { get; set; }
        public virtual string TekstDo { get; set; }
        public virtual float? LiczbaOd { get; set; }
        public virtual float? LiczbaDo { get; set; }
        public virtual DateTime? DataOd { get; set; }
        public virtual DateTime? DataDo { get; set; }
        public virtual int WskaznikNegacji { get; set; }
        public virtual int? IdLokalneTowaru { get; set; }
        public virtual int? IdLokalneGrupy { get; set; }
        public virtual int? IdCentralne { get; set; }
        public virtual string BLOZ07 { get; set; }
        public virtual int? IDPCKT { get; set; }
        public virtual int? IDDOST { get; set; }
        public virtual int? IDCDOST { get; set; }
    }
}
