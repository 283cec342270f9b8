/*
 * Downloads the version schemas of one system from the update server's metadata service and
 * returns them in the output argument. The tcp and http branches each build their own binding,
 * endpoint and channel to the main server address plus /Metadane, both with the largest message
 * size. If the protocol string matches neither branch, no call is made and the output is the empty
 * SchematyWersji created first.
 */
using System;
using System.Activities;

using AktualizatorWspolne.Kontekst;
using UslugaAktualizacji;
using System.ServiceModel;

namespace WorkflowAktualizatora
{
    public sealed class PobierzSchematyWersji : CodeActivity
    {
        public InArgument<KontekstAktualizatora> Kontekst { get; set; }
        public InArgument<string> NazwaSystemu { get; set; }
        public OutArgument<UslugaAktualizacji.SchematyWersji> SchematyWersjiSystemu { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            KontekstAktualizatora kontekst = context.GetValue(Kontekst);
            string nazwaSystemu = context.GetValue(NazwaSystemu);

            // This empty object stays the output when the protocol is neither tcp nor http.
            UslugaAktualizacji.SchematyWersji schematyWersjiSystemu = new UslugaAktualizacji.SchematyWersji();

            if (kontekst.ProtokolKomunikacyjny == "tcp")
            {
                EndpointAddress endpointAddress;
                System.ServiceModel.Channels.Binding binding;

                // Raises the reply limit from the WCF default of 65536 bytes to int.MaxValue,
                // 2147483647, so large schema sets can be received.
                binding = new NetTcpBinding
                {
                    MaxReceivedMessageSize = int.MaxValue       // super-duperkogigantyczny rozmiar
                };
                endpointAddress = new EndpointAddress(kontekst.GlownySerwer + "/Metadane");
                ChannelFactory<UslugaAktualizacji.IMetadaneWersji> channelFactory = new ChannelFactory<UslugaAktualizacji.IMetadaneWersji>(binding, endpointAddress);
                UslugaAktualizacji.IMetadaneWersji kanalMetadanych = channelFactory.CreateChannel();
                schematyWersjiSystemu = kanalMetadanych.PobierzSchematyWersjiSystemu(nazwaSystemu);
            }
            if (kontekst.ProtokolKomunikacyjny == "http")
            {
                EndpointAddress endpointAddress;
                System.ServiceModel.Channels.Binding binding;

                BasicHttpBinding binding2 = new BasicHttpBinding();
                // This is a case-sensitive prefix test: an address starting with HTTPS in capitals
                // keeps the default security.
                if (kontekst.GlownySerwer.StartsWith("https"))
                {
                    binding2.Security.Mode = BasicHttpSecurityMode.Transport;

                };
                // Same largest size as in the tcp branch.
                binding2.MaxReceivedMessageSize = int.MaxValue;
                endpointAddress = new EndpointAddress(kontekst.GlownySerwer + "/Metadane");

                binding = binding2;

                ChannelFactory<UslugaAktualizacji.IMetadaneWersji> channelFactory = new ChannelFactory<UslugaAktualizacji.IMetadaneWersji>(binding, endpointAddress);
                UslugaAktualizacji.IMetadaneWersji kanalMetadanych = channelFactory.CreateChannel();
                // This is the same service operation as in the tcp branch; only the binding
                // differs.
                schematyWersjiSystemu = kanalMetadanych.PobierzSchematyWersjiSystemu(nazwaSystemu);
            }

            context.SetValue(SchematyWersjiSystemu, schematyWersjiSystemu);
        }
    }
}
