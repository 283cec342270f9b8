/*
 * Describes a dependency's version as a serializable data contract made of a dependency name, a
 * version name and an inner version. Two values are equal when both names match ignoring case and
 * the inner versions compare equal.
 */
using System;

namespace UslugaAktualizacji
{
	[Serializable]
	[System.Runtime.Serialization.DataContract]
	public struct WersjaZewnetrzna
	{
		[System.Runtime.Serialization.DataMember]
		public string NazwaZaleznosci { get; set; }

		[System.Runtime.Serialization.DataMember]
		public string NazwaWersji { get; set; }

		[System.Runtime.Serialization.DataMember]
		public WersjaWewnetrzna WersjaWewnetrzna { get; set; }

		/// <summary>
		/// Names are compared with string.Compare and ignoreCase true, so "Core"/"beta" equals
		/// "CORE"/"Beta". The inner versions are compared with their own == operator.
		/// </summary>
		public static bool operator ==(WersjaZewnetrzna wersja1, WersjaZewnetrzna wersja2)
		{
			return string.Compare(wersja1.NazwaZaleznosci, wersja2.NazwaZaleznosci, true) == 0
				&& string.Compare(wersja1.NazwaWersji, wersja2.NazwaWersji, true) == 0
				&& wersja1.WersjaWewnetrzna == wersja2.WersjaWewnetrzna;
		}

		/// <summary>
		/// This spells out the negation of == by hand, so any change to the equality rule must be
		/// made in both operators.
		/// </summary>
		public static bool operator !=(WersjaZewnetrzna wersja1, WersjaZewnetrzna wersja2)
		{
			return string.Compare(wersja1.NazwaZaleznosci, wersja2.NazwaZaleznosci, true) != 0
				|| string.Compare(wersja1.NazwaWersji, wersja2.NazwaWersji, true) != 0
				|| wersja1.WersjaWewnetrzna != wersja2.WersjaWewnetrzna;
		}

		/// <summary>
		/// The object is unboxed to WersjaZewnetrzna and then compared through ==.
		/// </summary>
		public override bool Equals(object obj)
		{
			return this == (WersjaZewnetrzna)obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0} {1} ({2})", this.NazwaZaleznosci, this.NazwaWersji, this.WersjaWewnetrzna);
		}
	}
}
