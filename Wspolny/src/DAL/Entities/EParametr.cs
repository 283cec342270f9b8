using System;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Program parameter (PARM). TYPCS is null for a local parameter; idents ending in "CS" are central.
    /// </summary>
    public class EParametr
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int FNFIRM { get; set; }
        public virtual int IDPERS { get; set; }
        public virtual int NRSTN { get; set; }
        public virtual string IDENT { get; set; }
        public virtual string WARTP { get; set; }
        public virtual int? TYPCS { get; set; }
        public virtual string INFOR { get; set; }
        public virtual string OPRCN { get; set; }
        public virtual DateTime DGAKT { get; set; }
    }
}
