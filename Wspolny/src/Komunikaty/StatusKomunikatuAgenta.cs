/*
 * Processing states of an agent message, with implicit values 0 to 5.
 */
namespace Wspolny.Komunikaty
{
	public enum StatusKomunikatuAgenta
	{
		Nowy,
		Bledny,
		Nierozpoznany,
		Przeterminowany,
		Wykonany,
		Odpowiedz
	}
}
