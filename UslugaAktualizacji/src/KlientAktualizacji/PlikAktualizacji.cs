/*
 * WCF message that sends update content as a stream body, with its version in a required header.
 */
namespace UslugaAktualizacji.KlientAktualizacji
{
    using System.IO;
    using System.ServiceModel;

    [MessageContract]
    public class PlikAktualizacji
    {
        [MessageHeader(MustUnderstand = true)]
        public string Wersja { get; set; }

        [MessageBodyMember]
        public Stream Zawartosc { get; set; }
    }
}
