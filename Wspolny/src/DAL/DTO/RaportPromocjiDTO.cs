/*
 * Pairs int ILOSC with double KWOTA, and the _KOREKTA variants repeat those two types, alongside
 * one DATA value.
 */
using System;

namespace Wspolny.DAL.DTO
{
    public class RaportPromocjiDTO
    {
        public virtual DateTime DATA { get; set; }
        public virtual int ILOSC { get; set; }
        public virtual double KWOTA { get; set; }
        public virtual int ILOSC_KOREKTA { get; set; }
        public virtual double KWOTA_KOREKTA { get; set; }
    }
}
