/*
 * Defines the exception raised when a component installation fails. Its context is stored in
 * Exception.Data under fixed string keys. UstawDane writes every key at once, and the typed
 * properties read them back. Each property checks for its key first, so reading before UstawDane
 * gives an empty string or null instead of throwing.
 */
using System;
using System.Runtime.Serialization;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

namespace UslugaAktualizacji.Wspolne
{
	public class BladInstalacji : Exception
	{
		public BladInstalacji() { }

		public BladInstalacji(string komunikat)
			: base(komunikat) { }

		public BladInstalacji(string komunikat, Exception bladWewnetrzny)
			: base(komunikat, bladWewnetrzny) { }

		public BladInstalacji(SerializationInfo info, StreamingContext kontekst)
			: base(info, kontekst) { }

		/// <summary>
		/// This returns an empty string only when the key is absent. If UstawDane stored a null
		/// group, the key exists and null is returned.
		/// </summary>
		public string GrupaAkcji
		{
			get
			{
				string grupaAkcji = string.Empty;

				if (this.Data.Contains("GrupaAkcji"))
				{
					grupaAkcji = this.Data["GrupaAkcji"] as string;
				}

				return grupaAkcji;
			}
		}

		/// <summary>
		/// The as cast gives null both when the key is missing and when the stored value is not an
		/// AkcjaInstalacjiKomponentu.
		/// </summary>
		public AkcjaInstalacjiKomponentu OstatniaUdanaAkcja
		{
			get
			{
				AkcjaInstalacjiKomponentu ostatnia_udana_akcja = null;

				if (this.Data.Contains("OstatniaUdanaAkcja"))
				{
					ostatnia_udana_akcja = this.Data["OstatniaUdanaAkcja"] as AkcjaInstalacjiKomponentu;
				}

				return ostatnia_udana_akcja;
			}
		}

		public AkcjaInstalacjiKomponentu AkcjaNieudana
		{
			get
			{
				AkcjaInstalacjiKomponentu akcja_nieudana = null;
				if (this.Data.Contains("AkcjaNieudana"))
				{
					akcja_nieudana = this.Data["AkcjaNieudana"] as AkcjaInstalacjiKomponentu;
				}

				return akcja_nieudana;
			}
		}

		/// <summary>
		/// As with GrupaAkcji, empty means the key was never set; a stored null comes back as null.
		/// </summary>
		public string System
		{
			get
			{
				string system = string.Empty;
				if (this.Data.Contains("System"))
				{
					system = this.Data["System"] as string;
				}

				return system;
			}
		}

		public string Komponent
		{
			get
			{
				string komponent = string.Empty;
				if (this.Data.Contains("Komponent"))
				{
					komponent = this.Data["Komponent"] as string;
				}

				return komponent;
			}
		}

		/// <summary>
		/// Data.Add rejects keys that already exist, so a second call on the same exception throws.
		/// The key strings must match those the properties look up.
		/// </summary>
		public void UstawDane(string grupaAkcji,
			AkcjaInstalacjiKomponentu ostatniaUdanaAkcja, AkcjaInstalacjiKomponentu akcjaNieudana,
			string nazwaKomponentu, string system)
		{
			this.Data.Add("GrupaAkcji", grupaAkcji);
			this.Data.Add("OstatniaUdanaAkcja", ostatniaUdanaAkcja);
			this.Data.Add("AkcjaNieudana", akcjaNieudana);
			this.Data.Add("Komponent", nazwaKomponentu);
			this.Data.Add("System", system);
		}
	}
}
