using System;
using System.Runtime.Serialization;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Klasa podstawowa opisująca czynność dotyczącą modyfikacji Komponentu.
	/// </summary>
	[Serializable]
	[DataContract]
	[KnownType(typeof(AkcjeInstalacjiKomponentu.AkcjaInstalacjiKomponentu))]						
	public abstract class AkcjaInstalacji : ICloneable
	{
		/// <summary>
		/// MemberwiseClone gives a shallow copy, so reference fields such as lists are shared
		/// between the original and the clone. Override this in a subclass if it needs its own
		/// copies.
		/// </summary>
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
