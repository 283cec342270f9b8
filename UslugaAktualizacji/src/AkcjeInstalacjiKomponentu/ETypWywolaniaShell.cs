/*
 * Names the three script kinds a shell action can run. Data contracts carry them by member name,
 * so renaming one changes the serialized form.
 */
using System;
using System.CodeDom;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;

namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu
{
	[DataContract]
    [Serializable]
	public enum ETypWywolaniaShell
	{
        [EnumMember] JScript,
        [EnumMember] VBScript,
        [EnumMember] Batch
    }
}
