/*
 * Holds two nullable decimals; IDZEWN is decimal? here while DokFInfoDto stores it as long?.
 */
using System.Xml.Serialization;


namespace Wspolny.DAL.DTO
{
    public class DaneSprzWiazanejDTO
    {
        public decimal? IDZEWN { get; set; }
        public decimal? RODZJ { get; set; }
    }
}
