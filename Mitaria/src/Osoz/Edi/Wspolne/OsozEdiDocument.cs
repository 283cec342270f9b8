/*
 * Maps OSOZ EDI XML documents to classes that XmlSerializer reads and writes, with attributes
 * alone fixing element names and namespaces. The osozedixmldata root holds an info header,
 * product, supplier and sale-office lists, and one order with items. Header and contractor types
 * use the common namespace, while the document body uses the pharmacy_1_0 namespace. Where input
 * text may not parse, a string property is bound to the element and a companion property converts
 * it, yielding null instead of failing the read. The Osoz.Edi.Wspolne namespace adds a second
 * element set with root dokumenty, an English header variant and import containers, and
 * OsozEdiDokHelper.Odczytaj reads a dokumenty document from a stream through a generic helper.
 */
using System;
using System.Xml.Serialization;

/// <summary>
/// Deserializing expects an osozedi-xmldata root in the pharmacy_1_0 namespace; a root of any other
/// name or namespace makes XmlSerializer reject the input.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/pharmacy_1_0")]
[System.Xml.Serialization.XmlRootAttribute("osozedi-xmldata", Namespace="mitaria.pl/osoz-edi/pharmacy_1_0", IsNullable=false)]
public class osozedixmldata {
    /// <summary>
    /// The info element is in the pharmacy namespace, but every child of it is declared in the
    /// common namespace; a child written unqualified or in the pharmacy namespace is not matched
    /// and stays null or default.
    /// </summary>
    public osozedixmldataInfo info {
        get;
        set;
    }
    
    /// <summary>
    /// Bound as a products wrapper holding product children; if the wrapper is absent the array
    /// stays null, and an empty wrapper gives an empty array.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("product", IsNullable=false)]
    public osozedixmldataProduct[] products {
        get;
        set;
    }
    
    /// <summary>
    /// Same wrapper rule as products; suppliers and sale offices share the OsozEdiContractor shape.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("supplier", IsNullable=false)]
    public OsozEdiContractor[] suppliers {
        get;
        set;
    }
    
    /// <summary>
    /// The wrapper name is set explicitly because otherwise the property name would make the
    /// element saleoffices rather than sale-offices.
    /// </summary>
    [System.Xml.Serialization.XmlArrayAttribute("sale-offices")]
    [System.Xml.Serialization.XmlArrayItemAttribute("sale-office", IsNullable = false)]
    public OsozEdiContractor[] saleoffices {
        get;
        set;
    }
    
    /// <summary>
    /// No element name is given, so a single order element in the pharmacy namespace fills it.
    /// </summary>
    public OsozEdiOrder order
    {
        get;
        set;
    }
}

/// <summary>
/// Text fields are copied as read, while version, creation date and the two contractors are
/// converted into typed values during deserialization.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/pharmacy_1_0")]
public class osozedixmldataInfo {
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public string type {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public string name {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public systeminfoVersion version {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public string copyright {
        get;
        set;
    }
    
    /// <summary>
    /// XmlSerializer reads DateTime in xs:dateTime form, so text in another form fails the whole
    /// read rather than leaving a default, unlike the string-backed dates in OsozEdiOrder.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("creation-date", Namespace="mitaria.pl/osoz-edi/common")]
    public System.DateTime creationdate {
        get;
        set;
    }
    
    /// <summary>
    /// Sender and recipient share the contractor type, whose children take the common namespace
    /// from its XmlType.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public contractor sender {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public contractor recipient {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("document-id", Namespace="mitaria.pl/osoz-edi/common")]
    public string documentid {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("system-info", Namespace="mitaria.pl/osoz-edi/common")]
    public systeminfo systeminfo {
        get;
        set;
    }
}

/// <summary>
/// osoz-code is an int, so a non-numeric code fails deserialization; the four flags accept
/// true/false or 1/0 and stay false when their element is missing.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/common")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="mitaria.pl/osoz-edi/common", IsNullable=false)]
public class contractor {
    [System.Xml.Serialization.XmlElementAttribute("osoz-code")]
    public int osozcode {
        get;
        set;
    }
    
    public string name {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("friendly-name")]
    public string friendlyname {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("is-pharmacy")]
    public bool ispharmacy {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("is-hospital")]
    public bool ishospital {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("is-ambulancy")]
    public bool isambulancy {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("is-labs")]
    public bool islabs {
        get;
        set;
    }
}

/// <summary>
/// The version element reuses systeminfoVersion, the same type as the header's own version.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/common")]
[System.Xml.Serialization.XmlRootAttribute("system-info", Namespace="mitaria.pl/osoz-edi/common", IsNullable=false)]
public class systeminfo {
    public string code {
        get;
        set;
    }

    public string name {
        get;
        set;
    }

    public string producer {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("e-mail")]
    public string email {
        get;
        set;
    }

    public systeminfoVersion version {
        get;
        set;
    }
}

/// <summary>
/// Each part is a plain int that stays 0 when missing, so an absent part and an explicit zero
/// cannot be told apart.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/common")]
public class systeminfoVersion {
    public int major {
        get;
        set;
    }

    public int minor {
        get;
        set;
    }

    public int year {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("friendly-name")]
    public string friendlyname {
        get;
        set;
    }
}

/// <summary>
/// ckt-code is an int while bloz-code is kept as text, so leading zeros in bloz-code survive and a
/// non-numeric ckt-code fails the read.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/pharmacy_1_0")]
public class osozedixmldataProduct {
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public int id {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public string name {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("ckt-code", Namespace="mitaria.pl/osoz-edi/common")]
    public int cktcode {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("bloz-code", Namespace="mitaria.pl/osoz-edi/common")]
    public string blozcode {
        get;
        set;
    }

}

/// <summary>
/// id and ckd-id take the type's pharmacy namespace, while the other elements must be in the common
/// namespace, so one element carries children from both.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/pharmacy_1_0")]
public class OsozEdiContractor {
 
    public int id {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("ckd-id")]
    public int ckdid {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("osoz-code", Namespace="mitaria.pl/osoz-edi/common")]
    public int osozcode {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="mitaria.pl/osoz-edi/common")]
    public string name {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("is-pharmacy", Namespace="mitaria.pl/osoz-edi/common")]
    public bool ispharmacy {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("is-hospital", Namespace="mitaria.pl/osoz-edi/common")]
    public bool ishospital {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("is-ambulancy", Namespace="mitaria.pl/osoz-edi/common")]
    public bool isambulancy {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("is-labs", Namespace="mitaria.pl/osoz-edi/common")]
    public bool islabs {
        get;
        set;
    }

}

/// <summary>
/// Later dates are bound as strings and exposed through parsed companions; those companions have no
/// setter, so XmlSerializer skips them when reading and writing.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/pharmacy_1_0")]
public class OsozEdiOrder {
    [System.Xml.Serialization.XmlElementAttribute("order-id")]
    public string orderid {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("order-number")]
    public string ordernumber {
        get;
        set;
    }
    
    /// <summary>
    /// A typed DateTime, so unparseable text here fails the read, unlike the string-backed dates
    /// below.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("publish-date")]
    public System.DateTime publishdate {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("supplier-id")]
    public int supplierid {
        get;
        set;
    }

    /// <summary>
    /// Kept as text so an empty or non-numeric sale-office-id still loads; saleOfficeIdParsed
    /// converts it when it can.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("sale-office-id")]
    public string saleofficeid {
        get;
        set;
    }

    /// <summary>
    /// Parsed again on every read and never cached: "42" gives 42, while null, "" or "A1" give
    /// null.
    /// </summary>
    public int? saleOfficeIdParsed {
        get
        {
            int x;
            if (int.TryParse(this.saleofficeid, out x))
                return x;
            else return null;
        }
    }

    /// <summary>
    /// Three-state flag: null when the lock element is missing, otherwise the parsed true or false.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("lock")]
    public bool? Lock
    {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("suggested-realization-date")]
    public string suggestedRealizationDate
    {
        get;
        set;
    }

    /// <summary>
    /// DateTime.TryParse uses the current culture on each read, so the same text can be understood
    /// differently on machines with different settings; null or unparseable text yields null.
    /// </summary>
    public DateTime? suggestedRealizationDateParsed
    {
        get
        {
            DateTime x;
            if (DateTime.TryParse(this.suggestedRealizationDate, out x))
                return x;
            else return null;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute("supplier-send-date")]
    public string supplierSendDate
    {
        get;
        set;
    }

    /// <summary>
    /// Same conversion as suggestedRealizationDateParsed, applied to supplier-send-date.
    /// </summary>
    public DateTime? supplierSendDateParsed
    {
        get
        {
            DateTime x;
            if (DateTime.TryParse(this.supplierSendDate, out x))
                return x;
            else return null;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute("supplier-stock-return-date")]
    public string supplierStockReturnDate
    {
        get;
        set;
    }

    /// <summary>
    /// Same conversion again, for supplier-stock-return-date.
    /// </summary>
    public DateTime? supplierStockReturnDateParsed
    {
        get
        {
            DateTime x;
            if (DateTime.TryParse(this.supplierStockReturnDate, out x))
                return x;
            else return null;
        }
    }

    /// <summary>
    /// Missing items wrapper leaves the array null; an empty wrapper gives an empty array.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("item", IsNullable=false)]
    public osozedixmldataOrderItem[] items {
        get;
        set;
    }
}

/// <summary>
/// Quantity and shortage amount are decimals, while the purchase price arrives as text and is
/// converted through purchasePriceString.
/// </summary>
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="mitaria.pl/osoz-edi/pharmacy_1_0")]
public class osozedixmldataOrderItem {
    
    [System.Xml.Serialization.XmlElementAttribute("item-id")]
    public int itemid {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlElementAttribute("product-id")]
    public int productid {
        get;
        set;
    }
    
    public decimal quantity {
        get;
        set;
    }

    /// <summary>
    /// Optional integers: each stays null when its element is absent.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("days-from-invoice-date")]
    public int? daysFromInvoceDate
    {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("days-from-stock-date")]
    public int? daysFromStockDate
    {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("promo-global-id")]
    public int? promoGlobalId
    {
        get;
        set;
    }

    /// <summary>
    /// Bridge for purchase-price: the getter returns null so no purchase-price element is written,
    /// and the setter parses with invariant culture and NumberStyles.Any, so " 12.50 " becomes 12.5
    /// while "abc" leaves purchasePrice as it was.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("purchase-price")]
    public string purchasePriceString
    {
        get {
            return null;
        }
        set {
            double x;
            if (double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out x))
                this.purchasePrice = x;
        }
    }

    /// <summary>
    /// Has no XmlElement attribute, so XmlSerializer maps it to an element named purchasePrice; it
    /// stays null until a parsable purchase-price arrives through purchasePriceString.
    /// </summary>
    public double? purchasePrice
    {
        get;
        set;
    }

    /// <summary>
    /// Read with XML number rules, which take a period as the decimal separator regardless of
    /// culture.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("shortage-amount")]
    public decimal? shortageAmount
    {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("supplier-notes")]
    public string supplierNotes
    {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("realization-stage")]
    public int? realizationStage
    {
        get;
        set;
    }

    /// <summary>
    /// Kept as raw text; unlike the order-level dates it has no parsed companion.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("realization-date")]
    public string realizationDate
    {
        get;
        set;
    }

    /// <summary>
    /// No element name is given, so it binds to an element named cancelled.
    /// </summary>
    public bool? cancelled
    {
        get;
        set;
    }

    [System.Xml.Serialization.XmlElementAttribute("promo-id")]
    public int? promoId
    {
        get;
        set;
    }
}

namespace Osoz.Edi.Wspolne
{
    /// <summary>
    /// Header of the dokumenty documents; DataUtworzenia is a typed DateTime, so malformed text
    /// there fails the read, and System describes the producing system.
    /// </summary>
    public class OsozEdiInfo
    {
        [System.Xml.Serialization.XmlElementAttribute("wersja")]
        public string Wersja { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("copyright")]
        public string Copyright { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("data-utworzenia")]
        public DateTime DataUtworzenia { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("komentarz")]
        public string Komentarz { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("typ-dokumentu")]
        public string TypDokumentu { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("guid")]
        public string Guid { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("system")]
        public OsozEdiSystem System { get; set; }
    }

    /// <summary>
    /// Lets a type hand out its header as an OsozEdiInfo.
    /// </summary>
    public interface IOsozEdiNaglowek
    {
        OsozEdiInfo DajOsozEdiInfo();
    }

    /// <summary>
    /// A product of the English documents: the same element set as the margin-strategy product.
    /// </summary>
    public class OsozEdiProduct : Mitaria.Lanlavex.Osoz.Edi.StartegieMarzowe.Product
    {
    }

    /// <summary>
    /// Producing-system details written into the header.
    /// </summary>
    public class OsozEdiSystem
    {
        [System.Xml.Serialization.XmlElementAttribute("symbol")]
        public string Symbol { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("nazwa")]
        public string Nazwa { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("producent")]
        public string Producent { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("email")]
        public string Email { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("wersja")]
        public string Wersja { get; set; }

        /// <summary>
        /// XmlSerializer calls this constructor before filling the object, so elements present in
        /// the input overwrite these values while missing ones keep the fixed defaults; new objects
        /// built for writing start with the same defaults.
        /// </summary>
        public OsozEdiSystem()
        {
            Symbol = "KS-OPH";
            Nazwa = "KS-Lanlavex";
            Producent = "Vendor S.A.";
            Email = "office@vendor.example";
            Wersja = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
    /// <summary>
    /// IdTowaru and ZamCentr are plain ints that read as 0 when missing, while IdTowaruCkt is
    /// nullable and stays null; the other fields are text.
    /// </summary>
    public class OsozEdiTowar
    {
        [System.Xml.Serialization.XmlElementAttribute("id-towaru")]
        public int IdTowaru { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nazwa")]
        public string Nazwa { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("postac")]
        public string Postac { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("dawka")]
        public string Dawka { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("opakowanie")]
        public string Opakowanie { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("id-towaru-ks")]
        public string IdTowaruKs { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("stawka-vat")]
        public string StawkaVat { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("pkwiu")]
        public string PKWIU { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("id-towaru-ckt")]
        public int? IdTowaruCkt { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("podmiot-odpowiedzialny-nazwa")]
        public string PodmiotOdpowiedzialny { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("podmiot-odpowiedzialny-kraj")]
        public string PodmiotOdpowiedzialnyKraj { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nazwa-miedzynarodowa")]
        public string NazwaMiedzynarodowa { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("jednostka-miary")]
        public string JednostkaMiary { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("zam-centr")]
        public int ZamCentr { get; set; }
    }
    /// <summary>
    /// Identifiers are kept as text so leading zeros survive; the two decimals stay null when
    /// absent.
    /// </summary>
    public class OsozEdiDostawca
    {
        [System.Xml.Serialization.XmlElementAttribute("id-dostawcy")]
        public int IdDostawcy { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nazwa")]
        public string Nazwa { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("mitaria-id")]
        public string MitariaID { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nip")]
        public string NIP { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("regon")]
        public string REGON { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("ulica")]
        public string Ulica { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nr-domu")]
        public string NRDOM { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nr-lokalu")]
        public string NRLOK { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("kod-pocztowy")]
        public string KodPocztowy { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("miejscowosc")]
        public string Miejscowosc { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("koncesja")]
        public string Koncesja { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("min-wart-zamowienia")]
        public decimal? MinWartZamowienia { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("koszt-log-zamowienia")]
        public decimal? KosztLogZamowienia { get; set; }
    }

    /// <summary>
    /// Only IdKontrahenta is numeric; every other field is kept as text, so empty or unusual values
    /// load without error.
    /// </summary>
    public class OsozEdiKontrahent
    {
        [System.Xml.Serialization.XmlElementAttribute("id-knt")]
        public int IdKontrahenta { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("id-knt-ks")]
        public string IdMitariaKontrahenta { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nazwa")]
        public string Nazwa { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nip")]
        public string Nip { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("regon")]
        public string Regon { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("ulica")]
        public string Ulica { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nr-domu")]
        public string NrDomu { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("kod-pocztowy")]
        public string KodPocztowy { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("miejscowosc")]
        public string Miejscowosc { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("kraj")]
        public string Kraj { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("telefon")]
        public string Telefon { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("fax")]
        public string Fax { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("email")]
        public string Email { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("zezwolenie")]
        public string Zezwolenie { get; set; }
    }

    /// <summary>
    /// Carries no XML attributes, so if serialized its element names would follow the property
    /// names.
    /// </summary>
    public class OsozEdiTowarImport
    {
        public int DaneZrodlowe { get; set; }
        public int IdOperatora { get; set; }
        public System.Collections.Generic.List<Osoz.Edi.Kartoteki.Towary.OsozEdiTowarRozszerzony> ListaTowarow { get; set; }
    }

    /// <summary>
    /// Same shape as OsozEdiTowarImport, holding OsozEdiDostawcaRozszerzony records instead.
    /// </summary>
    public class OsozEdiDostawcaImport
    {
        public int DaneZrodlowe { get; set; }
        public int IdOperatora { get; set; }
        public System.Collections.Generic.List<Osoz.Edi.Kartoteki.Dostawcy.OsozEdiDostawcaRozszerzony> ListaDostawcow { get; set; }
    }

    #region OsozEdiDok
    /// <summary>
    /// Root dokumenty in its own namespace; only info is mapped, and XmlSerializer skips other
    /// child elements instead of failing.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "dokumenty", Namespace = "http://www.edi-vendor.example/osoz-edi")]
    public class OsozEdiDok
    {
        [System.Xml.Serialization.XmlElement("info")]
        public OsozEdiInfo Info { get; set; }
    }
    public static class OsozEdiDokHelper
    {
        /// <summary>
        /// Returns the root with Info as the only mapped content; how the stream is read is left to
        /// the generic helper.
        /// </summary>
        public static OsozEdiDok Odczytaj(System.IO.Stream zrodlo)
        {
            return Osoz.Edi.Helpers.OsozEdiHelper.Odczytaj<OsozEdiDok>(zrodlo);
        }
    }
    /// <summary>
    /// English header variant: creation-date goes through a string bridge, so bad text yields a
    /// null CreationDate instead of a failed read.
    /// </summary>
    public class OsozEdiInfoENG
    {
        [System.Xml.Serialization.XmlElementAttribute("type")]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElement("version")]
        public OsozEdiVersion Version { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("copyright")]
        public string Copyright { get; set; }

        /// <summary>
        /// The getter returns null so no creation-date element is written; the setter uses
        /// DateTime.TryParse under the current culture and stores null on failure.
        /// </summary>
        [System.Xml.Serialization.XmlElement("creation-date")]
        public string CreationDateString
        {
            get {
                return null;
            }
            set {
                DateTime d;
                CreationDate = DateTime.TryParse(value, out d) ? d : (DateTime?)null;
            }
        }

        /// <summary>
        /// Not attributed, so XmlSerializer maps it to an element named CreationDate.
        /// </summary>
        public DateTime? CreationDate { get; set; }

        [System.Xml.Serialization.XmlElement("sender")]
        public OsozEdiSender Sender { get; set; }

        [System.Xml.Serialization.XmlElement("recipient")]
        public OsozEdiRecipient Recipient { get; set; }

        [System.Xml.Serialization.XmlElement("document-id")]
        public string DocumentId { get; set; }

        [System.Xml.Serialization.XmlElement("system-info")]
        public OsozEdiSystemInfo SystemInfo { get; set; }
    }

    /// <summary>
    /// Only major and minor are mapped; year or friendly-name elements in the input are skipped.
    /// </summary>
    public class OsozEdiVersion
    {
        [System.Xml.Serialization.XmlElement("major")]
        public int Major { get; set; }

        [System.Xml.Serialization.XmlElement("minor")]
        public int Minor { get; set; }
    }
    
    /// <summary>
    /// OsozCode is text here, unlike the int in contractor, so a non-numeric code loads without
    /// error.
    /// </summary>
    public class OsozEdiSender
    {
        [System.Xml.Serialization.XmlElementAttribute("osoz-code")]
        public string OsozCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("friendly-name")]
        public string FriendlyName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("is-pharmacy")]
        public bool IsPharmacy { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("is-hospital")]
        public bool IsHospital { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("is-ambulancy")]
        public bool IsAmbulancy { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("is-labs")]
        public bool IsLabs { get; set; }
    }

    /// <summary>
    /// The system-info of the English documents: the same element set as the margin-strategy one.
    /// </summary>
    public class OsozEdiSystemInfo : Mitaria.Lanlavex.Osoz.Edi.StartegieMarzowe.SystemInfo
    {
    }

    /// <summary>
    /// Same shape as OsozEdiSender without friendly-name.
    /// </summary>
    public class OsozEdiRecipient
    {
        [System.Xml.Serialization.XmlElementAttribute("osoz-code")]
        public string OsozCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("is-pharmacy")]
        public bool IsPharmacy { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("is-hospital")]
        public bool IsHospital { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("is-ambulancy")]
        public bool IsAmbulancy { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("is-labs")]
        public bool IsLabs { get; set; }
    }
    #endregion
}
