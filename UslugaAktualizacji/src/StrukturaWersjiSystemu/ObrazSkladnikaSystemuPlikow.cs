/*
 * Abstract base for folder and file nodes; it registers both subtypes for serialization and adds
 * the CzyTymczasowy flag.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji.StrukturaWersjiSystemu
{
    [System.Serializable]
    [DataContract]
    [XmlInclude(typeof(ObrazFolderu))]
    [XmlInclude(typeof(ObrazPliku))]
    [KnownType(typeof(ObrazFolderu))]
    [KnownType(typeof(ObrazPliku))]
    public abstract class ObrazSkladnikaSystemuPlikow : ObrazSkladnikaInstalacji
    {
        public ObrazSkladnikaSystemuPlikow()
        {
            // Each new folder or file starts with the flag set to Nie.
            CzyTymczasowy = EOdpowiedzOgolna.Nie;
        }

        [DataMember]
        public EOdpowiedzOgolna CzyTymczasowy { get; set; }
    }
}
