/*
 * Declares an internal class whose only member is an empty constructor.
 */
using Osoz.Edi.Wspolne;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.Strategie.Marżowe
{
    class OsozEdiStrategiaMarzowaParser
    {
        public OsozEdiStrategiaMarzowaParser() {}
    }
}
