using System;

namespace Wspolny.Komunikaty
{
    /// <summary>
    /// Żadanie od Agenta Sylador, służy jako informacja o wersji w bazie.
    /// </summary>
    public class AgentRaportDiagnostycznyZapytanie : BazowyKomunikat
    {
        [NonSerialized]
        public static readonly TimeSpan OkresTrwalosci = TimeSpan.FromHours(1);
    }
}
