/*
 * Message carrying a list of DaneWersjiAssembly entries, each with Nazwa, WersjaPliku and
 * NrWydania strings.
 */
using System.Collections.Generic;

namespace Wspolny.Komunikaty
{
    public class DaneWersjiAssembly
    {
        public string Nazwa { get; set; }
        public string WersjaPliku { get; set; }
        public string NrWydania { get; set; }
    }

    public class WersjaPlikowSrodowiska : BazowyKomunikat
    {
        public List<DaneWersjiAssembly> WykazAssembly { get; set; }
        
        /// <summary>
        /// Starts the list empty so entries can be added straight away.
        /// </summary>
        public WersjaPlikowSrodowiska()
        {
            this.WykazAssembly = new List<DaneWersjiAssembly>();
        }
    }
}
