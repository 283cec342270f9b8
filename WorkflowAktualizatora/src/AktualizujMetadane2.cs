/*
 * Asks the update server's metadata service for the newest version of one system, logs it and
 * returns it through the InOut argument. When that version is higher than the one recorded in the
 * context, or the local schema file is missing, it also downloads the version schemas and stores
 * them with BinaryFormatter under the working directory. Execute first copies the context and
 * system name into fields, and the helper methods read those fields, so they work only after that
 * step. Each server call opens its own channel from a new ChannelFactory.
 */
using System;
using System.Activities;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Security.Cryptography;

using AktualizatorWspolne.Dziennik;
using AktualizatorWspolne.Kontekst;
using UslugaAktualizacji;

namespace WorkflowAktualizatora
{
    public sealed class AktualizujMetadane2 : CodeActivity
    {
        public InArgument<KontekstAktualizatora> Kontekst { get; set; }
        public InArgument<string> NazwaSystemu { get; set; }
        public InOutArgument<WersjaWewnetrzna> NajnowszaWersja { get; set; }

        /// <summary>
        /// Set at the start of every Execute; the helpers read these fields instead of taking
        /// parameters.
        /// </summary>
        KontekstAktualizatora kontekst;
        string nazwaSystemu;

        protected override void Execute(CodeActivityContext context)
        {
            kontekst = context.GetValue(Kontekst);
            nazwaSystemu = context.GetValue(NazwaSystemu);

            DziennikZdarzen dziennik = ManagerDziennika.PobierzDziennik();

            UslugaAktualizacji.WersjaWewnetrzna najnowszaWersja = PobierzNumerWersji();

            dziennik.Dodaj(ETypZdarzenia.Message, 3, String.Format("Wersja na serwerze {0}", najnowszaWersja.ToString()), null);

            // For example, a system named abc gives the path <working
            // dir>\Schematy\abc_schematy.bin.
            string plikSchematy = Path.Combine(kontekst.KatalogRoboczy, "Schematy", nazwaSystemu + "_schematy.bin");
            // A newer server version or a missing file triggers the download; equal versions with
            // the file present skip the second server call.
            if ((najnowszaWersja > kontekst.Systemy[nazwaSystemu].Wersja) || (!File.Exists(plikSchematy)))
            {
                UslugaAktualizacji.SchematyWersji schematyWersjiSystemu = PobierzSchematyWersji();

                // Must run before the write, since File.Open does not create the Schematy folder.
                SprawdzPodkatalog(kontekst.KatalogRoboczy, "Schematy");

                ZapiszDoPliku(schematyWersjiSystemu, plikSchematy);
            }

            context.SetValue(NajnowszaWersja, najnowszaWersja);
        }

        UslugaAktualizacji.WersjaWewnetrzna PobierzNumerWersji()
        {
            UslugaAktualizacji.IMetadaneWersji kanalMetadanych = UtworzKanalMetadanych();
            UslugaAktualizacji.WersjaWewnetrzna wersjaNajnowsza = kanalMetadanych.PobierzOznaczenieNajnowszejWersji(this.nazwaSystemu);
            return wersjaNajnowsza;
        }

        UslugaAktualizacji.IMetadaneWersji UtworzKanalMetadanych()
        {
            EndpointAddress endpointAddress = new EndpointAddress(this.kontekst.GlownySerwer + "/Metadane");
            System.ServiceModel.Channels.Binding binding = null;
            // The comparisons are exact: any other protocol value, or the same word in other
            // letter case, leaves binding null.
            if (this.kontekst.ProtokolKomunikacyjny == "tcp")
            {
                binding = new NetTcpBinding
                {
                    MaxReceivedMessageSize = int.MaxValue       // super-duperkogigantyczny rozmiar
                };
            }
            if (this.kontekst.ProtokolKomunikacyjny == "http")
            {
                BasicHttpBinding binding2 = new BasicHttpBinding();
                // This is a case-sensitive prefix test; a plain http address keeps the default
                // security mode.
                if (this.kontekst.GlownySerwer.StartsWith("https"))
                {
                    binding2.Security.Mode = BasicHttpSecurityMode.Transport;

                };
                binding2.MaxReceivedMessageSize = int.MaxValue;       // super-duperkogigantyczny rozmiar
                binding = binding2;
            }

            ChannelFactory<UslugaAktualizacji.IMetadaneWersji> channelFactory = new ChannelFactory<UslugaAktualizacji.IMetadaneWersji>(binding, endpointAddress);
            // A new factory is built on every call, so the version request and the schema request
            // use separate channels.
            return channelFactory.CreateChannel();
        }

        UslugaAktualizacji.SchematyWersji PobierzSchematyWersji()
        {
            UslugaAktualizacji.IMetadaneWersji kanalMetadanych = UtworzKanalMetadanych();
            UslugaAktualizacji.SchematyWersji schematy = kanalMetadanych.PobierzSchematyWersjiSystemu(this.nazwaSystemu);

            return schematy;
        }

        void SprawdzPodkatalog(string katalogRoboczy, string podkatalog)
        {
            DirectoryInfo dir = new DirectoryInfo(katalogRoboczy);
            if (!dir.Exists)
            {
                // A missing working directory is an error and is not created; only the subfolder
                // is created on demand.
                throw new Exception(String.Format("Podany katalog roboczy nie istnieje: \"{0}\".", katalogRoboczy));
            }
            if (!Directory.Exists(Path.Combine(katalogRoboczy, podkatalog)))
            {
                dir.CreateSubdirectory(podkatalog);
            }
        }

        void ZapiszDoPliku(object obiektDoZapisu, string plikZapisu)
        {
            // Create truncates an existing file, so no old bytes remain after the new data.
            Stream stream = File.Open(plikZapisu, FileMode.Create);
            BinaryFormatter bformatter = new BinaryFormatter();
            // Writes the whole SchematyWersji object graph; reading it back needs BinaryFormatter
            // and the same types.
            bformatter.Serialize(stream, obiektDoZapisu);
            stream.Close();
        }
    }
}
