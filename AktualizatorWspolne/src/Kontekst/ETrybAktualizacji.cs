/*
 * Update modes; KontekstAktualizatora writes the mode to XML by its name.
 */
namespace AktualizatorWspolne.Kontekst
{
    public enum ETrybAktualizacji
    {
        NicAutomatycznie,
        NaprawaAutomatycznie,
        ZmianaWersjiAutomatycznie,
        WszystkoAutomatycznie
    }
}
