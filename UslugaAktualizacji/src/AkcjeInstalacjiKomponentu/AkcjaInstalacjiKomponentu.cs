namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu
{
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using UslugaAktualizacji.AkcjeInstalacjiKomponentu.AkcjeDodatkowe;

    /// <summary>
    /// Base class for all installation action classes.
    /// </summary>
    /// <remarks>Supports XML serialization.</remarks>
    [DataContract]
    [KnownType(typeof(AkcjaDodatkowa))]
    [KnownType(typeof(DodajFolder))]
    [KnownType(typeof(DodajFolderTymczasowy))]
    [KnownType(typeof(DodajKluczRejestru))]
    [KnownType(typeof(DodajPlikKomponentu))]
    [KnownType(typeof(DodajPlikTymczasowy))]
    [KnownType(typeof(DodajWartoscRejestru))]
    [KnownType(typeof(KopiujFolder))]
    [KnownType(typeof(KopiujKluczRejestru))]
    [KnownType(typeof(KopiujPlik))]
    [KnownType(typeof(KopiujWartoscRejestru))]
    [KnownType(typeof(PrzeniesFolder))]
    [KnownType(typeof(PrzeniesKluczRejestru))]
    [KnownType(typeof(PrzeniesPlik))]
    [KnownType(typeof(PrzeniesWartoscRejestru))]
    [KnownType(typeof(Synchronizuj))]
    [KnownType(typeof(UsunFolder))]
    [KnownType(typeof(UsunKluczRejestru))]
    [KnownType(typeof(UsunPlik))]
    [KnownType(typeof(UsunWartoscRejestru))]
    [KnownType(typeof(WywolajModul))]
    [KnownType(typeof(WywolajShell))]
    [KnownType(typeof(WywolajSQL))]
    [KnownType(typeof(ZmienPlikKomponentu))]
    [KnownType(typeof(ZmienWartoscRejestru))]
    [Serializable]
    public abstract class AkcjaInstalacjiKomponentu : AkcjaInstalacji
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AkcjaInstalacjiKomponentu"/> class.
        /// </summary>
        public AkcjaInstalacjiKomponentu() {
            // Every action is critical unless the data says otherwise. This default only reaches
            // objects built through this constructor, including those made by XmlSerializer. The
            // data contract serializer does not run constructors, so a message that omits
            // CzyKrytyczna leaves it at the enum's zero value.
            CzyKrytyczna = EOdpowiedzOgolna.Tak;
        }

        /// <summary>
        /// Order of executing action..
        /// </summary>
        /// <value>
        /// The kolejnosc.
        /// </value>
        [XmlAttribute("Kolejnosc")]
        [DataMember]
        public uint Kolejnosc { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AkcjaInstalacjiKomponentu">AkcjaInstalacjiKomponentu</see> is critical.
        /// </summary>
        /// <value>
        /// <c>true</c> if critical; otherwise, <c>false</c>.
        /// </value>
        [XmlAttribute("Krytyczna")]
        [DataMember]
        public EOdpowiedzOgolna CzyKrytyczna { get; set; }

        /// <summary>
        /// Gets or sets the opis - description of checkout progress.
        /// </summary>
        /// <value>
        /// The opis.
        /// </value>
        [XmlAttribute("Opis")]
        [DataMember]
        public String Opis { get; set; }

        /// <summary>
        /// Gets or sets the korelacja.
        /// </summary>
        /// <value>
        /// The korelacja.
        /// </value>
        [XmlAttribute("Korelacja")]
        [DataMember]
        public Int32 Korelacja { get; set; }
    }

#region DodajFolder (class AkcjaInstalacjiKomponentu)

    /// <summary>
    /// Factory method for creating new folder.
    /// </summary>
    /// <remarks>Supports XML serialization.</remarks>
    [XmlRoot("DodajFolder")]
    [DataContract]
    [Serializable]
    public class DodajFolder : AkcjaInstalacjiKomponentu {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DodajFolder"/> class.
        /// </summary>
        public DodajFolder() {
            // Sciezka starts as an empty string, so a document without the Sciezka attribute
            // yields an empty path rather than null. Nazwa and GdyJuzIstnieje get no default. Data
            // contract deserialization skips this constructor, so there a missing Sciezka stays
            // null.
            Sciezka = string.Empty;
        }

        /// <summary>
        /// Name of the folder.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [XmlAttribute("Nazwa")]
        [DataMember]
        public String Nazwa { get; set; }

        /// <summary>
        /// Path of the folder.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [XmlAttribute("Sciezka")]
        [DataMember]
        public String Sciezka { get; set; }

        /// <summary>
        /// Action in when folder already exist.
        /// </summary>
        /// <value>
        /// The what if exist.
        /// </value>
        [XmlAttribute("GdyIstnieje")]
        [DataMember]
        public EKonflikt GdyJuzIstnieje { get; set; }
    }
#endregion DodajFolder

#region DodajKluczRejestru (class)

    /// <summary>
    /// Factory method for creating new registry key.
    /// </summary>
    /// <remarks>Supports XML serialization.</remarks>
    [XmlRoot("DodajKluczRejestru")]
    [DataContract]
    [Serializable]
    public class DodajKluczRejestru : AkcjaInstalacjiKomponentu {

        /// <summary>
        /// Initializes a new instance of the <see cref="DodajKluczRejestru"/> class.
        /// </summary>
        public DodajKluczRejestru() {
            // These are the values used when an XML document omits Ul, Sciezka or
            // CzySciezkaStandardowa, because XmlSerializer runs this constructor before it applies
            // the attributes it finds. Data contract deserialization does not run it, so messages
            // get none of these defaults.
            Ul = EUlRejestru.HKLM;
            Sciezka = string.Empty;
            CzySciezkaStandardowa = EOdpowiedzOgolna.Tak;
        }

        /// <summary>
        /// Name of the registry key.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [XmlAttribute("Nazwa")]
        [DataMember]
        public String Nazwa { get; set; }

        /// <summary>
        /// Path to the registry key.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [XmlAttribute("Sciezka")]
        [DataMember]
        public String Sciezka { get; set; }

        /// <summary>
        /// Natural branch of the registry.
        /// </summary>
        /// <value>
        /// The ul.
        /// </value>
        [XmlAttribute("Ul")]
        [DataMember]
        public EUlRejestru Ul { get; set; }

        /// <summary>
        /// Flag whether path of key to add is standard or must be prefixed with something.
        /// </summary>
        /// <value>
        /// The czy sciezka standardowa.
        /// </value>
        [XmlAttribute("CzySciezkaStandardowa")]
        [DataMember]
        public EOdpowiedzOgolna CzySciezkaStandardowa { get; set; }

        /// <summary>
        /// Action when registry key already exist.
        /// </summary>
        /// <value>
        /// The what if exist.
        /// </value>
        [XmlAttribute("GdyIstnieje")]
        [DataMember]
        public EKonflikt GdyJuzIstnieje { get; set; }

        /// <summary>
        /// Full path of registry key.
        /// </summary>
        /// <value>
        /// The pelna sciezka.
        /// </value>
        [XmlIgnore()]
        public String PelnaSciezka {
            // Computed from Ul and Sciezka on every read and never stored. XmlIgnore keeps it out
            // of XML, where Ul and Sciezka already carry the same data. Without DataMember it is
            // left out of the data contract too. CzySciezkaStandardowa plays no part in it.
            get { return UlPomocnicze.NaPelnaSciezke(Ul, Sciezka); }
            set {
                EUlRejestru ul;
                String sciezka;
                // Both parts are always replaced together, so they cannot describe different keys.
                // A later read returns what NaPelnaSciezke rebuilds from them, not the string set
                // here.
                UlPomocnicze.ZPelnejSciezki(value, out ul, out sciezka);
                Ul = ul;
                Sciezka = sciezka;
            }
        }
        // PelnaSciezka
    }
    // DodajKluczRejestru
#endregion DodajKluczRejestru

#region DodajPlikKomponentu (class)

    /// <summary>
    /// Factory method for creating new component file.
    /// </summary>
    /// <remarks>Supports XML serialization.</remarks>
    [XmlRoot("DodajPlikKomponentu")]
    [DataContract]
    [Serializable]
    public class DodajPlikKomponentu : AkcjaInstalacjiKomponentu {

        /// <summary>
        /// Name of the file in repository.
        /// </summary>
        /// <value>
        /// The nazwa.
        /// </value>
        [XmlAttribute("Nazwa")]
        [DataMember]
        public String Nazwa { get; set; }

        /// <summary>
        /// Name of the file in repository.
        /// </summary>
        /// <value>
        /// The nazwa.
        /// </value>
        [XmlAttribute("Repo")]
        [DataMember]
        public String PlikRepo { get; set; }

        /// <summary>
        /// Version of the file in repository.
        /// </summary>
        /// <value>
        /// The wersja.
        /// </value>
        [XmlAttribute("Wersja")]
        [DataMember]
        public String Wersja { get; set; }

        /// <summary>
        /// Path to the file.
        /// </summary>
        /// <value>
        /// The sciezka.
        /// </value>
        [XmlAttribute("Sciezka")]
        [DataMember]
        public String Sciezka { get; set; }

        /// <summary>
        /// Action when file already exists.
        /// </summary>
        /// <value>
        /// The what if exist.
        /// </value>
        [XmlAttribute("GdyIstnieje")]
        [DataMember]
        public EKonflikt GdyJuzIstnieje { get; set; }
    }
    // DodajPlikKomponentu
#endregion DodajPlikKomponentu
    
#region DodajWartoscRejestru (class AkcjaInstalacjiKomponentu)

    /// <summary>
    /// Factory method for creating new registry value.
    /// </summary>
    /// <remarks>Supports XML serialization.</remarks>
    [XmlRoot("DodajWartoscRejestru")]
    [DataContract]
    [Serializable]
    public class DodajWartoscRejestru : AkcjaInstalacjiKomponentu {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DodajWartoscRejestru"/> class.
        /// </summary>
        public DodajWartoscRejestru() {
            // Typ defaults to String and Ul to HKLM when the XML omits them; Nazwa and Wartosc
            // stay null. As with the other actions, data contract deserialization bypasses these
            // defaults.
            Typ = ETypWartosciRejestru.String;
            Ul = EUlRejestru.HKLM;
            Sciezka = string.Empty;
            CzySciezkaStandardowa = EOdpowiedzOgolna.Tak;
        }

        /// <summary>
        /// Name of the value to add.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [XmlAttribute("Nazwa")]
        [DataMember]
        public String Nazwa { get; set; }

        /// <summary>
        /// Path to the value.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [XmlAttribute("Sciezka")]
        [DataMember]
        public String Sciezka { get; set; }

        /// <summary>
        /// Natural branch of the registry.
        /// </summary>
        /// <value>
        /// The ul.
        /// </value>
        [XmlAttribute("Ul")]
        [DataMember]
        public EUlRejestru Ul { get; set; }

        /// <summary>
        /// Flag whether path to value to add is standard or must be prefixed with something.
        /// </summary>
        /// <value>
        /// The czy sciezka standardowa.
        /// </value>
        [XmlAttribute("CzySciezkaStandardowa")]
        [DataMember]
        public EOdpowiedzOgolna CzySciezkaStandardowa { get; set; }

        /// <summary>
        /// Action when registry value already exist.
        /// </summary>
        /// <value>
        /// The what if exist.
        /// </value>
        [XmlAttribute("GdyIstnieje")]
        [DataMember]
        public EKonflikt GdyJuzIstnieje { get; set; }

        /// <summary>
        /// Full path of the registry value.
        /// </summary>
        /// <value>
        /// The pelna sciezka.
        /// </value>
        [XmlIgnore()]
        public String PelnaSciezka {
            // Derived from Ul and Sciezka on each read. It is excluded from both XML and the data
            // contract, so only the two parts are persisted.
            get { return UlPomocnicze.NaPelnaSciezke(Ul, Sciezka); }
            set {
                EUlRejestru ul;
                String sciezka;
                // Setting the full path overwrites Ul and Sciezka together from a single split.
                UlPomocnicze.ZPelnejSciezki(value, out ul, out sciezka);
                Ul = ul;
                Sciezka = sciezka;
            }
        }
        // PelnaSciezka

        /// <summary>
        /// Type of the registry value.
        /// </summary>
        /// <value>
        /// The typ.
        /// </value>
        [XmlAttribute("Typ")]
        [DataMember]
        public ETypWartosciRejestru Typ { get; set; }

        /// <summary>
        /// Value to write to the registry.
        /// </summary>
        /// <value>
        /// The wartosc.
        /// </value>
        [XmlAttribute("Wartosc")]
        [DataMember]
        public string Wartosc { get; set; }
    }
    // DodajWartoscRejestru
#endregion DodajWartoscRejestru

#region KopiujFolder (class AkcjaInstalacjiKomponentu)

    /// <summary>
    /// Factory method for creating new copying folder.
    /// </summary>
    /// <remarks>Supports XML serialization.</remarks>
    [XmlRoot("KopiujFolder")]
    [DataContract]
    [Serializable]
    public class KopiujFolder : AkcjaInstalacjiKomponentu  {
        /// <summary>
        /// Path to folder.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [XmlAttribute("Sciezka")]
        [DataMember]
        public String Sciezka { get; set; }

        /// <summary>
        /// Path to create copy in.
        /// </summary>
        /// <value>
        /// The new path.
        /// </value>
        [XmlAttribute("NowaSciezka")]
        [DataMember]
        public String NowaSciezka { get; set; }

        /// <summary>
        /// Action when folder to copy already exist.
        /// </summary>
        /// <value>
        /// The what if exist.
        /// </value>
        [XmlAttribute("GdyIstnieje")]
        [DataMember]
        public EKonflikt GdyJuzIstnieje { get; set; }

        /// <summary>
        /// New name of the copied folder.
        /// </summary>
        /// <value>
        /// The new name.
        /// </value>
        [DataMember]
        public String NowaNazwa { get; set; }
    }
    // KopiujFolder
#endregion KopiujFolder

#region KopiujKluczRejestru (class AkcjaInstalacjiKomponentu)

    /// <summary>
    /// Factory method for copying registry key.
    /// </summary>
    [XmlRoot("KopiujKluczRejestru")]
    [DataContract]
    [Serializable]
    public class KopiujKluczRejestru : AkcjaInstalacjiKomponentu {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="KopiujKluczRejestru"/> class.
        /// </summary>
        public KopiujKluczRejestru() {
            // Source and destination hives both default to HKLM, so a copy within one hive needs
            // only the paths. Sciezka and NowaSciezka have no default and stay null if omitted.
            // NowaNazwa has no XmlAttribute, so XmlSerializer writes it as a child element rather
            // than an attribute.
            Ul = EUlRejestru.HKLM;
            NowyUl = EUlRejestru.HKLM;
        }

        /// <summary>
        /// Path to the source registry key.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [XmlAttribute("Sciezka")]
        [DataMember]
        public String Sciezka { get; set; }

        /// <summary>
        /// Natural branch of the registry for source key.
        /// </summary>
        /// <value>
        /// The ul.
        /// </value>
        [XmlAttribute("Ul")]
        [DataMember]
        public EUlRejestru Ul { get; set; }

        /// <summary>
        /// Full path of the source registry key.
        /// </summary>
        /// <value>
        /// The pelna sciezka.
        /// </value>
        [XmlIgnore()]
        [DataMember]
        public String PelnaSciezka {
            // Unlike the other full-path properties, this one is also a DataMember, so messages
            // carry it next to Ul and Sciezka. Data members without an explicit order are read
            // alphabetically. On deserialization this setter therefore runs first, and the Sciezka
            // and Ul members then overwrite what it set.
            get { return UlPomocnicze.NaPelnaSciezke(Ul, Sciezka); }
            set {
                EUlRejestru ul;
                String sciezka;
                // Only the source pair changes; NowyUl and NowaSciezka are untouched.
                UlPomocnicze.ZPelnejSciezki(value, out ul, out sciezka);
                Ul = ul;
                Sciezka = sciezka;
            }
        }
        // PelnaSciezka

        /// <summary>
        /// Path to the copied registry key.
        /// </summary>
        /// <value>
        /// The new path.
        /// </value>
        [XmlAttribute("NowaSciezka")]
        [DataMember]
        public String NowaSciezka { get; set; }

        /// <summary>
        /// Natural branch of the registry for copy key.
        /// </summary>
        /// <value>
        /// The new ul.
        /// </value>
        [XmlAttribute("NowyUl")]
        [DataMember]
        public EUlRejestru NowyUl { get; set; }

        /// <summary>
        /// New name of the registry key.
        /// </summary>
        /// <value>
        /// The new name.
        /// </value>
        [DataMember]
        public String NowaNazwa { get; set; }

        /// <summary>
        /// Action when key to copy already exist.
        /// </summary>
        /// <value>
        /// The what if exist.
        /// </value>
        [XmlAttribute("GdyIstnieje")]
        [DataMember]
        public EKonflikt GdyJuzIstnieje { get; set; }

        /// <summary>
        /// Full path of the destination registry key.
        /// </summary>
        /// <value>
        /// The new pelna sciezka.
        /// </value>
        [XmlIgnore()]
        public String NowaPelnaSciezka {
            // Destination counterpart of PelnaSciezka, built from NowyUl and NowaSciezka. It has
            // XmlIgnore and no DataMember, so neither serializer persists it.
            get { return UlPomocnicze.NaPelnaSciezke(NowyUl, NowaSciezka); }
            set {
                EUlRejestru ul;
                String sciezka;
                // Writes only the destination pair, leaving Ul and Sciezka as they were.
                UlPomocnicze.ZPelnejSciezki(value, out ul, out sciezka);
                NowyUl = ul;
                NowaSciezka = sciezka;
            }
        }
        // PelnaSciezka
    }
    // KopiujKluczRejestru
#endregion KopiujKluczRejestru

#region KopiujPlik (class AkcjaInstalacjiKomponentu)

    /// <summary>
    /// Factory method for copying component file.
    /// </summary>
    [XmlRoot("KopiujPlikKomponentu")]
    [DataContract]
    [Serializable]
    public class KopiujPlik : AkcjaInstalacjiKomponentu  {
        /// <summary>
        /// Path to the file.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [XmlAttribute("Sciezka")]
        [DataMember]
        public String Sciezka { get; set; }

        /// <summary>
        /// Path to the copied file.
        /// </summary>
        /// <value>
        /// The new path.
        /// </value>
        [XmlAttribute("NowaSciezka")]
        [DataMember]
        public String NowaSciezka { get; set; }

        /// <summary>
        /// New name of the copied file.
        /// </summary>
        /// <value>
        /// The new name.
        /// </value>
        [DataMember]
        public String NowaNazwa { get; set; }

        /// <summary>
        /// Action when file to copy already exist.
        /// </summary>
        /// <value>
        /// The what if exist.
        /// </value>
        [XmlAttribute("GdyIstnieje")]
        [DataMember]
        public EKonflikt GdyJuzIstnieje { get; set; }
    }
    // KopiujPlikt

#endregion KopiujPlik

#region KopiujWartoscRejestru (class AkcjaInstalacjiKomponentu)

    /// <summary>
    /// Factory method for copying registry value.
    /// </summary>
    /// <remarks>Supports XML serialization.</remarks>
    [XmlRoot("KopiujWartoscRejestru")]
    [DataContract]
    [Serializable]
    public class KopiujWartoscRejestru : AkcjaInstalacjiKomponentu {
        /// <summary>
        /// Initializes a new instance of the <see cref="KopiujWartoscRejestru"/> class.
        /// </summary>
        public KopiujWartoscRejestru() {
            // Both hives default to HKLM, while the paths and NowaNazwa stay null. NowaNazwa lacks
            // XmlAttribute, so XmlSerializer writes it as an element, unlike the other members.
            Ul = EUlRejestru.HKLM;
            NowyUl = EUlRejestru.HKLM;
        }


        /// <summary>
        /// Path to the registry value.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [XmlAttribute("Sciezka")]
        [DataMember]
        public String Sciezka { get; set; }

        /// <summary>
        /// Natural branch of the registry.
        /// </summary>
        /// <value>
        /// The ul.
        /// </value>
        [XmlAttribute("Ul")]
        [DataMember]
        public EUlRejestru Ul { get; set; }

        /// <summary>
        /// Full path of the registry value to copy.
        /// </summary>
        /// <value>
        /// The pelna sciezka.
        /// </value>
        [XmlIgnore()]
        public String PelnaSciezka {
            // Computed from Ul and Sciezka on each read; neither XmlSerializer nor the data
            // contract persists it.
            get { return UlPomocnicze.NaPelnaSciezke(Ul, Sciezka); }
            set {
                EUlRejestru ul;
                String sciezka;
                // Replaces Ul and Sciezka together.
                UlPomocnicze.ZPelnejSciezki(value, out ul, out sciezka);
                Ul = ul;
                Sciezka = sciezka;
            }
        }
        // PelnaSciezka

        /// <summary>
        /// Path to the copied registry value.
        /// </summary>
        /// <value>
        /// The new path.
        /// </value>
        [XmlAttribute("NowaSciezka")]
        [DataMember]
        public String NowaSciezka { get; set; }

        /// <summary>
        /// Natural branch of the registry for copy.
        /// </summary>
        /// <value>
        /// The new ul.
        /// </value>
        [XmlAttribute("NowyUl")]
        [DataMember]
        public EUlRejestru NowyUl { get; set; }

        /// <summary>
        /// New name of the registry value.
        /// </summary>
        /// <value>
        /// The new name.
        /// </value>
        [DataMember]
        public String NowaNazwa { get; set; }

        /// <summary>
        /// Action when registry value copy already exist.
        /// </summary>
        /// <value>
        /// The what if exist.
        /// </value>
        [XmlAttribute("GdyIstnieje")]
        [DataMember]
        public EKonflikt GdyJuzIstnieje { get; set; }

        /// <summary>
        /// Full path of the registry value copy.
        /// </summary>
        /// <value>
        /// The new pelna sciezka.
        /// </value>
        [XmlIgnore()]
        public String NowaPelnaSciezka {
            // Same derivation for the destination, from NowyUl and NowaSciezka; not persisted.
            get { return UlPomocnicze.NaPelnaSciezke(NowyUl, NowaSciezka); }
            set {
                EUlRejestru ul;
                String sciezka;
                // Only NowyUl and NowaSciezka change; the source pair is untouched.
                UlPomocnicze.ZPelnejSciezki(value, out ul, out sciezka);
                NowyUl = ul;
                NowaSciezka = sciezka;
            }
        }
        // PelnaSciezka
    }
#endregion KopiujWartoscRejestru
}
