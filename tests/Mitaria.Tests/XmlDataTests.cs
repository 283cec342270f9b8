using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Mitaria.Lanlavex.Osoz.Edi;
using Mitaria.Lanlavex.Osoz.Edi.CommonTypes_v_1_1;
using Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1;
using Mitaria.Lanlavex.Osoz.Edi.PharmacyCommonTypes_v1._1.Extensions;
using Mitaria.Lanlavex.Osoz.Edi.Platnosci;
using Mitaria.Lanlavex.Osoz.Edi.SposobZamawiania;
using Mitaria.Lanlavex.Osoz.Edi.SprzedazWiazana;
using Mitaria.Lanlavex.Osoz.Edi.StartegieMarzowe;
using Mitaria.Lanlavex.Osoz.Edi.ZadaniaPostera;
using Osoz.Edi.Helpers;
using Osoz.Edi.Wspolne;
using Xunit;

public class XmlDataTests
{
    /// <summary>
    /// Every header field is set, so the round trips below can check each mapping (type, sender
    /// code, version minor and year, system-info version major) against a known value.
    /// </summary>
    static TechnicalInfoType Info() => new TechnicalInfoType { Type = "T", Name = "N", Copyright = "c", DocumentId = "D1",
        CreationDate = new DateTime(2024, 3, 5, 14, 7, 9), Version = new systeminfoVersion { major = 1, minor = 2, year = 2024, friendlyname = "v" },
        Sender = new OsozClientBaseType { OsozCode = 77, Name = "Apteka", IsPharmacy = true },
        SystemInfo = new systeminfo { code = "S", name = "Sys", producer = "P", email = "e", version = new systeminfoVersion { major = 3 } } };

    [Fact]
    public void OrderDocumentIsWrittenAndReadBack()
    {
        var doc = new OrderDocumentType { Info = Info() };
        doc.Products.Add(new ProductType { Id = 1, Name = "Apap", CktCode = 9, BlozCode = "B1" });
        doc.Suppliers.Add(new SupplierType { Id = 2, IdCKD = 20, OsozCode = 5, Name = "Hurt", NIP = " " });
        doc.SaleOffices.Add(new SaleOfficeType { Id = 3, IdCKD = 30, Name = "Biuro" });
        doc.Order = new OrderType { Id = "O1", Number = "1/24", SupplierId = 2, PublishDate = new DateTime(2024, 3, 5), Lock = true,
            Items = { new OrderItemType { Id = 1, ProductId = 1, Quantity = 2.5m, promoGlobalId = 8 } } };
        // Round trip: the typed document is written to XML and read back through the generated
        // osozedixmldata classes.
        var x = XmlSerializationHelper<osozedixmldata>.Deserialize(doc.ToXDocument(true).ToString());
        Assert.Equal(new object[] { "T", 77, true, 2, 2024, 3 }, new object[] { x.info.type, x.info.sender.osozcode, x.info.sender.ispharmacy,
            x.info.version.minor, x.info.version.year, x.info.systeminfo.version.major });
        Assert.Equal(new object[] { "Apap", 9, 20, "Hurt", 30 }, new object[] { x.products[0].name, x.products[0].cktcode, x.suppliers[0].ckdid, x.suppliers[0].name, x.saleoffices[0].ckdid });
        // No sale office id is set on the order, so saleOfficeIdParsed reads as null.
        Assert.Equal(new object[] { "O1", 2, true, null, 2.5m, 8 }, new object[] { x.order.orderid, x.order.supplierid, x.order.Lock, x.order.saleOfficeIdParsed,
            x.order.items[0].quantity, x.order.items[0].promoGlobalId });
        // Without CKD ids and with an empty info header the document still reads.
        var bare = new OrderDocumentType { Suppliers = { new SupplierType { Id = 2 } } }.ToXDocument(false);
        // A supplier without IdCKD gets no ckd-id element at all, and reading it back gives 0.
        Assert.DoesNotContain(bare.Descendants(), e => e.Name.LocalName == "ckd-id");
        Assert.Equal(0, XmlSerializationHelper<osozedixmldata>.Deserialize(bare.ToString()).suppliers[0].ckdid);
    }

    [Fact]
    public void StockLevelDocumentIsWritten()
    {
        var doc = new StockLevelDocumentType { Info = Info() };
        doc.StockLevel.Items.Add(new StockLevelItemType { ProductId = 1, DaysNumber = 14, MinLevel = 2 });
        doc.StockLevel.EstimationsParams.DaysNumer = 30;
        XNamespace ns = "mitaria.pl/osoz-edi/pharmacy_1_0";
        var root = doc.ToXDocument().Root;
        // Exactly these three children, in this order. products is written although no product was
        // added, and the unused sections are left out.
        Assert.Equal(new[] { "info", "products", "stock-level" }, root.Elements().Select(e => e.Name.LocalName));
        var sl = root.Element(ns + "stock-level");
        // The DaysNumer property is written as days-number.
        Assert.Equal("30", (string)sl.Element(ns + "estimate-params").Element(ns + "days-number"));
        Assert.Equal("2", (string)sl.Element(ns + "items").Element(ns + "item").Element(ns + "min-level"));
        // With only a sales period set, days-number disappears and sales-period-end is still
        // written beside sales-period-start.
        doc.StockLevel.EstimationsParams = new StockLevelEstimationParams { SalesPeriodStart = new DateTime(2024, 1, 1) };
        Assert.Equal(new[] { "sales-period-start", "sales-period-end" },
            doc.ToXDocument().Root.Element(ns + "stock-level").Element(ns + "estimate-params").Elements().Select(e => e.Name.LocalName));
    }

    [Fact]
    public void EnglishDocumentsAreRead()
    {
        // Un-namespaced header shared by the reads below. The creation date is not a date, so
        // CreationDate must read as null rather than fail.
        const string info = "<info><type>S</type><version><major>1</major><minor>0</minor></version><creation-date>zła</creation-date>" +
            "<sender><osoz-code>9</osoz-code><is-pharmacy>true</is-pharmacy></sender><system-info><code>C</code></system-info></info>";
        var s = XmlSerializationHelper<OsozEdiStrategiaMarzowa>.Deserialize("<osozedi-xmldata>" + info + "<products><product><id>1</id><ckt-code>2</ckt-code>" +
            "</product></products><strategy-definition><id>4</id><start-date>2024-03-05</start-date><conditions><fixed-margin-condition priority='2'>" +
            "<fixed-margin><product-id>1</product-id><margin>12.5</margin></fixed-margin></fixed-margin-condition></conditions></strategy-definition></osozedi-xmldata>");
        // Mixed sources in one check: the priority comes from an attribute, the margin 12.5 from
        // element text as a decimal.
        Assert.Equal(new object[] { true, null, "C", 2, new DateTime(2024, 3, 5), 2, 12.5m }, new object[] { s.Info.Sender.IsPharmacy, s.Info.CreationDate,
            s.Info.SystemInfo.Code, s.Products[0].CktCode, s.StrategyDefinition.StartDate, s.StrategyDefinition.Conditions.FixedMarginCondition.Priority,
            s.StrategyDefinition.Conditions.FixedMarginCondition.FixedMargin[0].Margin });

        // An unrecognised type attribute ('x') reads as null (checked below), not as an error.
        var t = XmlSerializationHelper<OsozEdiTabelaInterwalowa>.Deserialize("<osozedi-xmldata>" + info + "<margin-table-definition name='M' id='3' type='x'>" +
            "<interval lp='1' margin='10' price-from='0' price-to='5.5'/></margin-table-definition></osozedi-xmldata>");
        Assert.Equal(new object[] { "M", null, 5.5m }, new object[] { t.MarginTableDefinition.Name, t.MarginTableDefinition.Type, t.MarginTableDefinition.Intervals[0].PriceTo });

        // The same reader also takes the namespaced form, with the header's children in the common
        // namespace.
        var o = XmlSerializationHelper<OsozEdiSposobZamAnulowanie>.Deserialize("<osozedi-xmldata xmlns='mitaria.pl/osoz-edi/pharmacy_1_0' xmlns:c='mitaria.pl/osoz-edi/common'>" +
            "<info><c:type>OMC</c:type><c:creation-date>2024-03-05</c:creation-date></info><order-mode-cancel><order-mode-id>3</order-mode-id>" +
            "<document-id>D</document-id></order-mode-cancel></osozedi-xmldata>");
        Assert.Equal(new object[] { "OMC", new DateTime(2024, 3, 5), 3, "D" }, new object[] { o.Info.Type, o.Info.CreationDate, o.OrderModeCancel.OrderModeId, o.OrderModeCancel.DocumentId });

        // progress='300' does not fit; it reads as null. Below, 50 comes back as the byte 50.
        var p = XmlSerializationHelper<KomunikatZadaniaPostera>.Deserialize("<komunikat typ='POTW' wersja='1' id-knt-ks='77'><potwierdzenie-zadan>" +
            "<zadanie id='5' status='OK' progress='300'><tekst-bledu>brak</tekst-bledu></zadanie></potwierdzenie-zadan></komunikat>");
        Assert.Equal(new object[] { 77u, 5, "brak", null }, new object[] { p.idkntks, p.potwierdzeniezadan.zadanie.id, p.potwierdzeniezadan.zadanie.tekstbledu,
            p.potwierdzeniezadan.zadanie.progress });
        var z = XmlSerializationHelper<KomunikatZakupUpdate>.Deserialize("<komunikat id-knt-ks='1' data='2024-03-05T10:00:00' progress='50'>" +
            "<zakupy><zakup id-kzak='a' id-dost='b'/></zakupy></komunikat>");
        Assert.Equal(new object[] { (byte)50, "b" }, new object[] { z.Progress, z.Zakupy[0].IdDost });
        // The overload with out parameters returns false and hands back the exception instead of
        // throwing.
        Assert.False(XmlSerializationHelper<KomunikatZadaniaPostera>.Deserialize("<komunikat wersja='300'/>", out p, out Exception ex));
        Assert.NotNull(ex);
    }

    static XmlSchemaSet Schemas()
    {
        var set = new XmlSchemaSet();
        // A null target namespace makes the set take the one declared in the schema file, which is
        // loaded from the test output folder.
        set.Add(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "osozedi-tidesale.xsd"));
        return set;
    }

    [Fact]
    public void TiedSaleDefinitionAndCancellationAreGeneratedAndValidated()
    {
        var doc = new TideSaleDocumentType { Info = Info(), Definition = new OsozEdiSprzedazWiazanaDefinition { Id = 6, Name = "Zestaw", Priority = 2,
            Owner = new Owner { Code = 77 }, PublicationBeginDateString = "2024-03-05",
            ConditionProducts = new List<TideSaleConditionProducts> { new TideSaleConditionProducts { ProductId = 1, Quantity = 2 } },
            SuggestedProducts = new List<TideSaleSuggestedProducts> { new TideSaleSuggestedProducts { ProductId = 2, Discount = 5.5m } } } };
        doc.Products.Add(new ProductType { Id = 1, Name = "Apap", BlozCode = "B" });
        var provider = new OsozEdiTideSaleNewDefinitionDocumentProvider(Schemas());
        provider.Generate(doc);
        provider.Validate();
        Assert.True(provider.IsValid);
        var read = XmlSerializationHelper<OsozEdiSprzedazWiazana>.Deserialize(provider.TideSaleDocumentXML.ToString());
        // Version.Major 1 comes from Info(). Type and the suggested product's Quantity were never
        // set and stay null. The date string is read back as a DateTime.
        Assert.Equal(new object[] { "T", 1, 2, null, 77, new DateTime(2024, 3, 5), 5.5m, null, "Apap" }, new object[] { read.Info.Type, read.Info.Version.Major,
            read.Definition.Priority, read.Definition.Type, read.Definition.Owner.Code, read.Definition.PublicationBeginDate,
            read.Definition.SuggestedProducts[0].Discount, read.Definition.SuggestedProducts[0].Quantity, read.Products[0].Name });

        // "x" in the numeric id breaks the schema. Validate with a document re-checks that
        // document and clears IsValid.
        provider.TideSaleDocumentXML.Root.Element("definition").Element("id").Value = "x";
        provider.Validate(provider.TideSaleDocumentXML);
        Assert.False(provider.IsValid);
        Assert.Throws<ArgumentNullException>(() => provider.Generate(null));

        var cancel = new OsozEdiTideSaleDefinitionCancellationDecumentProvider(Schemas());
        cancel.Generate(new TideSaleCancellationDocumentType { Info = Info(), Cancellation = new TideSaleCancellationType { DefinitionId = 6, DocumentId = "C1",
            CancellationDate = new DateTime(2024, 4, 1), Name = "Zestaw" } });
        cancel.Validate();
        Assert.True(cancel.IsValid);
        var c = XmlSerializationHelper<OsozEdiSprzedazWiazana>.Deserialize(cancel.TideSaleDocumentXML.ToString());
        // A cancellation document carries no definition.
        Assert.Equal(new object[] { 6, "C1", null }, new object[] { c.StrategyCancellation.DefinitionId, c.StrategyCancellation.DocumentId, c.Definition });
        // A root the schema does not declare is also reported through IsValid, not by an
        // exception.
        cancel.Validate(new XDocument(new XElement("inny")));
        Assert.False(cancel.IsValid);
    }

    [Fact]
    public void EnvelopeAndHelpers()
    {
        // wersja is split on dots: "2024.4.1" gives year 2024, major 4, minor 1.
        var par = new OsozEdiParametryNaglowka { type = "T", name = "N", friendlyname = "F", wersja = "2024.4.1", ksguid = "G", systemcode = "S", systemname = "Sys" };
        XNamespace c = "mitaria.pl/osoz-edi/common";
        var env = OsozEdiHelper.GenerujKomunikatOsozEdi(par, new OsozEdiParametryKontrahenta { osozcode = 7, name = "A" },
            new OsozEdiParametryKontrahenta { osozcode = 8 }, new XElement("dok"));
        // The envelope is in the docenv namespace, while its info header is in the common
        // namespace. The body element is appended last.
        Assert.Equal(XName.Get("osozedi-xmldata", "mitaria.pl/osoz-edi/docenv_1_0"), env.Name);
        Assert.Equal("dok", ((XElement)env.LastNode).Name);
        var info = env.Element(c + "info");
        Assert.Equal(new[] { "7", "8", "G" }, new[] { (string)info.Element(c + "sender").Element(c + "osoz-code"),
            (string)info.Element(c + "recipient").Element(c + "osoz-code"), (string)info.Element(c + "document-id") });
        var v = info.Element(c + "system-info").Element(c + "version");
        Assert.Equal(new[] { "4", "1", "2024" }, new[] { "major", "minor", "year" }.Select(n => (string)v.Element(c + n)));
        // With no recipient, no recipient element is written.
        Assert.Null(OsozEdiHelper.GenerujKomunikatOsozEdi(par, new OsozEdiParametryKontrahenta(), null).Element(c + "info").Element(c + "recipient"));
        par.wersja = "2024.4";
        // Two parts ("2024.4") leave the minor index missing, so the envelope cannot be built.
        Assert.Throws<IndexOutOfRangeException>(() => OsozEdiHelper.GenerujKomunikatOsozEdi(par, new OsozEdiParametryKontrahenta(), null));

        // The number comes first as given (42-), then 8 upper-case hex digits. The queue variant
        // pads it to six digits (000042-).
        Assert.Matches("^42-[0-9A-F]{8}-", OsozEdiHelper.GenerujGuid(42));
        Assert.Matches("^000042-[0-9A-F]{8}-", OsozEdiHelper.GenerujGuidKomunikatuOsozQueue(42));
        // "zw" maps to 99 and "NP" to 98. Other text must be a plain number: "8%" throws.
        Assert.Equal(new[] { 99, 98, 23 }, new[] { "zw", "NP", "23" }.Select(OsozEdiHelper.DajVATzOsozEdi));
        Assert.Throws<FormatException>(() => OsozEdiHelper.DajVATzOsozEdi("8%"));
        Assert.Equal("ab\tc", OsozEdiDocSynchGenerator.CleanStringForXML("a\u0001b\t\u000Bc\u001F"));
    }

    [Fact]
    public void PaymentsSynchronisationIsWritten()
    {
        var now = new DateTime(2024, 3, 5);
        var ms = new MemoryStream();
        // The \x02 in Nazwa and the \x01 in Tytul must not reach the XML; the checks below expect
        // "Faktura" and "Wpłata".
        new OsozEdiDocSynchGenerator(ms, new Osoz.Edi.Wspolne.OsozEdiInfo { Wersja = "1", TypDokumentu = "SYNCH", DataUtworzenia = now, System = new OsozEdiSystem() }).Zapisz(
            new List<OsozEdiDefDokFinansowy> { new OsozEdiDefDokFinansowy { ID = 1, Nazwa = "Faktura\x02", CzyPrzekazacFK = true } },
            new List<OsozEdiDokFinansowy> { new OsozEdiDokFinansowy { ID = 5, IDZewn = 10, Symbol = "FV 1", DataModyfikacji = now, TerminPlatnosci = now } },
            new List<OsozEdiDokPieniezny> { new OsozEdiDokPieniezny { ID = 1, IdZewn = 3, Kwota = 12.5m, Tytul = "Wpłata\x01" } },
            new List<OsozEdiDokFinansowyZaplata> { new OsozEdiDokFinansowyZaplata { IdDokPieniezne = 1, IdZewn = 1, KwotaZaplaty = 12.5m },
                new OsozEdiDokFinansowyZaplata { IdZewn = 2, KwotaZaplaty = 1m } },
            new List<OsozEdiDokFinansowyKwota> { new OsozEdiDokFinansowyKwota { IDDokFinansowe = 10, WrtTransBrutto = 2m }, new OsozEdiDokFinansowyKwota { IDDokFinansowe = 5 } },
            new List<OsozEdiDokFinansowyHistoria> { new OsozEdiDokFinansowyHistoria { ID = 1, Zmiany = new List<OsozEdiDokFinansowyZmiana> {
                new OsozEdiDokFinansowyZmiana { PoleZmienione = "kwota", WartoscPrzed = "1", WartoscPo = "2" } } } });
        // Rewound so the document is read from the start of what was written.
        ms.Position = 0;
        var root = XDocument.Load(ms).Root;
        // The namespace is taken from the written root instead of being repeated here.
        XNamespace ns = root.Name.Namespace;
        Assert.Equal("SYNCH", (string)root.Element(ns + "info").Element(ns + "typ-dokumentu"));
        var def = root.Element(ns + "dokumenty-synchronizacji-definicje-dokumentow-finansowych").Element(ns + "def-dok-finansowy");
        Assert.Equal(new[] { "1", "Faktura", "true" }, new[] { "id", "nazwa-definicji", "wskaznik-czy-przekazac-do-systemu-fk" }.Select(n => (string)def.Element(ns + n)));
        // Amounts join documents by the external id, so only the amount for 10 is nested.
        var kwoty = root.Descendants(ns + "dok-finansowy").Single().Element(ns + "dok-finansowy-kwoty").Elements().ToList();
        Assert.Equal("2", (string)Assert.Single(kwoty).Element(ns + "wartosc-trans-brutto"));
        Assert.Equal("Wpłata", (string)root.Descendants(ns + "dok-pieniezny").Single().Element(ns + "tytul"));
        Assert.Equal("1", (string)root.Descendants(ns + "dok-pieniezny").Single().Descendants(ns + "dok-finansowy-zaplata").Single().Element(ns + "id-zewnetrzne"));
        Assert.Equal("2", (string)root.Element(ns + "dokumenty-synchronizacji-finansowe-zaplaty-bez-pienieznych").Element(ns + "dok-finansowy-zaplata").Element(ns + "id-zewnetrzne"));
        Assert.Equal("2", (string)root.Descendants(ns + "warosc-po").Single());
    }
}
