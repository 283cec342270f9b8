/*
 * Compares version strings by turning them into WersjaWewnetrzna through ZeStringa, after a cheap
 * text comparison.
 */
using System;
using System.Xml.Serialization;

namespace UslugaAktualizacji
{
	[Serializable()]
	public class KonwerterWersji
	{
		private SchematyWersji fSchematyWersji;

		#region Constructor

		public KonwerterWersji(SchematyWersji metadanePlikow)
		{
			fSchematyWersji = metadanePlikow;
		}
		#endregion
		public WersjaWewnetrzna NaWersjeWewnetrzna(string nazwa, string wersja)
		{
			try
			{
				return WersjaWewnetrzna.ZeStringa(wersja);
			}
			catch
			{
                // Any parse failure leaves as NotImplementedException, so callers never see the
                // original error type.
                throw new NotImplementedException("Wyszukiwanie nie uwzglednia grup skladnikow plikow.");
			}
			
		}

		public bool CzyRowne(string nazwa, string wersja1, string wersja2)
		{
			nazwa = nazwa.Trim();
			wersja1 = wersja1.Trim();
			wersja2 = wersja2.Trim();
			// Trimmed texts that match, such as " 1.2" and "1.2", are equal without parsing.
			if (wersja1 == wersja2)
				return true;
			return NaWersjeWewnetrzna(nazwa, wersja1) == NaWersjeWewnetrzna(nazwa, wersja2);
		}
	}
}
