/*
 * Log event types numbered from 1, so BladKrytyczny is 1 and Debug is 5.
 */
namespace Wspolny.Logika.DziennikiZdarzen
{
	public enum TypZdarzeniaLog
	{
		BladKrytyczny = 1, Blad, Ostrzezenie, Informacja, Debug
	}
}
