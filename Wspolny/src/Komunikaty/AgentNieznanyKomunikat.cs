/*
 * Builds a reply that carries an unrecognised message's raw text and, when that text deserialises
 * as a base message, copies that message's call id and original client into the reply.
 */
using System;

namespace Wspolny.Komunikaty
{
    /// <summary>
    /// Odpowiedz na żądanie od Agenta Sylador, służy jako informacja o nieznanym komunikacie.
    /// </summary>
    public class AgentNieznanyKomunikat : BazowyKomunikat
    {
        public AgentNieznanyKomunikat() : base()
        {
        }
        public AgentNieznanyKomunikat(string tresc) : base()
        {
            this.Tresc = tresc;
            // Any deserialisation failure is swallowed, so both copied fields keep their defaults
            // while Tresc still holds the raw text.
            try
            {
                BazowyKomunikat k = Pomocnicze.SerializacjaXML.Odserializuj<BazowyKomunikat>(tresc);
                this.IdWywolaniaBlednegoKomunikatu = k.IdWywolania;
                this.PierwotnyKlient = k.PierwotnyKlient;
            }
            catch { }
        }

        public string IdWywolaniaBlednegoKomunikatu { get; set; }
        public string Tresc { get; set; }
        [NonSerialized]
        public static readonly TimeSpan OkresTrwalosci = TimeSpan.FromHours(1);
    }
}
