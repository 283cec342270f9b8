// Stand-in for the update server that the updater service (003) reaches over WCF: IMetadaneWersji at
// <adres>/Metadane and ISerwerPlikow at <adres>/Pliki, <adres> = http(or net.tcp)://127.0.0.1:PORT/Aktualizacje/SerwerAktualizacji.svc.
// Usage: SerwerAktualizacji PORT FOLDER [tcp]   |   SerwerAktualizacji --przyklad FOLDER [1|2]
// FOLDER: Metadane.bin (RepozytoriumBinarneWersji) and the files at each version's SciezkaWRepozytorium.
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using UslugaAktualizacji;
using UslugaAktualizacji.MetadanePlikow;
using UslugaAktualizacji.SerwerPlikow;

namespace SerwerAktualizacji
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class Serwer : IMetadaneWersji, ISerwerPlikow
    {
        public const string PlikMetadanych = "Metadane.bin";
        readonly string katalog;

        public Serwer(string katalog) { this.katalog = katalog; }

        // Read on every call: a version published into the folder is served at once.
        RepozytoriumBinarneWersji Repozytorium()
        {
            var repo = new RepozytoriumBinarneWersji(File.OpenRead(Path.Combine(katalog, PlikMetadanych)));
            repo.Wczytaj();
            return repo;
        }

        public WersjaWewnetrzna PobierzOznaczenieNajnowszejWersji(string system)
        {
            Console.WriteLine("Metadane: najnowsza wersja " + system);
            return Repozytorium().PobierzOznaczenieNajnowszejWersji(system);
        }

        public SchematyWersji PobierzSchematyWersjiSystemu(string system)
        {
            Console.WriteLine("Metadane: schematy " + system);
            return Repozytorium().PobierzSchematyWersjiSystemu(system);
        }

        string Plik(string system, string nazwa, string wersja)
        {
            var schematy = Repozytorium().PobierzSchematyWersjiSystemu(system) ?? throw new FaultException("Nieznany system " + system);
            var info = schematy.PobierzInfoRepozytoriumPliku(nazwa, wersja) ?? throw new FaultException("Brak pliku " + nazwa + " " + wersja);
            return Path.Combine(katalog, info.SciezkaWRepozytorium.Replace('\\', Path.DirectorySeparatorChar));
        }

        public PartycjonowanyPlik PobierzPartycjonowanyPlik(string system, string nazwa, string wersja, long zadanaWielkoscPartycji)
        {
            Console.WriteLine("Pliki: {0} {1} {2}", system, nazwa, wersja);
            return new PartycjonowanyPlik(system, nazwa, wersja, zadanaWielkoscPartycji, new FileInfo(Plik(system, nazwa, wersja)).Length);
        }

        public PartycjaPliku PobierzPartycjePliku(ZadaniePartycjiPliku zadanie)
        {
            Console.WriteLine("Pliki: {0} {1} partycja {2}", zadanie.NazwaPliku, zadanie.WersjaPliku, zadanie.NumerPartycji);
            using (var plik = File.OpenRead(Plik(zadanie.System, zadanie.NazwaPliku, zadanie.WersjaPliku)))
            {
                plik.Position = zadanie.NumerPartycji * zadanie.RozmiarPartycji;
                var dane = new BinaryReader(plik).ReadBytes((int)zadanie.RozmiarPartycji);
                return new PartycjaPliku(zadanie.IdPliku, zadanie.NazwaPliku, zadanie.WersjaPliku, zadanie.NumerPartycji, plik.Position >= plik.Length) { Dane = dane };
            }
        }

        public static ServiceHost Uruchom(int port, string katalog, bool tcp = false)
        {
            var host = new ServiceHost(new Serwer(katalog), new Uri((tcp ? "net.tcp" : "http") + "://127.0.0.1:" + port + "/Aktualizacje/SerwerAktualizacji.svc"));
            // Under Mono two HTTP endpoints need a binding object each (else the second is unreachable),
            // two net.tcp endpoints one shared object (else the port is bound twice).
            var tcpWiazanie = new NetTcpBinding();
            host.AddServiceEndpoint(typeof(IMetadaneWersji), tcp ? tcpWiazanie : (Binding)new BasicHttpBinding(), "Metadane");
            host.AddServiceEndpoint(typeof(ISerwerPlikow), tcp ? tcpWiazanie : (Binding)new BasicHttpBinding(), "Pliki");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            if (args[0] == "--przyklad")
            {
                Przyklad.Zapisz(args[1], args.Length > 2 ? int.Parse(args[2]) : 2);
                return;
            }
            var host = Uruchom(int.Parse(args[0]), Path.GetFullPath(args[1]), args.Length > 2 && args[2] == "tcp");
            Console.WriteLine("SerwerAktualizacji: " + host.BaseAddresses[0] + " (" + args[1] + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
