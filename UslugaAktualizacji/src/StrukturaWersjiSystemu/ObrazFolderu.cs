/*
 * Folder node of a file-system image, whose Zawartosc holds child folders and files. Clone copies
 * the name and adds a clone of each child made by that child's own Clone, so nested folders are
 * copied recursively and the copy shares no child nodes.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    [DataContract]
    public class ObrazFolderu : ObrazSkladnikaSystemuPlikow
    {
        public ObrazFolderu()
        {
            Zawartosc = new System.Collections.Generic.List<ObrazSkladnikaSystemuPlikow>();
        }

        [DataMember]
        public System.Collections.Generic.List<ObrazSkladnikaSystemuPlikow> Zawartosc { get; set; }

        public override object Clone()
        {
            var folder = new ObrazFolderu() { Nazwa = this.Nazwa };
            foreach (ObrazSkladnikaSystemuPlikow skladnik in Zawartosc)
            {
                folder.Zawartosc.Add(skladnik.Clone() as ObrazSkladnikaSystemuPlikow);
            }

            return folder;
        }
    }
}
