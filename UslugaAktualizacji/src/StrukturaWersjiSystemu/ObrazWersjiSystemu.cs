/*
 * Image of a whole system at one version: a name, four version numbers and a list of component
 * images. Wersja is rebuilt from the four numbers on each read and carries no DataMember, so only
 * the numbers are serialized. Clone copies the name and numbers and deep-clones each component.
 */
using System.Runtime.Serialization;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    [DataContract]
    public class ObrazWersjiSystemu : System.ICloneable
    {
        public ObrazWersjiSystemu(string nazwa)
        {
            Nazwa = nazwa;
            Komponenty = new System.Collections.Generic.List<ObrazKomponentu>();
        }

        [DataMember]
        public string Nazwa { get; set; }
        [DataMember]
        public uint Duza { get; set; }
        [DataMember]
        public uint Mala { get; set; }
        [DataMember]
        public uint Kompilacja { get; set; }
        [DataMember]
        public uint Poprawka { get; set; }

        /// <summary>
        /// There is no setter; e.g. Duza 2, Mala 1, Kompilacja 0 and Poprawka 5 make this return
        /// new WersjaWewnetrzna(2, 1, 0, 5).
        /// </summary>
        public WersjaWewnetrzna Wersja
        {
            get { return new WersjaWewnetrzna(Duza, Mala, Kompilacja, Poprawka); }
        }
        [DataMember]
        public System.Collections.Generic.List<ObrazKomponentu> Komponenty { get; set; }

        public object Clone()
        {
            ObrazWersjiSystemu wynik = new ObrazWersjiSystemu(this.Nazwa){Duza = this.Duza, Mala = this.Mala, Kompilacja = this.Kompilacja, Poprawka = this.Poprawka};
            foreach (var komponent in Komponenty)
            {
                wynik.Komponenty.Add(komponent.Clone() as ObrazKomponentu);
            }

            return wynik;
        }
    }
}
