/*
 * Stored by name in XML and in the registry, so renaming a member breaks existing data.
 */
namespace AktualizatorWspolne.Kontekst
{
    public enum ETypBazyDanych
    {
        Firebird, //0
        Oracle, //1
        SqlServer, //2
        NieDotyczy //3
    }
}
