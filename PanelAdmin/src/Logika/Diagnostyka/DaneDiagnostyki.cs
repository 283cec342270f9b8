using System;

namespace PanelAdmin.Logika.Diagnostyka
{
    public class MonitorUslugaArgs : EventArgs
    {
        public UslugaStatus Status { get; set; }
    }

    /// <summary>
    /// Result of a manual agent ping.
    /// </summary>
    public class PingAgentArgs : EventArgs
    {
        public string CzasOdpowiedzi { get; set; }
        public string Status { get; set; }
        public bool PolaczenieUdane { get; set; }
    }

    /// <summary>
    /// One step of the diagnostics; StatusWlasciciel is the status of the whole section (Wlasciciel).
    /// </summary>
    public class LogDiagnostyka
    {
        public TypZdarzenia TypZdarzeniaDiagnostyki { get; set; }
        public WlascicielZdarzenia Wlasciciel { get; set; }
        public DiagnStatus StatusWlasciciel { get; set; }
        public DiagnStatus StatusZdarzenia { get; set; }
        public string Komunikat { get; set; }
        public string KomunikatRozszerzony { get; set; }
    }

    /// <summary>
    /// Versions shown on the Informacje tab.
    /// </summary>
    public class WersjaSrodowiska
    {
        public string WersjaSrodowiskaKlienckiego { get; set; }
        public string WersjaAktualizatora { get; set; }
        public string WersjaKlienta { get; set; }
        public string WersjaSerwera { get; set; }
        public string WersjaAgenta { get; set; }
        public string WersjaBDPunktuDetal { get; set; }
    }
}
