/*
 * Holds four int values and two decimal sums; unlike many neighbouring DTOs its properties are not
 * virtual.
 */
using System.Xml.Serialization;


namespace Wspolny.DAL.DTO
{
    public class ParagonyDTO
    {
        public int IDPORZ { get; set; }
        public int NRSTN { get; set; }
        public int ILE { get; set; }
        public int ILE_EDE { get; set; }
        public decimal SUMA_ZAPLAT { get; set; }
        public decimal SUMA_WART { get; set; }
    }
}
