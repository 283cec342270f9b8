/*
 * Declares an empty internal class with no members or behaviour.
 */
using Osoz.Edi.Wspolne;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.Strategie.Marżowe
{
    class OsozEdiStrategiaMarzowaGenerator
    {

    }
}
