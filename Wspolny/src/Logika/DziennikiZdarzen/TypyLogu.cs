/*
 * Kinds of log: Biznesowy 0, Techniczny 1, KlientaKom 2.
 */
namespace Wspolny.Logika.DziennikiZdarzen
{
	public enum TypyLogu
	{
		Biznesowy, Techniczny,
		KlientaKom
	}
}
