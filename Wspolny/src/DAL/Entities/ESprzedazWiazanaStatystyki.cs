/*
 * A data-only record that carries integer ids such as IDSPRZ and IDTOWR alongside the object
 * references Sprzedaz and Towar. Nothing in the class keeps the ids and the references consistent.
 */
using System;

namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Wystąpienie reguły sprzedaży wiązanej na zakupy dla danego towaru z danego paragonu
    /// </summary>
    public class ESprzedazWiazanaStatystyki
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int IDTOWR { get; set; }
        public virtual int IDSPWN { get; set; }
        public virtual DateTime DGUTW { get; set; }
        public virtual int ZREAL { get; set; }
        public virtual int IDSPRZ { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual int? IDPERS { get; set; }
        public virtual int? STWOM { get; set; }

        public virtual ESprzedaz Sprzedaz { get; set; }
        public virtual ETowarLokalny Towar { get; set; }
    }
}
