/*
 * Maps a komunikat XML message that confirms tasks. The root carries typ, wersja, regon, komorka
 * and id-knt-ks attributes and one potwierdzenie-zadan element, which holds a single zadanie with
 * id, status and progress attributes and a tekst-bledu element. Every public property reads and
 * writes a private backing field. Progress takes a detour: the XML attribute binds to a string
 * property that parses the text and stores the result in a nullable int, which the progress
 * property exposes.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Mitaria.Lanlavex.Osoz.Edi.ZadaniaPostera
{
    [XmlRoot("komunikat")]
    public class KomunikatZadaniaPostera
    {
        private komunikatPotwierdzeniezadan potwierdzeniezadanField;

        private string typField;

        /// <summary>
        /// A byte, so the wersja attribute must be an integer from 0 to 255 or deserialization
        /// throws.
        /// </summary>
        private byte wersjaField;

        private string regonField;

        private string komorkaField;

        /// <summary>
        /// Unsigned, so a negative id-knt-ks value such as -1 cannot be read and makes
        /// deserialization throw.
        /// </summary>
        private uint idkntksField;

        /// <remarks/>
        [XmlElement("potwierdzenie-zadan")]
        public komunikatPotwierdzeniezadan potwierdzeniezadan
        {
            get
            {
                return this.potwierdzeniezadanField;
            }
            set
            {
                this.potwierdzeniezadanField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute]
        public string typ
        {
            get
            {
                return this.typField;
            }
            set
            {
                this.typField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute()]
        public byte wersja
        {
            get
            {
                return this.wersjaField;
            }
            set
            {
                this.wersjaField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute]
        public string regon
        {
            get
            {
                return this.regonField;
            }
            set
            {
                this.regonField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute]
        public string komorka
        {
            get
            {
                return this.komorkaField;
            }
            set
            {
                this.komorkaField = value;
            }
        }



        /// <remarks/>
        [XmlAttribute("id-knt-ks")]
        public uint idkntks
        {
            get
            {
                return this.idkntksField;
            }
            set
            {
                this.idkntksField = value;
            }
        }
    }
    public class komunikatPotwierdzeniezadan {

        /// <summary>
        /// Holds one zadanie rather than a list; the element name comes from the property name
        /// because no attribute renames it.
        /// </summary>
        private komunikatPotwierdzeniezadanZadanie zadanieField;

        /// <remarks/>
        public komunikatPotwierdzeniezadanZadanie zadanie {
            get {
                return this.zadanieField;
            }
            set {
                this.zadanieField = value;
            }
        }
    }

    public class komunikatPotwierdzeniezadanZadanie {

        private string tekstbleduField;

        private int idField;

        private string statusField;

        /// <summary>
        /// Stays null until a progress attribute with parseable text arrives.
        /// </summary>
        private int? progressField;

        /// <remarks/>
        [XmlElement("tekst-bledu")]
        public string tekstbledu {
            get {
                return this.tekstbleduField;
            }
            set {
                this.tekstbleduField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute]
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute]
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }

        /// <remarks/>
        [XmlAttribute("progress")]
        public string progressString {
            get {
                // Always null, so the progress attribute is left out when serializing.
                return null;
            }
            set {
                byte val;
                // byte.TryParse accepts only 0 to 255: "42" stores 42, while "300", "-1" or "abc"
                // leave progressField as it was, which is null if no valid value came before.
                if (byte.TryParse(value, out val))
                    progressField = val;
            }
        }

		public int? progress {
			get
			{
				return this.progressField;
			}
			set
			{
				this.progressField = value;
			}
		}

	}
}
