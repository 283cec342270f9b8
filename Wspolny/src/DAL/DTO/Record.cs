/*
 * Holds one date, two int values and two decimal amounts; Ilosc is an int here, with no fraction.
 */
using System;
using System.Xml.Serialization;


namespace Wspolny.DAL.DTO
{
    public class Record
    {
        public DateTime DATSP { get; set; }
        public int NRKLN { get; set; }
        public int Ilosc { get; set; }
        public decimal Wartosc { get; set; }
        public decimal Zaplata { get; set; }
    }
}
