/*
 * Value type for a four-part version that is parsed from dotted text, compared part by part from
 * Duza to Poprawka, and printed back as a.b.c.d. Equality, the operators and hashing all go
 * through CompareTo or ToString, so equal versions compare, test and hash alike. The DataContract
 * and DataMember attributes let DataContractSerializer carry the four parts.
 */
using System;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Wersja wewnetrzna: cztery liczby "Duza.Mala.Kompilacja.Poprawka"; new WersjaWewnetrzna() to 0.0.0.0.
	/// </summary>
	[Serializable]
	[DataContract]
	public struct WersjaWewnetrzna : IComparable<WersjaWewnetrzna>, IComparable
	{
		public WersjaWewnetrzna(uint duza, uint mala, uint kompilacja, uint poprawka)
		{
			Duza = duza;
			Mala = mala;
			Kompilacja = kompilacja;
			Poprawka = poprawka;
		}

		[DataMember]
		public uint Duza { get; private set; }

		[DataMember]
		public uint Mala { get; private set; }

		[DataMember]
		public uint Kompilacja { get; private set; }

		[DataMember]
		public uint Poprawka { get; private set; }

		/// <summary>
		/// Czyta "a.b.c.d" (brakujace czesci to 0); rzuca FormatException na blednym tekscie.
		/// </summary>
		public static WersjaWewnetrzna ZeStringa(string wersja)
		{
			// The text is trimmed before splitting, so " 1.2 " gives 1.2.0.0. An empty part, as in
			// "1..2", makes uint.Parse throw FormatException, and a negative or too-large number
			// throws OverflowException.
			string[] czesci = (wersja ?? throw new ArgumentNullException(nameof(wersja))).Trim().Split('.');
			// Five or more parts are refused; with fewer, the missing parts stay 0 in liczby.
			if (czesci.Length > 4)
				throw new FormatException(wersja);
			uint[] liczby = new uint[4];
			for (int i = 0; i < czesci.Length; i++)
				liczby[i] = uint.Parse(czesci[i]);
			return new WersjaWewnetrzna(liczby[0], liczby[1], liczby[2], liczby[3]);
		}

		public int CompareTo(WersjaWewnetrzna inna)
		{
			int wynik = Duza.CompareTo(inna.Duza);
			if (wynik == 0) wynik = Mala.CompareTo(inna.Mala);
			if (wynik == 0) wynik = Kompilacja.CompareTo(inna.Kompilacja);
			if (wynik == 0) wynik = Poprawka.CompareTo(inna.Poprawka);
			return wynik;
		}

		public int CompareTo(object obj)
		{
			// An argument of another type throws InvalidCastException, and null throws
			// NullReferenceException when unboxed.
			return CompareTo((WersjaWewnetrzna)obj);
		}

		public static bool operator ==(WersjaWewnetrzna w1, WersjaWewnetrzna w2) { return w1.CompareTo(w2) == 0; }
		public static bool operator !=(WersjaWewnetrzna w1, WersjaWewnetrzna w2) { return w1.CompareTo(w2) != 0; }
		public static bool operator >(WersjaWewnetrzna w1, WersjaWewnetrzna w2) { return w1.CompareTo(w2) > 0; }
		public static bool operator <(WersjaWewnetrzna w1, WersjaWewnetrzna w2) { return w1.CompareTo(w2) < 0; }

		public override bool Equals(object obj)
		{
			return obj is WersjaWewnetrzna && this == (WersjaWewnetrzna)obj;
		}

		public override int GetHashCode()
		{
			// Equal versions print the same text, so hashing that text keeps their hashes equal.
			return ToString().GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0}.{1}.{2}.{3}", Duza, Mala, Kompilacja, Poprawka);
		}
	}
}
