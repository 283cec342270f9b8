/*
 * Lists three conflict responses: Blad (0), Wykonaj (1) and Pomin (2). Data contracts carry them
 * by member name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;

namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu
{
	[DataContract]
	[Serializable]
	public enum EKonflikt
	{
		[EnumMember] Blad,
		[EnumMember] Wykonaj,
		[EnumMember] Pomin
	}
}
