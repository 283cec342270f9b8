/*
 * Two migration directions, Instalacja and Deinstalacja, as a plain enum.
 */
namespace UslugaAktualizacji.Wspolne
{
    public enum EKierunekMigracji
    {
        Instalacja,
        Deinstalacja
    }
}
