namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Purchase correction (KORZ): IDTOW1 is the product before the correction, IDTOW2 after it.
    /// </summary>
    public class EKorektaZakupu
    {
        public virtual int ID { get; set; }
        public virtual int IDTOW1 { get; set; }
        public virtual int IDTOW2 { get; set; }
        public virtual EDokFinansowy Dokument { get; set; }
    }
}
