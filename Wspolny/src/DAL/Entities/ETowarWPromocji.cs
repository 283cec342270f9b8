/*
 * Record with one navigation property, Promocja, three int? ids that may each be empty, and a
 * string BLOZ07. The empty constructor keeps new ETowarWPromocji() compiling if other constructors
 * are added.
 */
namespace Wspolny.DAL.Entities
{
    public class ETowarWPromocji
    {
        public virtual int ID { get; set; }
        public virtual int IDFirm { get; set; }
        public virtual EPromocja Promocja { get; set; }
        public virtual int? IdLokalneTowaru { get; set; }
        public virtual int? IdCentralneTowaru { get; set; }
        public virtual int? IdLokalneGrupy { get; set; }
        public virtual int Rodzaj { get; set; }
        public virtual int WskaznikNegacji { get; set; }
        public virtual int IdCentralneWarunku { get; set; }
        public virtual string BLOZ07 { get; set; }

        public ETowarWPromocji() { }
    }
}
