namespace Osoz.Edi.Helpers
{
    /// <summary>
    /// Header data of an envelope; wersja is the system version as year.major.minor.
    /// </summary>
    public class OsozEdiParametryNaglowka
    {
        public string type { get; set; }
        public string name { get; set; }
        public string friendlyname { get; set; }
        public string wersja { get; set; }
        public string ksguid { get; set; }
        public string systemcode { get; set; }
        public string systemname { get; set; }
        public string systememail { get; set; }
    }

    /// <summary>
    /// Sender or recipient of an envelope: the members of the common contractor.
    /// </summary>
    public class OsozEdiParametryKontrahenta : contractor
    {
    }
}
