/*
 * Maps the columns of a financial document row, together with its amount rows. Every member is
 * virtual, so a generated subclass can override them.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Financial document (DOKF); only the columns the DAOs read.
    /// </summary>
    public class EDokFinansowy
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDDEDF { get; set; }
        public virtual int IDDOST { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual string SYMZR { get; set; }
        public virtual string TYPWS { get; set; }
        public virtual int TYPKH { get; set; }
        public virtual int TPGEN { get; set; }
        /// <summary>
        /// Buffer flag of the row, kept as an int rather than a bool.
        /// </summary>
        public virtual int BUFOR { get; set; }
        /// <summary>
        /// Deleted flag; ENaglowekSys gives 0 for not deleted and 1 for deleted.
        /// </summary>
        public virtual int WSKUS { get; set; }
        public virtual DateTime DATAU { get; set; }
        public virtual DateTime DATAS { get; set; }
        public virtual double ZPPOZ { get; set; }
        /// <summary>
        /// No initializer, so this is null on a new instance until it is set.
        /// </summary>
        public virtual IList<EDokFinansoweKwoty> Kwoty { get; set; }
    }
}
