namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Zarejestrowane w KT magazyny danej firmy.
    /// </summary>
    public class EMagazyn
    {
        /// <summary>
        /// Minimal projection holding id, company and name only.
        /// </summary>
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual string NAZWA { get; set; }
    }
}
