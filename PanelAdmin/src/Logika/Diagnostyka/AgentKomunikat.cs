using System;
using System.Threading;
using System.Windows.Threading;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    //  Klasa AgentKomunikat.
    /// </summary>
    abstract public class AgentKomunikat
    {

        /// <summary>
        /// Zdarzenie reprezentujące timeout połączenia z agentem.
        /// </summary>
        public event EventHandler<KomunikatArgs> Timeout;

        /// <summary>
        /// Właściwość identyfikatora komunikatu.
        /// </summary>
        public Guid IDKomunikatu { get; set; }

        /// <summary>
        /// Właściwość daty wysyłania.
        /// </summary>
        public DateTime DataWyslania { get; set; }

        /// <summary>
        /// Wysyłac sygnał do agenta brak błedu połączenia.
        /// </summary>
        public void UstawOK()
        {
            /* ustaw przedmiot blokujący */
            ResetEvent.Set();
        }

        /// <summary>
        /// Obiekt przedmiotu blokującego.
        /// </summary>
        public ManualResetEvent ResetEvent;

        /// <summary>
        /// Metoda OnTimeout.
        /// </summary>
        /// <param name="e">Zmienna e typu KomunikatArgs klasy KomunikatArgs.</param>
        protected virtual void OnTimeout(KomunikatArgs e)
        {
            // Raised on the worker thread that waited, not the UI thread, so WPF handlers must
            // dispatch; it covers both a missing reply and a fault, told apart by
            // KomunikatArgs.Wyjatek.
            if (Timeout != null)
                 Timeout(this, e);
        }
    }
}
