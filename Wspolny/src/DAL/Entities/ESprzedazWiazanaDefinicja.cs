/*
 * A definition header entity that carries its own settings plus two child lists, WarunekTowar and
 * SugestiaTowar. It has no logic of its own, so any checks on these values belong to the code that
 * fills them.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Definicja dla sprzedaży wiązanej - naglówek
    /// </summary>
    public class ESprzedazWiazanaDefinicja
    {
        /// <summary>
        /// Both lists start empty so that a new definition can take children at once. The setters
        /// can still replace them.
        /// </summary>
        public ESprzedazWiazanaDefinicja()
        {
            this.WarunekTowar = new List<ESprzedazWiazanaWarunekTowar>();
            this.SugestiaTowar = new List<ESprzedazWiazanaSugestiaTowar>();
        }

        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDPERS { get; set; }
        public virtual string NAZWA { get; set; }
        public virtual string OPISN { get; set; }
        /// <summary>
        /// DATOD and DATDO are non-nullable here, unlike in ESposobZamNaglowek, so an unset date
        /// reads as DateTime.MinValue rather than null.
        /// </summary>
        public virtual DateTime DATOD { get; set; }
        public virtual DateTime DATDO { get; set; }
        public virtual int IDSYS { get; set; }
        public virtual int AKTYW { get; set; }
        public virtual int TYPWR { get; set; }
        public virtual DateTime DGUTW { get; set; }
        public virtual int IDZEWN { get; set; }
        public virtual string NGUID { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual DateTime DGAKT { get; set; }

        public virtual int? MSPWR { get; set; }
        public virtual int? TYPKP { get; set; }
        /// <summary>
        /// WRTOD, WRTDO and AKWRT use decimal?, which keeps base-ten amounts exact, unlike the
        /// double fields used elsewhere in these entities.
        /// </summary>
        public virtual decimal? WRTOD { get; set; }
        public virtual decimal? WRTDO { get; set; }
        public virtual int? AKILO { get; set; }
        public virtual int? KWZAP { get; set; }
        public virtual int? AKZAK { get; set; }
        public virtual int? MSORT { get; set; }
        public virtual int? SPWSW { get; set; }
        public virtual int? PRIOT { get; set; }
        public virtual int? AKRDZ { get; set; }
        public virtual decimal? AKWRT { get; set; }

        public virtual IList<ESprzedazWiazanaWarunekTowar> WarunekTowar { get; set; }
        public virtual IList<ESprzedazWiazanaSugestiaTowar> SugestiaTowar { get; set; }
    }
}
