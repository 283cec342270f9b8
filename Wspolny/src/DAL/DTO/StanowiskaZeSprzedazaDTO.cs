/*
 * Holds a single virtual int, NRSTAN; an unset value reads as 0.
 */
using System.Xml.Serialization;

namespace Wspolny.DAL.DTO
{
    public class StanowiskaZeSprzedazaDTO
    {

        public virtual int NRSTAN { get; set; }
    }
}
