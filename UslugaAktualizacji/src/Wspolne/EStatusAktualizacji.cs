/*
 * Two update outcomes, Sukces and Porazka, as a plain enum.
 */
namespace UslugaAktualizacji.Wspolne
{
    public enum EStatusAktualizacji
    {
        Sukces,
        Porazka,
    }
}
