/*
 * History row that holds text in OPISK and binary data in OPISD side by side. Its two required
 * DateTime values, DGAKT and DGMOD, default to DateTime.MinValue if never set.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class ETowarLokHistoria
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual int IDPERS { get; set; }
        public virtual int AKCJA { get; set; }
        public virtual string OPISK { get; set; }
        public virtual byte[] OPISD { get; set; }
        public virtual int IDAPP { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual DateTime DGMOD { get; set; }
    }
}
