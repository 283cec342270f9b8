// Example: write an OSOZ EDI product card and read it back.
// Usage: KartaTowaru [OUTPUT_FILE]   (the card is also kept in OUTPUT_FILE when given)
using System;
using System.Collections.Generic;
using System.IO;
using Osoz.Edi.Kartoteki.Towary;
using Osoz.Edi.Wspolne;

class Program
{
    static int Main(string[] args)
    {
        // Guid is freshly generated on each run, so two runs never produce identical cards even
        // when the products are the same.
        var info = new OsozEdiInfo { Wersja = "1.0", Copyright = "Przykład", DataUtworzenia = DateTime.Now,
            Komentarz = "karta towaru", TypDokumentu = "KARTOTEKA-TOWARY", Guid = Guid.NewGuid().ToString(), System = new OsozEdiSystem() };
        var towar = new OsozEdiTowarRozszerzony { Nazwa = "Apap", NazwaHandlowa = "Apap 500 mg", Postac = "tabl.", Dawka = "500 mg",
            Opakowanie = "12 szt.", StawkaVat = "8", IdTowaruCkt = 1234, KodEan = "5909990000012", ZamCentr = 1,
            KODCN = "3004", KodGTU = "", CenaDetal = 9.99 };
        // The card is written to memory so the same stream can be parsed back without using the
        // disk; the file named in args[0] only receives a copy of those bytes.
        var karta = new MemoryStream();
        new OsozEdiTowarGenerator(karta, info).Zapisz(new OsozEdiTowarImport { DaneZrodlowe = 1, IdOperatora = 7,
            ListaTowarow = new List<OsozEdiTowarRozszerzony> { towar } });
        if (args.Length > 0)
            File.WriteAllBytes(args[0], karta.ToArray());

        // Rewinds to the first byte so the parser reads the card from its start and not from
        // wherever writing stopped.
        karta.Position = 0;
        var parser = new OsozEdiTowarParser(karta);
        OsozEdiInfo naglowek = parser.DajOsozEdiInfo();
        Console.WriteLine("Dokument: {0} {1}, system {2} {3}", naglowek.TypDokumentu, naglowek.Guid, naglowek.System.Nazwa, naglowek.System.Wersja);
        // Each product is printed with its own ToString text, then its EAN, VAT rate and retail
        // price.
        foreach (var t in parser)
            Console.WriteLine("{0}\tEAN {1}, VAT {2}, cena {3}", t, t.KodEan, t.StawkaVat, t.CenaDetal);
        return 0;
    }
}
