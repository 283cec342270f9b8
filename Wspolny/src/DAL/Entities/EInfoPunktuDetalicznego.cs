namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// The retail point; its Id is the firm id (IDFIRM) of the DAOs. The two versions are filled in by DAOInfoPunktuDetalicznego.
    /// </summary>
    public class EInfoPunktuDetalicznego
    {
        public virtual int Id { get; set; }
        public virtual string WersjaBazy { get; set; }
        public virtual string WersjaProgramuAptecznego { get; set; }
    }
}
