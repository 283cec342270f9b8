/*
 * Product search methods IDCKT, BLOZ and brak, with values 0 to 2.
 */
namespace Wspolny.Pomocnicze
{
	public enum MetodaWyszukiwaniaTowaru
	{
		IDCKT,
		BLOZ,
		brak
	}
}
