/*
 * Leaf registry value holding a string and its ETypWartosciRejestru type; Clone copies name, type
 * and value, with no recursion needed.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    [DataContract]
    public class ObrazWartosciRejestru : ObrazSkladnikaRejestru
    {
        [DataMember]
        public string Wartosc { get; set; }
        [DataMember]
        public ETypWartosciRejestru Typ { get; set; }

        public override object Clone()
        {
            return new ObrazWartosciRejestru() { Nazwa = this.Nazwa, Typ = this.Typ, Wartosc = this.Wartosc };
        }
    }
}
