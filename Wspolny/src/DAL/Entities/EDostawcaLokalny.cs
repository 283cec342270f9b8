/*
 * Flat record of identifiers and string fields with no logic. IDCDOST is a non-nullable int here
 * and reads 0 when unset, while ELokalnaBazaDostawcow declares the same name as int?, so copying
 * from there needs a null check first.
 */
namespace Wspolny.DAL.Entities
{
    public class EDostawcaLokalny
    {
        public virtual int ID { get; set; }
        public virtual string KODHR { get; set; }
        public virtual int IDCDOST { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string NAZWU { get; set; }
        public virtual string NRNIP { get; set; }
        public virtual string REGON { get; set; }
        public virtual string KONCS { get; set; }
        public virtual string REJP2 { get; set; }
        public virtual string MIAST { get; set; }
        public virtual string ULICA { get; set; }
        public virtual string NRLOK { get; set; }
        public virtual string NRDOM { get; set; }
        public virtual string KDPCZ { get; set; }
    }
}
