/*
 * Two classes of virtual properties: IloscWartSeriaIDKZakDTO holds double amounts beside an int
 * key and two strings, and ZakupUpdateDaneDTO pairs a non-nullable int IDKZAK with nullable ints,
 * a string and a double?.
 */
using System;


namespace Wspolny.DAL.DTO.KartyZakupowe
{
    public class IloscWartSeriaIDKZakDTO
    {
        public virtual int ID { get; set; }

        public virtual double ILAKT { get; set; }

        public virtual double ILOWS { get; set; }

        public virtual string STNKR { get; set; }

        public virtual string SERIA { get; set; }

        public virtual double CZLNT { get; set; }


    }

    public class ZakupUpdateDaneDTO
    {
        public virtual int IDKZAK { get; set; }

        public virtual int? IDKORZ { get; set; }

        public virtual int? IDDOST { get; set; }

        public virtual String NWBRDOST { get; set; }

        /// <summary>
        /// CENUZ is double? here but double in BaseDto, so copying it there needs a value for null.
        /// </summary>
        public virtual double? CENUZ { get; set; }
    }
}
