namespace Wspolny.Komunikaty
{
    /// <summary>
    /// Base for every message exchanged between components, carrying the fields every message
    /// shares.
    /// </summary>
    public class BazowyKomunikat
    {
        public string IdWywolania { get; set; }
        public PierwotnyKlient? PierwotnyKlient { get; set; }    // Jakiego komunikatu był inicjatorem (z jakiego poziomu ?)
    }
}
