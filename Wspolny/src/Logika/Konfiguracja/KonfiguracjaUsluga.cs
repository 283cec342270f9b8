/*
 * Holds the client service's settings as string properties plus one nested KonfiguracjaAgent, and
 * every setter hands its backing field and the new value to the inherited Ustaw. Sprawdz, an
 * override keyed by property name, checks the server address and the server polling interval, and
 * checks the text and XML log paths only when the matching flag parses as true; any other name
 * gets null.
 */
namespace Wspolny.Logika.Konfiguracja
{
    /// <summary>
    /// Settings of the client service. Every value is kept as text, flags as "true"/"false".
    /// </summary>
    public class KonfiguracjaUsluga : KonfiguracjaObserwowana
    {
        /// <summary>
        /// All of these are strings, so the intervals, log levels and flags stay as text until
        /// something parses them; Wlaczone is the only parsing done in this class.
        /// </summary>
        private string fAdresSerwera, fAdresSerweraRoute, fInterOdpytSerwer, fInterOdpytKatalWym, fInterCheckParams,
            fInterOdpytIrap, fSciezkaKatalWym, fWymagaProxy, fAdresSerweraProxy, fLoginProxy, fHasloProxy,
            fPoziomLogPanelAdmin, fPoziomLogDziennik, fWlaczLogPlikTekst, fWlaczLogPlikXML, fWlaczLogPlikDziennikWin,
            fSciezkaPlikTekst, fSciezkaPlikXML, fWlaczRejBledow, fUseIrapDll, fMonitorMemoryUsage;
        private KonfiguracjaAgent fKonfigAgent;

        public string AdresSerwera { get => fAdresSerwera; set => Ustaw(ref fAdresSerwera, value); }
        public string AdresSerweraRoute { get => fAdresSerweraRoute; set => Ustaw(ref fAdresSerweraRoute, value); }
        public string InterOdpytSerwer { get => fInterOdpytSerwer; set => Ustaw(ref fInterOdpytSerwer, value); }
        public string InterOdpytKatalWym { get => fInterOdpytKatalWym; set => Ustaw(ref fInterOdpytKatalWym, value); }
        public string InterCheckParams { get => fInterCheckParams; set => Ustaw(ref fInterCheckParams, value); }
        public string InterOdpytIrap { get => fInterOdpytIrap; set => Ustaw(ref fInterOdpytIrap, value); }
        public string SciezkaKatalWym { get => fSciezkaKatalWym; set => Ustaw(ref fSciezkaKatalWym, value); }
        public string WymagaProxy { get => fWymagaProxy; set => Ustaw(ref fWymagaProxy, value); }
        public string AdresSerweraProxy { get => fAdresSerweraProxy; set => Ustaw(ref fAdresSerweraProxy, value); }
        public string LoginProxy { get => fLoginProxy; set => Ustaw(ref fLoginProxy, value); }
        public string HasloProxy { get => fHasloProxy; set => Ustaw(ref fHasloProxy, value); }
        public string PoziomLogPanelAdmin { get => fPoziomLogPanelAdmin; set => Ustaw(ref fPoziomLogPanelAdmin, value); }
        public string PoziomLogDziennik { get => fPoziomLogDziennik; set => Ustaw(ref fPoziomLogDziennik, value); }
        public string WlaczLogPlikTekst { get => fWlaczLogPlikTekst; set => Ustaw(ref fWlaczLogPlikTekst, value); }
        public string SciezkaPlikTekst { get => fSciezkaPlikTekst; set => Ustaw(ref fSciezkaPlikTekst, value); }
        public string WlaczLogPlikXML { get => fWlaczLogPlikXML; set => Ustaw(ref fWlaczLogPlikXML, value); }
        public string SciezkaPlikXML { get => fSciezkaPlikXML; set => Ustaw(ref fSciezkaPlikXML, value); }
        public string WlaczLogPlikDziennikWin { get => fWlaczLogPlikDziennikWin; set => Ustaw(ref fWlaczLogPlikDziennikWin, value); }
        public string WlaczRejBledow { get => fWlaczRejBledow; set => Ustaw(ref fWlaczRejBledow, value); }
        public string UseIrapDll { get => fUseIrapDll; set => Ustaw(ref fUseIrapDll, value); }
        public string MonitorMemoryUsage { get => fMonitorMemoryUsage; set => Ustaw(ref fMonitorMemoryUsage, value); }
        /// <summary>
        /// This setter runs only when the whole agent object is replaced; changing a property
        /// inside the held KonfiguracjaAgent does not pass through here.
        /// </summary>
        public KonfiguracjaAgent KonfigAgent { get => fKonfigAgent; set => Ustaw(ref fKonfigAgent, value); }

        /// <summary>
        /// A log path is required only while its log is switched on.
        /// </summary>
        protected override string Sprawdz(string aPole)
        {
            // The case labels come from nameof, so renaming a property keeps its check attached. A
            // name with no case, null included, falls through to null.
            switch (aPole)
            {
                case nameof(AdresSerwera): return Wymagane(AdresSerwera);
                case nameof(InterOdpytSerwer): return Dodatnia(InterOdpytSerwer);
                // Example: with WlaczLogPlikTekst "True" the path goes to Wymagane even when it is
                // empty. With "1", "yes", an empty string or null, the path is not checked at all.
                case nameof(SciezkaPlikTekst): return Wlaczone(WlaczLogPlikTekst) ? Wymagane(SciezkaPlikTekst) : null;
                case nameof(SciezkaPlikXML): return Wlaczone(WlaczLogPlikXML) ? Wymagane(SciezkaPlikXML) : null;
            }
            return null;
        }

        /// <summary>
        /// Yields true only when the text parses as a Boolean whose value is true. TryParse ignores
        /// case and surrounding white space, and it gives false instead of throwing on null or
        /// other text.
        /// </summary>
        private static bool Wlaczone(string aFlaga)
        {
            bool wynik;
            return bool.TryParse(aFlaga, out wynik) && wynik;
        }
    }
}
