/*
 * Flat entity whose columns are all non-nullable value types or strings, with no references to
 * other entities.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EZapotrzebowanie
    {
        public virtual int ID { get; set; }
        public virtual int IDFirmy { get; set; }
        public virtual int IDPers { get; set; }
        public virtual string BLOZ07 { get; set; }
        public virtual string NazwaTowaru { get; set; }
        public virtual string NazwaUpper { get; set; }
        public virtual string NazwaRozszerz { get; set; }
        public virtual string Postac { get; set; }
        public virtual string Dawka { get; set; }
        public virtual string Opakowanie { get; set; }
        public virtual string JednMiaryLek { get; set; }
        public virtual double StawkaVat { get; set; }
        public virtual string PKWiU { get; set; }
        public virtual string KODCN { get; set; }
        public virtual string Producent { get; set; }
        public virtual string Uwagi { get; set; }
        /// <summary>
        /// DGZAP is written as System.DateTime but is the same type as DGAKT's DateTime.
        /// </summary>
        public virtual System.DateTime DGZAP { get; set; }
        public virtual int PRZKZ { get; set; }
        /// <summary>
        /// WSKUS is a bool here, while EStratMarzNaglowek, ETowarLokalny and other entities store
        /// WSKUS as int, so copying between them needs an explicit mapping such as value != 0.
        /// </summary>
        public virtual bool WSKUS { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int IDCTOWR { get; set; }
        public virtual int StatusCentr { get; set; }
        public virtual int IDTowarCentr { get; set; }
        public virtual string KDGTU { get; set; }
    }
}
