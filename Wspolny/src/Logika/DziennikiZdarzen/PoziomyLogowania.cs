/*
 * Logging thresholds starting at Wylaczony 0, each following implicit value one higher.
 */
namespace Wspolny.Logika.DziennikiZdarzen
{
	public enum PoziomyLogowania
	{
		Wylaczony = 0,
		BladKrytyczny,
		Blad,
		Ostrzezenie,
		Informacja,
		Debug,
		Wszystko
	}
}
