/*
 * Two-member answer serialized by member name, where Tak is 0 and Nie is 1.
 */
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
    [DataContract]
    public enum EOdpowiedzOgolna
    {
        [EnumMember] Tak,
        [EnumMember] Nie
    }
}
