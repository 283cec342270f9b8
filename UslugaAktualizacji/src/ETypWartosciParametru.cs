/*
 * Lists the value types a call parameter or return value may take, serialized by member name.
 * Undefined is the zero member, and Void is the last, 14.
 */
using System;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
    [DataContract]
    public enum ETypWartosciParametru
    {
        [EnumMember] Undefined,
        [EnumMember] Byte,
        [EnumMember] Boolean,
        [EnumMember] DateTime,
        [EnumMember] Decimal,
        [EnumMember] Double,
        [EnumMember] Guid,
        [EnumMember] Short,
        [EnumMember] Int,
        [EnumMember] Long,
        [EnumMember] UShort,
        [EnumMember] UInt,
        [EnumMember] ULong,
        [EnumMember] String,
        [EnumMember] Void
    }
}
