namespace Wspolny.DAL.Entities
{
    /// <summary>
    /// Values of the WSKUS (deleted) flag of header rows.
    /// </summary>
    public static class ENaglowekSys
    {
        public const int NIE_USUNIETY = 0;
        public const int USUNIETY = 1;
    }

    /// <summary>
    /// Values of AUTOW of a margin strategy header.
    /// </summary>
    public enum EJednoznacznoscStrMarz
    {
        BezPowiaz = 0
    }
}
