/*
 * Registry value kinds serialized by name. Unknown is the zero member and is used as the unset
 * default.
 */
using System;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
    [DataContract]
    public enum ETypWartosciRejestru
    {
        [EnumMember] Unknown,
        [EnumMember] None,
        [EnumMember] Binary,
        [EnumMember] DWord,
        [EnumMember] QWord,
        [EnumMember] String,
        [EnumMember] ExpandString,
        [EnumMember] MultiString
    }
}
