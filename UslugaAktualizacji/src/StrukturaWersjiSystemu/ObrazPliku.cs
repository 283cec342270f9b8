/*
 * Leaf file node of a file-system image, carrying four strings: PlikRepo, Sciezka, Wersja and
 * SumaKontrolna. Clone copies these and the name into a new instance, with no recursion since a
 * file has no children.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    [DataContract]
    public class ObrazPliku : ObrazSkladnikaSystemuPlikow
    {
        [DataMember]
        public string PlikRepo { get; set; }
        [DataMember]
        public string Sciezka { get; set; }
        [DataMember]
        public string Wersja { get; set; }
        [DataMember]
        public string SumaKontrolna { get; set; }

        public override object Clone()
        {
            var obrazPliku = new ObrazPliku()
            {
                Nazwa = this.Nazwa,
                Sciezka = this.Sciezka,
                PlikRepo = this.PlikRepo,
                SumaKontrolna = this.SumaKontrolna,
                Wersja = this.Wersja
            };
            return obrazPliku;
        }
    }
}
