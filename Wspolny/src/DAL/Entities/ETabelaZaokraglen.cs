/*
 * Header with the same shape as ETabelaMarzowa: its Interwaly list of ETabelaZaokraglenInterwal is
 * created empty in the constructor, and each row's TabelaZaokraglen must be set separately.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    public class ETabelaZaokraglen
    {
        public ETabelaZaokraglen()
        {
            Interwaly = new List<ETabelaZaokraglenInterwal>();
        }

        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int? IDZEWN { get; set; }
        public virtual int IDSYS { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual DateTime DTUTW { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? POSLP { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual IList<ETabelaZaokraglenInterwal> Interwaly { get; set; }
    }
}
