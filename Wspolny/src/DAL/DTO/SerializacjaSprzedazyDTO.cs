/*
 * Pairs an int IDPracownika and a DateTime with a decimal Ilosc.
 */
using System;
using System.Xml.Serialization;

namespace Wspolny.DAL.DTO
{
    public class SerializacjaSprzedazyDTO
    {
        public int IDPracownika { get; set; }
        public DateTime Data { get; set; }
        public decimal Ilosc { get; set; }
    }
}
