/*
 * Declares no members, only an explicit empty public parameterless constructor.
 */
using System.Xml.Serialization;

namespace Wspolny.DAL.DTO
{
    public class RaportWysylkiDoOphDTO
    {
        public RaportWysylkiDoOphDTO()
        {
        }
    }
}
