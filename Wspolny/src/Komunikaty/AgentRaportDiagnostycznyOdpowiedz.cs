using System;

namespace Wspolny.Komunikaty
{
    /// <summary>
    /// Odpowiedz na żądanie od Agenta Sylador, służy jako informacja o wersji w bazie.
    /// </summary>
    public class AgentRaportDiagnostycznyOdpowiedz : BazowyKomunikat
    {
        [NonSerialized]
        public static readonly TimeSpan OkresTrwalosci = TimeSpan.FromHours(1);

        public int IdPD { get; set; }
        public string WersjaBazy { get; set; }
        public string WersjaAgenta { get; set; }
        public string WersjaSerwera { get; set; }
        public string TypBazyDanych { get; set; }
    }
}
