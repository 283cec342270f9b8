using System;

namespace Wspolny.Komunikaty
{
    /// <summary>
    /// Odpowiedz na żądanie od Agenta Sylador, służy jako informacja o aktualności wersji.
    /// </summary>
    public class AgentPingOdpowiedz : BazowyKomunikat
    {
        [NonSerialized]
        public static readonly TimeSpan OkresTrwalosci = TimeSpan.FromMinutes(10);
        
        public int IdPD { get; set; }
        public string WersjaBazy { get; set; }
        public string WersjaSrodowiska { get; set; }
        public string WersjaProgramuAptecznego { get; set; }
    }
}
