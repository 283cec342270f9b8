/*
 * A data-only header entity with no checks on its values. EGrupaPozycja has no object reference to
 * this class and carries only integer fields such as IDNaglowka.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class EGrupaNaglowek
    {
        public virtual int ID { get; set; }

        public virtual int IDFIRM { get; set; }

        public virtual string Nazwa { get; set; }

        public virtual int TypGrupy { get; set; }

        public virtual int IDPers { get; set; }

        public virtual int? IDDostawcy { get; set; }

        /// <summary>
        /// CzyWspolna is a plain int while CzyRozlaczne and CzyJednorazowa are int?, so only the
        /// latter two can be left empty.
        /// </summary>
        public virtual int CzyWspolna { get; set; }

        public virtual int? CzyRozlaczne { get; set; }

        public virtual int? CzyJednorazowa { get; set; }

        public virtual string Kolor { get; set; }

        public virtual DateTime DGAKT { get; set; }

        public virtual int? IDDostawcyZam { get; set; }

        /// <summary>
        /// Marza is a nullable double, so fractional values are held in binary floating point and
        /// are not exact.
        /// </summary>
        public virtual double? Marza { get; set; }

        public virtual int? IDSystemu { get; set; }

        public virtual int? IDZewn { get; set; }

        public virtual int? WSKUS { get; set; }

        public virtual int? POSLP { get; set; }

        public virtual int? GRDYN { get; set; }

        public virtual int? IDGRPN { get; set; }

        public virtual string GDWAR { get; set; }

    }
}
