/*
 * Three operation results an agent can report, as a plain enum.
 */
namespace AktualizatorWspolne
{
    public enum EStatusOperacjiAgent
    {
        OK,
        Niepowodzenie,
        Nieznany
    }
}
