/*
 * A flat row of virtual properties mixing decimal amounts, int keys and codes, strings and one
 * date. Several names match SprzedazHistorycznaDTO with wider types here: WSRDS, TYPSP, BRWRC and
 * NRUMD are int here but byte there, and NRREC is int here but short there, so copying values back
 * needs narrowing casts.
 */
using System;
using System.Xml.Serialization;


namespace Wspolny.DAL.DTO
{
    public class SprzedazRaportKasowyDTO
    {
       public virtual int ID_PORZ { get;  set; }

       public virtual decimal ZPLCL { get;  set; }

       public virtual decimal WRTMR { get;  set; }

        public virtual decimal TAXAL { get; set; }

        public virtual decimal CENAD { get; set; }

        public virtual int WSKUS { get; set; }

        public virtual decimal ILOSP { get; set; }

        public virtual DateTime DATSP { get; set; }

        public virtual int NRKLN { get; set; }

        public virtual int NRREC { get; set; }

        public virtual int BRWRC { get; set; }

        public virtual int NRUMD { get; set; }

        public virtual int IDTOWR { get; set; }

        /// <summary>
        /// ODPLT and UPRAW have no length checks here, unlike the single-character rule they follow
        /// in SprzedazHistorycznaDTO.
        /// </summary>
        public virtual string ODPLT { get; set; }

        public virtual int TYPSP { get; set; }

        public virtual int WSRDS { get; set; }

        public virtual string UPRAW { get; set; }

        public virtual int IMPDC { get; set; }

        public virtual string WSFIS { get; set; }

        public virtual int IDDOKF { get; set; }

        public virtual int TPVAT { get; set; }

        public virtual int TPKOR { get; set; }

    }
}
