namespace Wspolny.Logika.Konfiguracja
{
    /// <summary>
    /// Root of Konfiguracja.XML. WersjaSrodowiska is written by the updater as the first child.
    /// </summary>
    public class Konfiguracja
    {
        public Konfiguracja()
        {
            KonfigUsluga = new KonfiguracjaUsluga();
            KonfigPanel = new KonfiguracjaPanel();
        }

        public string WersjaSrodowiska { get; set; }
        public KonfiguracjaUsluga KonfigUsluga { get; set; }
        public KonfiguracjaPanel KonfigPanel { get; set; }
    }
}
