namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Drug data of a local product (LEKI), joined to TOWR on IDFIRM and IDTOWR.
    /// </summary>
    public class ELeki
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual double CENUD { get; set; }
    }
}
