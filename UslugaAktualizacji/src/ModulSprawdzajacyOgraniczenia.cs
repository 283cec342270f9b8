using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	[Serializable]
	[DataContract]
	public class ModulSprawdzajacyOgraniczenia
	{
		/// <summary>
		/// Zaleznosci starts empty, while ParametryMetody is left null until it is set or
		/// deserialized.
		/// </summary>
		public ModulSprawdzajacyOgraniczenia()
		{
			Zaleznosci = new List<IdPlikuRepo>();
		}

		/// <summary>
		/// Nazwa sprawdzanego ograniczenia. Wielkosc liter ma znaczenie.
		/// </summary>
		[DataMember]
		public string NazwaOgraniczenia { get; set; }
		
		/// <summary>
		/// Nazwa pliku modulu.
		/// </summary>
		[DataMember]
		public string PlikModulu { get; set; }

		/// <summary>
		/// Wersja pliku modulu.
		/// </summary>
		[DataMember]
		public WersjaWewnetrzna Wersja { get; set; }

		/// <summary>
		/// Nazwa klasy w module.
		/// </summary>
		[DataMember]
		public string NazwaKlasy { get; set; }

		/// <summary>
		/// Nazwa metody  sprawdzajacej ograniczenie w obrębie klasy.
		/// </summary>
		[DataMember]
		public string MetodaSprawdzajaca { get; set; }

		/// <summary>
		/// Parametry ktore podaje sie do metody sprawdzajacej.
		/// </summary>
		[DataMember]
		public List<ParametrWywolania> ParametryMetody { get; set; }

		/// <summary>
		/// Skladniki, na ktorych wersje zalezy zwrocone przez modul wyniki.
		/// </summary>
		[DataMember]
		public List<IdPlikuRepo> Zaleznosci { get; set; }
	}
}
