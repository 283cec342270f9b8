/*
 * Asks the update server's metadata service for the newest version of one system and returns it in
 * the output argument. The endpoint is the context's main server address plus /Metadane, reached
 * over NetTcp or basic HTTP depending on the context's protocol string.
 */
using System;
using System.Activities;

using AktualizatorWspolne.Kontekst;
using UslugaAktualizacji;
using System.ServiceModel;

namespace WorkflowAktualizatora
{
    public sealed class PobierzNumerWersji : CodeActivity
    {
        public InArgument<KontekstAktualizatora> Kontekst { get; set; }
        public InArgument<string> NazwaSystemu { get; set; }
        public OutArgument<UslugaAktualizacji.WersjaWewnetrzna> NajnowszaWersja { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            KontekstAktualizatora kontekst = context.GetValue(Kontekst);
            string nazwaSystemu = context.GetValue(NazwaSystemu);

            // This default instance is always replaced by the server's answer below.
            UslugaAktualizacji.WersjaWewnetrzna wersjaNajnowsza = new UslugaAktualizacji.WersjaWewnetrzna();
            EndpointAddress endpointAddress = new EndpointAddress(kontekst.GlownySerwer + "/Metadane");
            System.ServiceModel.Channels.Binding binding = null;
            if (kontekst.ProtokolKomunikacyjny == "tcp")
            {
                // Uses the default NetTcpBinding message size, unlike the schema downloads, which
                // raise it to int.MaxValue.
                binding = new NetTcpBinding();
            }
            if (kontekst.ProtokolKomunikacyjny == "http")
            {
                BasicHttpBinding binding2 = new BasicHttpBinding();
                // Only an address starting with lower-case https switches to transport security.
                if (kontekst.GlownySerwer.StartsWith("https"))
                {
                    binding2.Security.Mode = BasicHttpSecurityMode.Transport;

                };
                binding = binding2;
            }

            ChannelFactory<UslugaAktualizacji.IMetadaneWersji> channelFactory = new ChannelFactory<UslugaAktualizacji.IMetadaneWersji>(binding, endpointAddress);
            // Any protocol other than tcp or http leaves binding null when the factory is built.
            UslugaAktualizacji.IMetadaneWersji kanalMetadanych = channelFactory.CreateChannel();
            wersjaNajnowsza = kanalMetadanych.PobierzOznaczenieNajnowszejWersji(nazwaSystemu);

            context.SetValue(NajnowszaWersja, wersjaNajnowsza);
        }
    }
}
