/*
 * Record with scalar fields and two navigation properties, Promocja and Grupa, that hold whole
 * objects rather than ids; nothing here ties them to any id field.
 */
namespace Wspolny.DAL.Entities
{
    public class EPromocjaGrupa
    {
        public virtual int ID { get; set; }
        public virtual int IDFirm { get; set; }
        /// <summary>
        /// IDTOWR and IDKLAS are int?, so either may be empty. KROTN is decimal and holds exact
        /// fractional values.
        /// </summary>
        public virtual int? IDTOWR { get; set; }
        public virtual int? IDKLAS { get; set; }
        public virtual int RODZJ { get; set; }
        public virtual decimal KROTN { get; set; }
        public virtual int WSNEG { get; set; }
        public virtual string WRTXT { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual int IDCTOWR { get; set; }
        public virtual string BLOZ7 { get; set; }
        public virtual EPromocja Promocja {  get; set; }
        public virtual EGrupaNaglowek Grupa { get; set; }
    }
}
