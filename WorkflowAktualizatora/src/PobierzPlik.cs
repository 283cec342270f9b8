/*
 * Downloads one version of a file from one or more servers, splitting it into 32768-byte
 * partitions and resuming from a partial file on disk. It first finds or creates the database
 * records for the file and its version, and the version's GuidPliku names both the ".part"
 * progress file and the finished file. Each source address gets its own parallel thread and WCF
 * channel. All threads share one partitioned-file object: they take tasks from it and add the
 * partitions they receive under a lock. Once every thread ends, a complete file is merged and
 * written, and the ".part" file is deleted.
 */
using System;
using System.Activities;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

using DaneInstalacji.Encje;
using DaneInstalacji.Model;

using UslugaAktualizacji.AkcjePobieraniaPlikow;
using UslugaAktualizacji.SerwerPlikow;

using WorkflowAktualizatora.Widoki;

namespace WorkflowAktualizatora
{
    [Designer(typeof(PobierzPlikDesigner))]
    public sealed class PobierzPlik : CodeActivity
    {
        public InArgument<string> FolderPobierania { get; set; }

        public InArgument<UslugaAktualizacji.AkcjePobieraniaPlikow.PobierzPlik> Akcja { get; set; }

        public InArgument<DaneInstalcjiKontekstNowy> DaneInstalacji { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            var akcja = Akcja.Get(context);
            var folder = FolderPobierania.Get(context);
            var danInstalacji = DaneInstalacji.Get(context);
            
            // Pobranie schematu opisującego pliki aktualizatora, reprezentacji pliku w bazie danych
            var sciaganyPlikRepo = danInstalacji.Pliki.FirstOrDefault(p => p.Nazwa == akcja.Nazwa);
            // An unknown name gets a new Plik that is saved at once, so the version record below
            // can point to a stored parent.
            if (sciaganyPlikRepo == null)
            {
                sciaganyPlikRepo = new Plik { Nazwa = akcja.Nazwa, };
                danInstalacji.Pliki.AddObject(sciaganyPlikRepo);
                danInstalacji.SaveChanges();
            }
            // ToList loads every version with its Plik, so the filter runs in memory and matches
            // by Plik object reference.
            var sciaganyPlik = danInstalacji.WersjePlikow.Include("Plik").ToList()
                .FirstOrDefault(wp => wp.Plik == sciaganyPlikRepo && wp.Wersja.Wewnetrzna == akcja.Wersja);
            if (sciaganyPlik == null)
            {
                sciaganyPlik = new WersjaPliku { Wersja = Wersja.ZWewnetrznej(akcja.Wersja), };
                sciaganyPlikRepo.DodajWersje(sciaganyPlik);
                danInstalacji.WersjePlikow.Add(sciaganyPlik);
                danInstalacji.SaveChanges();
            }

            // Naming the progress file by the version's GuidPliku lets a later run for the same
            // version resume from the partitions already saved there.
            var sciezkaSciaganegoPliku = string.Format("{0}\\{1}.part", folder, sciaganyPlik.GuidPliku);
            PartycjonowanyPlik scalanyPlik = null;
            if (File.Exists(sciezkaSciaganegoPliku))
            {
                scalanyPlik = PartycjonowanyPlik.WczytajZPliku(sciezkaSciaganegoPliku);
            }

            // Each source runs on its own thread with its own channel, and all of them share
            // scalanyPlik; ForEach returns only after every thread has left its loop.
            Parallel.ForEach(
                akcja.Zrodla, adres =>
                {
                    ISerwerPlikow serwer = null;
                    // "https" addresses also contain "http" and take this branch; only those that
                    // start with "https" get transport security.
                    if (adres.Contains("http"))
                    {
                        var wiazanieSerwera = new BasicHttpBinding();
                        if (adres.StartsWith("https"))
                        {
                            wiazanieSerwera.Security.Mode = BasicHttpSecurityMode.Transport;
                        }
                        // These limits are only ever raised, never lowered below a binding's
                        // existing value.
                        if (wiazanieSerwera.MaxReceivedMessageSize < 49152) wiazanieSerwera.MaxReceivedMessageSize = 49152;
                        if (wiazanieSerwera.ReaderQuotas.MaxArrayLength < 32768) wiazanieSerwera.ReaderQuotas.MaxArrayLength = 32768;
                        var adresSerwera = new EndpointAddress(adres + "/Pliki");
                        var fabrykaSerwera = new ChannelFactory<ISerwerPlikow>(wiazanieSerwera, adresSerwera);
                        serwer = fabrykaSerwera.CreateChannel();
                    }
                    else if (adres.Contains("net.tcp"))
                    {
                        var wiazanieSerwera = new NetTcpBinding();
                        // As over http: the default array quota is below one 32768-byte partition.
                        if (wiazanieSerwera.ReaderQuotas.MaxArrayLength < 32768) wiazanieSerwera.ReaderQuotas.MaxArrayLength = 32768;
                        var adresSerwera = new EndpointAddress(adres + "/Pliki");
                        var fabrykaSerwera = new ChannelFactory<ISerwerPlikow>(wiazanieSerwera, adresSerwera);
                        serwer = fabrykaSerwera.CreateChannel();
                    }
                    // The first thread to take the lock asks its server for the file description
                    // with 32768-byte partitions; later threads, and a run resumed from ".part",
                    // reuse the shared object.
                    lock (this)
                    {
                        if (scalanyPlik == null)
                        {
                            scalanyPlik = serwer.PobierzPartycjonowanyPlik(akcja.System, akcja.Nazwa, akcja.Wersja.ToString(), 32768);
                        }
                    }

                    while (!scalanyPlik.CzyKompletny)
                    {
                        try
                        {
                            ZadaniePartycjiPliku zadanie;
                            // Another server's thread may have completed the file since the loop test.
                            lock (scalanyPlik)
                            {
                                if (scalanyPlik.CzyKompletny) break;
                                zadanie = scalanyPlik.PobierzZadanie();
                            }
                            // The partition is fetched outside the lock so that several servers
                            // can download at the same time.
                            var partycja = serwer.PobierzPartycjePliku(zadanie);

                            // A null partition ends the loop for this server only; the other
                            // servers keep working.
                            if (partycja == null) break;

                            lock (scalanyPlik)
                            {
                                // Two servers can deliver the same partition number, and only the
                                // first copy is kept; the ".part" file is rewritten after each new
                                // partition so progress survives an interruption.
                                if (!scalanyPlik.CzyPosiadaPartycje(partycja.NumerPartycji))
                                {
                                    scalanyPlik.DodajPartycje(partycja);
                                    scalanyPlik.ZapiszDoPliku(sciezkaSciaganegoPliku);
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failure on any server is wrapped with system, name, version and
                            // sources; Parallel.ForEach then raises it as an AggregateException.
                            throw new Exception(
                                string.Format(
                                    "Nie udało się pobrać pliku."
                                    + "System=\"{0}\". "
                                    + "Nazwa=\"{1}\"; "
                                    + "Wersja=\"{2}\"; "
                                    + "Serwery=\"{3}\".",
                                    akcja.System, akcja.Nazwa, akcja.Wersja, akcja.Zrodla),
                                exc);
                        }
                    }

                    // Only an opened channel is closed.
                    if ((serwer as IClientChannel).State == CommunicationState.Opened)
                    {
                        (serwer as IClientChannel).Close();
                    }
                });

            // If every server stopped early on null partitions, the file can still be incomplete,
            // and nothing is written.
            if (!scalanyPlik.CzyKompletny)
            {
                throw new Exception(
                    string.Format(
                        "Nie udało się pobrać pliku."
                        + "System=\"{0}\". "
                        + "Nazwa=\"{1}\"; "
                        + "Wersja=\"{2}\"; "
                        + "Serwery=\"{3}\".",
                        akcja.System, akcja.Nazwa, akcja.Wersja, akcja.Zrodla));
            }
            // The merged content goes to a file named by the same GUID without the ".part" suffix.
            var plik = File.Create(string.Format("{0}\\{1}", folder, sciaganyPlik.GuidPliku));
            var scalone = scalanyPlik.PobierzScalony();
            plik.Write(scalone, 0, scalone.Count());
            plik.Close();

            // The progress file is removed only after the complete file has been written.
            File.Delete(sciezkaSciaganegoPliku);

            return;
        }

        protected override void CacheMetadata(CodeActivityMetadata metadata)
        {
            base.CacheMetadata(metadata);

            // These errors are reported when the workflow is validated, so Execute never runs with
            // an unbound argument.
            if (FolderPobierania == null)
            {
                metadata.AddValidationError("FolderPobierania powinien zostać ustawiony.");
            }
            if (Akcja == null)
            {
                metadata.AddValidationError("Akcja powinna zostać ustawiona.");
            }
            if (DaneInstalacji == null)
            {
                metadata.AddValidationError("DaneInstalacji powinny zostać ustawione.");
            }
        }
    }
}
