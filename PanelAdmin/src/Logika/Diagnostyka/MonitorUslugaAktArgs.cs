using System;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    //  Klasa MonitorUslugaAktArgs.
    /// </summary>
    public class MonitorUslugaAktArgs : EventArgs
    {

        /*status usługi po przejściu do uslugi-zdarzenia */

        /// <summary>
        /// Właściwość statusu.
        /// </summary>
        public UslugaStatus Status { get; set; }
    }
}
