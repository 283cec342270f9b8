/*
 * Two deactivation modes: PozostawWartosci is 0 and UsunWartosci is 1.
 */
namespace Wspolny.Pomocnicze
{
	public enum TypDeaktywacji
	{
		PozostawWartosci,
		UsunWartosci
	}
}
