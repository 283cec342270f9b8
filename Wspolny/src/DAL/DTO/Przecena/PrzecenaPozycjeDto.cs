/*
 * Four plain values, three int keys and the string BLOZ7, with no virtual members.
 */
using System.Xml.Serialization;


namespace Wspolny.DAL.DTO.Przecena
{
    public class PrzecenaPozycjeDto
    {
        public int ID { get; set; }
        public int IDCTOWR { get; set; }
        public int IDTOWR { get; set; }
        public string BLOZ7 { get; set; }
    }
}
