/*
 * EDI priority levels, from Najwyzszy at 0 to Najnizszy at 99, with gaps between values.
 */
namespace Wspolny.DAL.Entities
{
	public enum PriorytetEdi
	{
		//Najwyższy
		Najwyzszy = 0,
		Wysoki = 20,
		Sredni = 50,
		SrednioNiski = 70,
		Niski = 80,
		Najnizszy = 99
	}
}
