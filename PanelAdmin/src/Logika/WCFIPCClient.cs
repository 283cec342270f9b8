using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Wspolny.Logika.Konfiguracja;

namespace PanelAdmin.SerwisIPC
{
    /// <summary>
    /// Duplex client of the client service's IPC; its endpoint (contract SerwisIPC.WCFIPC) is in App.config.
    /// The client is made from that endpoint's address and binding: Mono finds a configured contract only through
    /// the types of its assembly, which it can't load from this WPF assembly.
    /// </summary>
    public class WCFIPCClient : DuplexClientBase<WCFIPC>, IDisposable
    {
        // Mono's duplex client never ends Close (it waits, up to the close timeout, for a signal nothing gives);
        // there Abort ends the session as Close does (end record, socket closed).
        private static readonly bool fMono = Type.GetType("Mono.Runtime") != null;

        public WCFIPCClient(InstanceContext callbackInstance)
            : base(callbackInstance, new NetTcpBinding(Endpoint.BindingConfiguration), new EndpointAddress(Endpoint.Address)) { }

        private static ChannelEndpointElement Endpoint => ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints[0];

        public new void Close() { if (fMono) Abort(); else base.Close(); }
        void IDisposable.Dispose() { Close(); }

        public void Rejestruj() { Channel.Rejestruj(); }
        public void Wyrejestruj() { Channel.Wyrejestruj(); }
        public void OdswiezKonfiguracje() { Channel.OdswiezKonfiguracje(); }
        public void RaportDiagnostyczny(Guid aIDWywolania) { Channel.RaportDiagnostyczny(aIDWywolania); }
        public bool SerwerPing(out string avOdpowiedz, out string avWersja, out bool CzySerwerDopuszczaPS) { return Channel.SerwerPing(out avOdpowiedz, out avWersja, out CzySerwerDopuszczaPS); }
        public bool SerwerPingNowePolaczenie(out string avOdpowiedz, out string avWersja, string aAdresSerwera, bool aWymagaProxy, string aAdresSerweraProxy, string aProxyLogin, string aProxyHaslo)
        {
            return Channel.SerwerPingNowePolaczenie(out avOdpowiedz, out avWersja, aAdresSerwera, aWymagaProxy, aAdresSerweraProxy, aProxyLogin, aProxyHaslo);
        }
        public void AgentPing(Guid aIdWywolania) { Channel.AgentPing(aIdWywolania); }
        public void SprawdzTerazSerwer() { Channel.SprawdzTerazSerwer(); }
        public void SprawdzTerazIrapa() { Channel.SprawdzTerazIrapa(); }
        public bool DiagnostykaIrap(out string avDodatkoweInformacje, out string avWersja) { return Channel.DiagnostykaIrap(out avDodatkoweInformacje, out avWersja); }
        public void SprawdzTerazBaze(KonfiguracjaAgent aNowaKonfiguracja) { Channel.SprawdzTerazBaze(aNowaKonfiguracja); }
        public void SprawdzWersjeSrodowiskaKlienckiego() { Channel.SprawdzWersjeSrodowiskaKlienckiego(); }
    }
}
