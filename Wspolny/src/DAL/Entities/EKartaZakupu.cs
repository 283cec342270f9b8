/*
 * Maps a purchase card row and links it to the financial document it belongs to.
 */
namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Purchase card (KZAK) with its document (IDDOKF).
    /// </summary>
    public class EKartaZakupu
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual int BUFOR { get; set; }
        /// <summary>
        /// Deleted flag with the ENaglowekSys values 0 and 1.
        /// </summary>
        public virtual int WSKUS { get; set; }
        public virtual int EMPTY { get; set; }
        public virtual double VATSP { get; set; }
        public virtual double CSABR { get; set; }
        /// <summary>
        /// Holds the document object rather than the IDDOKF number, so its columns are reached
        /// through this reference.
        /// </summary>
        public virtual EDokFinansowy Dokument { get; set; }
    }
}
