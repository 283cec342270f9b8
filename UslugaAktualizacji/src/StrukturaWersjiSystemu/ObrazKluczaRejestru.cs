/*
 * Registry-key node of a component image, whose Zawartosc holds nested keys and values. Clone
 * creates a key with the same name and adds a clone of each child, recursing through nested keys,
 * so editing the copied tree leaves the original untouched.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    [DataContract]
    public class ObrazKluczaRejestru : ObrazSkladnikaRejestru
    {
        public ObrazKluczaRejestru()
        {
            Zawartosc = new System.Collections.Generic.List<ObrazSkladnikaRejestru>();
        }

        [DataMember]
        public System.Collections.Generic.List<ObrazSkladnikaRejestru> Zawartosc { get; set; }

        public override object Clone()
        {
            var kluczRejestru = new ObrazKluczaRejestru() { Nazwa = this.Nazwa };
            foreach (ObrazSkladnikaRejestru skladnik in Zawartosc)
            {
                kluczRejestru.Zawartosc.Add(skladnik.Clone() as ObrazSkladnikaRejestru);
            }

            return kluczRejestru;
        }
    }
}
