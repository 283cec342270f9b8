/*
 * Three file download modes, as a plain enum without serialization attributes.
 */
namespace AktualizatorWspolne
{
    public enum ETrybPobieraniaPlikow
    {
        ModulyOgraniczen,
        NajnowszaWersja,
        Wszystkie
    }
}
