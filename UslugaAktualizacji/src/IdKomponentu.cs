/*
 * Pairs a component name with one exact internal version, both set once in the constructor behind
 * private setters.
 */
using System;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Identyfikator komponentu.
	/// </summary>
	[Serializable]
	[DataContract]
	public class IdKomponentu
	{
		#region Constructor

		public IdKomponentu(string nazwa, WersjaWewnetrzna wersja)
		{
			Nazwa = nazwa;
			Wersja = wersja;
		}
		#endregion
		#region Properties

		/// <summary>
		/// DataContractSerializer fills these despite the private setters.
		/// </summary>
		[DataMember]
		public string Nazwa { get; private set; }

		[DataMember]
		public WersjaWewnetrzna Wersja { get; private set; }

		#endregion
	}
}
