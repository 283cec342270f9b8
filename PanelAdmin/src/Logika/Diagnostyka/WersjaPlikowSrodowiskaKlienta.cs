/*
 * Creating an instance sends the client service a request for its file versions from a new thread,
 * so the constructor returns at once. The answer arrives through the callback object passed in,
 * which becomes the InstanceContext of the duplex WCF client.
 */
using System;
using System.ServiceModel;
using System.Threading;
using PanelAdmin.SerwisIPC;
using Wspolny.Logika.DziennikiZdarzen;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    /// Asks the client service for the versions of its files; they come back through
    /// WCFIPCCallback.WersjaSrodowiskaKlienckiegoDoGUI.
    /// </summary>
    public class WersjaPlikowSrodowiskaKlienta
    {
        public WersjaPlikowSrodowiskaKlienta(object aInstanceContextObject)
        {
            new Thread(() =>
            {
                try
                {
                    using (WCFIPCClient lKlient = new WCFIPCClient(new InstanceContext(aInstanceContextObject)))
                    {
                        lKlient.SprawdzWersjeSrodowiskaKlienckiego();
                    }
                }
                catch (Exception e)
                {
                    // Failures are only written to the client log, so the caller receives neither
                    // an answer nor an error.
                    ManagerDziennikow.DajDziennikKlienta().Dodaj(TypZdarzeniaLog.Blad, 0, e.ToString());
                }
            }).Start();
        }
    }
}
