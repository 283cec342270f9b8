/*
 * Five registry hive codes. HKLM is the zero member and the usual default.
 */
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
    [DataContract]
	public enum EUlRejestru
	{
        [EnumMember] HKLM,
        [EnumMember] HKCC,
        [EnumMember] HKCR,
        [EnumMember] HKU,
        [EnumMember] HKCU
    }
}
