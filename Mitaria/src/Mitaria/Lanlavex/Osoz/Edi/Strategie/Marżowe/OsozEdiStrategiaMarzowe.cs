/*
 * Declares an empty internal class that holds no members or logic.
 */
using Osoz.Edi.Wspolne;
using System.Xml.Serialization;

namespace Mitaria.Lanlavex.Osoz.Edi.Strategie.Marżowe
{
    class OsozEdiStrategiaMarzowe
    {
    }
}
