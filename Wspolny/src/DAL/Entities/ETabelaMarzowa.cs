/*
 * Table entity that owns a list of ETabelaMarzowaInterwal rows, each pointing back through
 * TabelaMarzowa. The constructor creates the list empty, and adding a row does not set that row's
 * back reference.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    public class ETabelaMarzowa
    {
        public ETabelaMarzowa()
        {
            Interwaly = new List<ETabelaMarzowaInterwal>();
        }

        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual int? POSLP { get; set; }
        public virtual int? IDZEWN { get; set; }
        public virtual int IDSYS { get; set; }
        public virtual DateTime DTUTW { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? TYPTB { get; set; }
        public virtual IList<ETabelaMarzowaInterwal> Interwaly { get; set; }
    }
}
