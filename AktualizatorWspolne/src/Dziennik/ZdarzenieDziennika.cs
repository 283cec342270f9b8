using System;

namespace AktualizatorWspolne.Dziennik
{
    /// <summary>
    /// Sorted from most to least severe (then the service activity and message types, both informational),
    /// and mapped to TraceEventType in ZapisDziennika.
    /// </summary>
    public enum ETypZdarzenia
    {
        BladKrytyczny,
        Blad,
        Ostrzezenie,
        Informacja,
        Debug,
        CzynnoscSerwisu,
        Message
    }

    public class ZdarzenieDziennika
    {
        public Int32 IdZdarzenia { get; set; }

        public DateTime DataZdarzenia { get; set; }

        public ETypZdarzenia Typ { get; set; }

        public String Komunikat { get; set; }

        public String Opis { get; set; }
    }
}
