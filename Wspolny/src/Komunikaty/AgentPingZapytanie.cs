using System;

namespace Wspolny.Komunikaty
{
    /// <summary>
    /// Żadanie od Agenta Sylador, służy jako informacja o aktualności wersji.
    /// </summary>
    public class AgentPingZapytanie : BazowyKomunikat
    {
        [NonSerialized]
        public static readonly TimeSpan OkresTrwalosci = TimeSpan.FromMinutes(10);
    }
}
