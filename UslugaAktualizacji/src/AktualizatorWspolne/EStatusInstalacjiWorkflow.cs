/*
 * Four workflow installation outcomes, as a plain enum without data contract attributes.
 */
namespace AktualizatorWspolne
{
    public enum EStatusInstalacjiWorkflow
    {
        Sukces,
        Porazka,
        Nieznany,
        BrakOdpowiedzi
    }
}
