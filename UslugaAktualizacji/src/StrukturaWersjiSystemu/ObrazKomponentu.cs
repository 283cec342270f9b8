/*
 * Image of one component: its name, version, a list of registry root keys and a list of root
 * folders. The constructor seeds one empty root key for each name of the EUlRejestru enum. Path
 * lookups turn a string into segments with Parsuj and descend level by level, matching names
 * case-insensitively and only among nodes that have a Zawartosc property, so file and value nodes
 * are never returned. Clone deep-copies both trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    [DataContract]
    public class ObrazKomponentu : ICloneable
    {
        public ObrazKomponentu()
        {
            Rejestr = new System.Collections.Generic.List<ObrazKluczaRejestru>();
            SystemPlikow = new System.Collections.Generic.List<ObrazFolderu>();
            Wersja = new WersjaWewnetrzna();

            // Root keys come from the enum names, so a registry path is found only if its first
            // segment equals one of them, ignoring case.
            foreach(string s in typeof(EUlRejestru).GetEnumNames())
            {
                Rejestr.Add(new ObrazKluczaRejestru() { Nazwa = s });
            }
        }

        [DataMember]
        public string Nazwa { get; set; }
        [DataMember]
        public List<ObrazKluczaRejestru> Rejestr { get; set; }
        [DataMember]
        public List<ObrazFolderu> SystemPlikow { get; set; }
        [DataMember]
        public WersjaWewnetrzna Wersja { get; set; }

        /// <summary>
        /// The path list is shortened in place as the search descends, so the caller's list
        /// changes.
        /// </summary>
        public ObrazFolderu OtworzObrazFolderu(List<string> sciezka)
        {
            List<ObrazSkladnikaInstalacji> obrazySkladnikowInstalacji = new List<ObrazSkladnikaInstalacji>();
            foreach (var folder in this.SystemPlikow)
            {
                obrazySkladnikowInstalacji.Add(folder);
            }
            return ZnajdzSkladnikInstalacji(sciezka, obrazySkladnikowInstalacji) as ObrazFolderu;
        }

        public ObrazKluczaRejestru OtworzObrazKluczaRejestru(List<string> sciezka)
        {
            List<ObrazSkladnikaInstalacji> obrazySkladnikowInstalacji = new List<ObrazSkladnikaInstalacji>();
            foreach (var folder in this.Rejestr)
            {
                obrazySkladnikowInstalacji.Add(folder);
            }
            return ZnajdzSkladnikInstalacji(sciezka, obrazySkladnikowInstalacji) as ObrazKluczaRejestru;
        }

        private ObrazSkladnikaInstalacji ZnajdzSkladnikInstalacji(List<string> sciezka, List<ObrazSkladnikaInstalacji> obrazySkladnikowInstalacji)
        {
            // A null argument or an empty path gives null rather than an exception.
            if (sciezka == null || obrazySkladnikowInstalacji == null || sciezka.Count <= 0)
            {
                return null;
            }

            // Only containers qualify, checked by reflection for a Zawartosc property; e.g. path
            // ["A","b"] matches a top folder named "a", then a child folder "B" inside it, but
            // never a file named "b".
            ObrazSkladnikaInstalacji aktualnyElement = obrazySkladnikowInstalacji.FirstOrDefault(o => string.Compare(o.Nazwa, sciezka[0], true) == 0 && o.GetType().GetProperty("Zawartosc") != null);
            if (aktualnyElement == null)
            {
                return null;
            }

            if (sciezka.Count == 1)
            {
                return aktualnyElement;
            }
            // Dropping the matched segment lets the recursive call find the next name at index 0.
            sciezka.RemoveAt(0);

            List<ObrazSkladnikaInstalacji> listaPodSkladnikow = new List<ObrazSkladnikaInstalacji>();
            try
            {
                // dynamic reads Zawartosc from either ObrazFolderu or ObrazKluczaRejestru; if
                // binding fails, the catch gives null.
                foreach (var skladnik in (aktualnyElement as dynamic).Zawartosc)
                {
                    listaPodSkladnikow.Add(skladnik);
                }
            }
            catch
            {
                return null;
            }

            return ZnajdzSkladnikInstalacji(sciezka, listaPodSkladnikow);
        }

        public ObrazFolderu OtworzObrazFolderu(string sciezka)
        {
            return OtworzObrazFolderu(sciezka.Parsuj());
        }

        public ObrazKluczaRejestru OtworzObrazKluczaRejestru(string sciezka)
        {
            return OtworzObrazKluczaRejestru(sciezka.Parsuj());
        }



        public object Clone()
        {
            var obrazKomponentu = new ObrazKomponentu() { Nazwa = Nazwa, Wersja = Wersja };
            obrazKomponentu.SystemPlikow.AddRange(SystemPlikow.Select(f => f.Clone() as ObrazFolderu));
            // The constructor already added the default root keys, so they are cleared first to
            // keep the cloned keys from being appended as duplicates.
            obrazKomponentu.Rejestr.Clear();
            obrazKomponentu.Rejestr.AddRange(Rejestr.Select(k => k.Clone() as ObrazKluczaRejestru));
            return obrazKomponentu;
        }
    }
}
