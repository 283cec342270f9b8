// Stand-in for the client service "KS-LanlaVex klient" (ZSDKlient.exe, not in the repo): the types the admin panel
// (PanelAdmin) takes from its assembly.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;

namespace ZSDKlient.Logika.IPC
{
    /// <summary>
    /// Fault detail of the IPC operations.
    /// </summary>
    [DataContract]
    public class KlientKomunikatException
    {
        [DataMember]
        public string Komunikat { get; set; }
    }

    public enum SerwerStatus { Sprawdzanie, Dostepny, Poprawne, Niepoprawne, Nieznane, KomunikacjaWstrzymana, Wyłączony }

    public enum BazaStatus { Dostepna, NiedostepnaBazy, NiedostepnaUsluga }

    public enum AgentStatus { Poprawne, Niepoprawne, Nieznane }

    public enum IrapStatus { Poprawne, Niepoprawne, Nieznane }
}

namespace ZSDKlient.Logika.IPC.Ustawienia
{
    public static class UstawieniaIPC
    {
        public const int Port = 8731;

        public static Uri Adres(int aPort) => new Uri("net.tcp://127.0.0.1:" + aPort + "/WCFIPC");
    }
}

namespace ZSDKlient.Logika.Zasoby
{
    public static class Stale
    {
        public const string NazwaSrodowiskaKlient = "KS-LanlaVex";
    }
}

namespace ZSDKlient.Logika.Aktualizator
{
    public static class Updater
    {
        /// <summary>
        /// File version of the updater (Aktualizator.exe) beside this assembly, or null when it is not there.
        /// </summary>
        public static string DajWersjePliku()
        {
            string lPlik = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Updater).Assembly.CodeBase).LocalPath), "Aktualizator.exe");
            return File.Exists(lPlik) ? FileVersionInfo.GetVersionInfo(lPlik).FileVersion : null;
        }
    }
}
