/*
 * Defines the base log, which owns the list of writers. Each Dodaj call becomes one
 * ZdarzenieDziennika, stamped with the current time and the subclass's log type, and is passed to
 * every writer in list order. The base constructor registers the text, XML and GUI writers;
 * subclasses add more and supply configuration through the abstract methods. Static helpers
 * convert levels and event types to and from the one-letter codes used in configuration.
 */
using System;
using System.Collections.Generic;

namespace Wspolny.Logika.DziennikiZdarzen
{
    public abstract class DziennikZdarzen
    {
        /// <summary>
        /// Every writer that receives events and level changes; subclasses append to it in their
        /// constructors.
        /// </summary>
        protected List<ZapisywaczDZ> fListaZapisywaczy;

        public DziennikZdarzen()
        {
            fListaZapisywaczy = new List<ZapisywaczDZ>();

            ZapisywaczTekstowy = new ZapisywaczDZTekst();
            fListaZapisywaczy.Add(ZapisywaczTekstowy);

            ZapisywaczXML = new ZapisywaczDZXML();
            fListaZapisywaczy.Add(ZapisywaczXML);

			ZapisywaczKlientKomGUI = new ZapisywaczKlientGUI();
			fListaZapisywaczy.Add(ZapisywaczKlientKomGUI);
		}

        public ZapisywaczDZTekst ZapisywaczTekstowy { get; protected set; }
        public ZapisywaczDZXML ZapisywaczXML { get; protected set; }
        /// <summary>
        /// This constructor leaves it null and out of the list unless a subclass creates and adds
        /// it.
        /// </summary>
        public ZapisywaczDZDziennikWin ZapisywaczDziennikWin { get; protected set; }
		public ZapisywaczKlientGUI ZapisywaczKlientKomGUI { get; protected set; }
		public void UstawPoziomLogowaniaDlaWszystkich(PoziomyLogowania aPoziom)
        {
            foreach (ZapisywaczDZ lZapisywacz in fListaZapisywaczy)
                lZapisywacz.PoziomLogowania = aPoziom;
        }

		/// <summary>
		/// Formatting runs before Dodaj's try block, so a null or malformed format string throws
		/// ArgumentNullException or FormatException to the caller.
		/// </summary>
		public void DodajFormat(TypZdarzeniaLog aTyp, int aIDKomunikatu, string aFormat, params object[] aArgs)
		{
			Dodaj(aTyp, aIDKomunikatu, String.Format(aFormat, aArgs));
		}

		public void Dodaj(TypZdarzeniaLog aTyp, int aIDKomunikatu, string aKomunikat)
		{
			this.Dodaj(aTyp, aIDKomunikatu, aKomunikat, null);
		}

		/// <summary>
		/// The event is built once and the same instance goes to every writer. An exception from
		/// one writer is swallowed and the loop moves on, and anything thrown while building the
		/// event is swallowed too, so this method never throws.
		/// </summary>
		public void Dodaj(TypZdarzeniaLog aTyp, int aIDKomunikatu, string aKomunikat, int? aIDPD)
        {
            try
            {
                ZdarzenieDziennika lKomunikat = new ZdarzenieDziennika();

                lKomunikat.TypZdarzenia = aTyp;
                lKomunikat.IDKomunikatu = aIDKomunikatu;
                lKomunikat.Komunikat = aKomunikat;
                lKomunikat.IDPD = aIDPD;
                lKomunikat.TypLogu = this.DajTypLogu();
                // Local time is read once per event, so all writers record the same moment.
                lKomunikat.DataZapisu = DateTime.Now;

                foreach (ZapisywaczDZ lZapisywacz in fListaZapisywaczy)
                {
					try
					{
						lZapisywacz.Dodaj(lKomunikat);
					}
					catch
					{
                        //nie przerywamy zapisu innym zapisywaczom wyjątkiem
					}
                }
            }
            catch 
            { 
                //nie przerywamy wykonania wyjątkiem
            }
        }

		public abstract TypyLogu DajTypLogu();

        /// <summary>
        /// The code is trimmed and upper-cased first, so " b " gives Blad; an unknown code throws,
        /// and a null string throws NullReferenceException from Trim.
        /// </summary>
        public static PoziomyLogowania KonwertujStringPL(string aPoziomString)
        {
            string lPoziom = aPoziomString.Trim().ToUpper();
            if (lPoziom == "W")
                return PoziomyLogowania.Wylaczony;
            else if (lPoziom == "K")
                return PoziomyLogowania.BladKrytyczny;
            else if (lPoziom == "B")
                return PoziomyLogowania.Blad;
            else if (lPoziom == "O")
                return PoziomyLogowania.Ostrzezenie;
            else if (lPoziom == "I")
                return PoziomyLogowania.Informacja;
            else if (lPoziom == "D")
                return PoziomyLogowania.Debug;
            else if (lPoziom == "A")
                return PoziomyLogowania.Wszystko;

            throw new Exception("NieUdaloSieSkonwertowacPoziomuLogowania");
        }

        /// <summary>
        /// Enum values outside the seven named ones fall back to A, the code for Wszystko.
        /// </summary>
        public static string KonwertujPLString(PoziomyLogowania aPoziom)
        {
            switch (aPoziom)
            {
                case PoziomyLogowania.Wylaczony:
                    return "W";
                case PoziomyLogowania.BladKrytyczny:
                    return "K";
                case PoziomyLogowania.Blad:
                    return "B";
                case PoziomyLogowania.Ostrzezenie:
                    return "O";
                case PoziomyLogowania.Informacja:
                    return "I";
                case PoziomyLogowania.Debug:
                    return "D";
                case PoziomyLogowania.Wszystko:
                    return "A";
            }
            return "A";
        }

        public static TypZdarzeniaLog KonwertujStringTZL(string aPoziomString)
        {
            string lPoziom = aPoziomString.Trim().ToUpper();
            if (lPoziom == "K")
                return TypZdarzeniaLog.BladKrytyczny;
            else if (lPoziom == "B")
                return TypZdarzeniaLog.Blad;
            else if (lPoziom == "O")
                return TypZdarzeniaLog.Ostrzezenie;
            else if (lPoziom == "I")
                return TypZdarzeniaLog.Informacja;
            else if (lPoziom == "D")
                return TypZdarzeniaLog.Debug;

            throw new Exception("NieUdaloSieSkonwertowacPoziomuLogowania");
        }

        /// <summary>
        /// Undefined values fall back to D, the Debug code.
        /// </summary>
        public static string KonwertujTZLString(TypZdarzeniaLog aPoziom)
        {
            switch (aPoziom)
            {
                case TypZdarzeniaLog.BladKrytyczny:
                    return "K";
                case TypZdarzeniaLog.Blad:
                    return "B";
                case TypZdarzeniaLog.Ostrzezenie:
                    return "O";
                case TypZdarzeniaLog.Informacja:
                    return "I";
                case TypZdarzeniaLog.Debug:
                    return "D";
            }
            return "D";
        }

		/// <summary>
		/// Only Biznesowy and Techniczny have their own codes; every other type, including
		/// KlientaKom, maps to B.
		/// </summary>
		public static string KonwertujTypLoguString(TypyLogu aTypLogu)
		{
			switch (aTypLogu)
			{
				case TypyLogu.Biznesowy:
					return "B";
				case TypyLogu.Techniczny:
					return "T";
			}
			return "B";
		}

		public abstract void ZapiszKonfiguracje();
        public abstract void OdczytajKonfiguracje();
    }
}
