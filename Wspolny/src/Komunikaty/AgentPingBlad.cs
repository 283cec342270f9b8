namespace Wspolny.Komunikaty
{
    /// <summary>
    /// Odpowiedz na żądanie od Agenta Sylador, służy jako informacja o błedzie.
    /// </summary>
    public class AgentPingBlad : AgentPingOdpowiedz
    {
        public string ZrodloBledu { get; set; }
        public string OpisBledu { get; set; }
    }
}
