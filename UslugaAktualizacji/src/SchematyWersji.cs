/*
 * Holds a system's version schema: file entries as a tree of groups and files, components with
 * their versions, constraint modules and system versions. PobierzInfoRepozytoriumPliku walks a
 * backslash path down the tree with ZnajdzPlik and then picks the matching version entry.
 * PobierzOgraniczeniaWersjiSystemu flattens constraints from component versions and system
 * versions into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace UslugaAktualizacji
{
	[Serializable]
	[DataContract]
	[XmlRoot("Schematy")]
	public class SchematyWersji
	{
		/// <summary>
		/// DataContractSerializer does not run this constructor, so these lists exist only after
		/// XmlSerializer or plain construction.
		/// </summary>
		public SchematyWersji()
		{
			Skladniki = new List<InfoSkladnika>();
			SlownikWersji = new List<WersjaZewnetrzna>();
			Komponenty = new List<InfoKomponentu>();
			ModulyOgraniczen = new List<ModulSprawdzajacyOgraniczenia>();
		}

		/// <summary>
		/// Nazwa opisywanego systemu.
		/// </summary>
		[XmlAttribute("Nazwa")]
		[DataMember]
		public string Nazwa { get; set; }

		/// <summary>
		/// Pliki składników systemu.
		/// </summary>
		[XmlElement("Pliki")]
		[DataMember]
		public List<InfoSkladnika> Skladniki { get; set; }

		/// <summary>
		/// Wersje zewnętrzne wykorzystywane w numerach wersji wewnętrznych.
		/// </summary>
		[XmlElement("SlownikWersji")]
		[DataMember]
		public List<WersjaZewnetrzna> SlownikWersji { get; set; }

		/// <summary>
		/// Moduly sprawdzajace
		/// </summary>
		[XmlElement("ModulyOgraniczen")]
		[DataMember]
		public List<ModulSprawdzajacyOgraniczenia> ModulyOgraniczen { get; set; }

		[XmlElement("Komponenty")]
		[DataMember]
		public List<InfoKomponentu> Komponenty { get; set; }

		/// <summary>
		/// Wersje systemu klienta, na ktore patche wykraczaja.
		/// </summary>
		[XmlElement("Wersje")]
		[DataMember]
		public List<InfoWersjiSystemu> Wersje { get; set; }

		public List<InfoKompatybilnosciKomponentu> PobierzOgraniczeniaWersjiSystemu()
		{
			List<InfoKompatybilnosciKomponentu> wynik = new List<InfoKompatybilnosciKomponentu>();

			// Flattens component, then version, then constraint into triples that carry the
			// component name.
			var ograniczenieKomponentow = Komponenty.SelectMany(
				k => k.Wersje,
				(k, w) => new { Komponent = k.Nazwa, Wersja = w.Wersja, Ograniczenia = w.Ograniczenia })
				.SelectMany(
				k => k.Ograniczenia,
				(k, o) => new { Komponent = k.Komponent, Wersja = k.Wersja, Ograniczenie = o }
				);

			wynik.AddRange(ograniczenieKomponentow.Select(
				o => new InfoKompatybilnosciKomponentu() { NazwaZaleznosci = o.Ograniczenie.NazwaZaleznosci, WersjaMin = o.Ograniczenie.WersjaMin, WersjaMax = o.Ograniczenie.WersjaMax, Komponent = o.Komponent}));

			// Constraints of system versions are copied with Komponent left null.
			foreach (InfoWersjiSystemu wersja in Wersje)
				wynik.AddRange(wersja.Ograniczenia.Select(o => new InfoKompatybilnosciKomponentu() { NazwaZaleznosci = o.NazwaZaleznosci, WersjaMin = o.WersjaMin, WersjaMax = o.WersjaMax }));
			return wynik;
		}

        public InfoRepozytoriumPliku PobierzInfoRepozytoriumPliku(string sciezka, string wersja)
        {
            List<string> poziomySciezki = ParserSciezek.Parsuj(sciezka);

            if (poziomySciezki == null | poziomySciezki.Count < 1)
                throw new Exception(string.Format("Nieprawidlowa sciezka: \"{0}\".", sciezka));

            InfoWewnetrznePliku wynik;
            if (poziomySciezki.Count > 1)
            {
                // Skladniki is wrapped in a throwaway group so the recursive search can start at
                // the root; e.g. "Grupa\plik.dll" enters group Grupa, then finds plik.dll there.
                wynik = ZnajdzPlik(poziomySciezki, new GrupaSkladnikow() { Zawartosc = Skladniki });
            }
            else
            {
                // A single level matches by name ignoring case; if the first match is a group, the
                // cast yields null and the not-found exception follows.
                wynik = Skladniki.FirstOrDefault(s => string.Compare(s.Nazwa, poziomySciezki.First(), true) == 0) as InfoWewnetrznePliku;
            }

            if (wynik == null)
				throw new Exception(string.Format("Nie znaleziono pliku skladnika o podanej sciezce: \"{0}\".", sciezka));

			// The requested version is parsed once, before the search; an entry matches by
			// identical text or equal parsed value, and no match returns null rather than
			// throwing.
			WersjaWewnetrzna wersjaWewnetrzna = WersjaWewnetrzna.ZeStringa(wersja);
			InfoRepozytoriumPliku wersjaSkladnika = wynik.Wersje.FirstOrDefault(w => w.Wersja == wersja || WersjaWewnetrzna.ZeStringa(w.Wersja) == wersjaWewnetrzna);

			return wersjaSkladnika;

        }

        /// <summary>
        /// Descends one path level per call, consuming the first level each time, until one level
        /// remains and must name a file in the current group.
        /// </summary>
        private InfoWewnetrznePliku ZnajdzPlik(List<string> poziomySciezki, GrupaSkladnikow grupaSkladnikow)
        {
            if (poziomySciezki == null || poziomySciezki.Count <= 0 || grupaSkladnikow == null)
			{
                throw new Exception(string.Format("Nieprawidłowe dane opisu scieżki pliku."));
            }
            else if (poziomySciezki.Count == 1)
                return grupaSkladnikow.Zawartosc
                .FirstOrDefault(s => string.Compare(s.Nazwa, poziomySciezki.First(), true) == 0 && s is InfoWewnetrznePliku) as InfoWewnetrznePliku;
            else
            {
                // Only the first group with this name, ignoring case, is followed; a later group
                // with the same name is not tried.
                GrupaSkladnikow tmpGrupa = grupaSkladnikow.Zawartosc
                    .FirstOrDefault(g => string.Compare(g.Nazwa, poziomySciezki.First(), true) == 0 && g is GrupaSkladnikow) as GrupaSkladnikow;
                if (tmpGrupa == null)
                    return null;
                // Copies the levels so the caller's list stays unchanged.
                List<string> tmpPoziomSciezki = new List<string>(poziomySciezki);
                tmpPoziomSciezki.RemoveAt(0);
                return ZnajdzPlik(tmpPoziomSciezki, tmpGrupa);
            }
        }
	}
}
