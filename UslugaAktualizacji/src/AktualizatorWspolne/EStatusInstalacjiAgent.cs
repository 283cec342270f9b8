/*
 * Six status values an installation agent can report, ending in Sukces or Porazka.
 */
namespace AktualizatorWspolne
{
    public enum EStatusInstalacjiAgent
    {
        Dostepny,
        PrzekazanoPlan,
        Instalacja,
        Rollback,
        Sukces,
        Porazka
    }
}
