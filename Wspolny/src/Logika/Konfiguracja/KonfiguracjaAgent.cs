using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Wspolny.DAL;

namespace Wspolny.Logika.Konfiguracja
{
    /// <summary>
    /// Agent settings. Firebird and Oracle settings are kept side by side; KonfiguracjaPolaczenia
    /// is the one of the selected database type, and setting it fills the slot of its own type.
    /// </summary>
    public class KonfiguracjaAgent : KonfiguracjaObserwowana
    {
        private int fIdKlienta, fIdAgenta;
        private TypBazyDanychAgenta fTypBazyDanych;
        private TimeSpan fCzasOczekiwaniaNaPolaczenie;
        private KonfiguracjaPolaczeniaFirebird fKonfiguracjaFirebird;
        private KonfiguracjaPolaczeniaOracle fKonfiguracjaOracle;

        public int IdKlienta { get => fIdKlienta; set => Ustaw(ref fIdKlienta, value); }
        public int IdAgenta { get => fIdAgenta; set => Ustaw(ref fIdAgenta, value); }
        public TypBazyDanychAgenta TypBazyDanych { get => fTypBazyDanych; set => Ustaw(ref fTypBazyDanych, value); }

        [XmlIgnore]
        public TimeSpan CzasOczekiwaniaNaPolaczenie { get => fCzasOczekiwaniaNaPolaczenie; set => Ustaw(ref fCzasOczekiwaniaNaPolaczenie, value); }

        /// <summary>
        /// XmlSerializer writes a TimeSpan as an empty element, so the file holds the tick count.
        /// </summary>
        [XmlElement("CzasOczekiwaniaNaPolaczenie"), IgnoreDataMember]
        public long CzasOczekiwaniaNaPolaczenieTicks
        {
            get => CzasOczekiwaniaNaPolaczenie.Ticks;
            set => CzasOczekiwaniaNaPolaczenie = TimeSpan.FromTicks(value);
        }

        public KonfiguracjaPolaczeniaFirebird KonfiguracjaFirebird { get => fKonfiguracjaFirebird; set => Ustaw(ref fKonfiguracjaFirebird, value); }
        public KonfiguracjaPolaczeniaOracle KonfiguracjaOracle { get => fKonfiguracjaOracle; set => Ustaw(ref fKonfiguracjaOracle, value); }

        [XmlIgnore, IgnoreDataMember]
        public IKonfiguracjaPolaczenia KonfiguracjaPolaczenia
        {
            get
            {
                if (TypBazyDanych == TypBazyDanychAgenta.Oracle)
                    return KonfiguracjaOracle;
                return KonfiguracjaFirebird;
            }
            set
            {
                if (value is KonfiguracjaPolaczeniaOracle)
                    KonfiguracjaOracle = (KonfiguracjaPolaczeniaOracle)value;
                else
                    KonfiguracjaFirebird = (KonfiguracjaPolaczeniaFirebird)value;
            }
        }
    }
}
