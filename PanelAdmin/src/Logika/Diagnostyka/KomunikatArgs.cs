using System;
using ZSDKlient.Logika.IPC;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    //  Klasa KomunikatArgs
    /// </summary>
    public class KomunikatArgs : EventArgs
    {

        /// <summary>
        /// Właściwość identyfikatora komunikatu.
        /// </summary>
        public Guid KomunikatID { get; set; }


        /* konstrukor */
        /// <summary>
        /// Konstruktor klasy KomunikatArgs.
        /// </summary>
        public KomunikatArgs()
        {
            // Wyjatek stays null when no reply came in time; senders set it only from a fault's
            // detail.
            this.Wyjatek = null;
        }

        /// <summary>
        /// Właściwość wyjątku.
        /// </summary>
        public KlientKomunikatException Wyjatek;
    }
}
