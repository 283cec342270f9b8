/*
 * Provides the writers that DziennikZdarzen passes each event to: a text file, an XML file, the
 * Windows event log and an in-process GUI event. Each of the three sink-backed writers owns a
 * private TraceSource, whose switch level, set through PoziomLogowania, filters events, and a
 * single listener that Wlacz attaches and Wylacz detaches. The file writers also reopen a dated
 * file when the day changes, while the GUI writer filters by itself and raises an event instead of
 * writing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Wspolny.Logika.DziennikiZdarzen
{
	/// <summary>
	/// Base for every writer: the level property is backed by each subclass's own get and set pair,
	/// and the finalizer calls Wylacz so that an active writer which is collected releases its
	/// listener.
	/// </summary>
	public abstract class ZapisywaczDZ
    {
		~ZapisywaczDZ()
		{
			this.Wylacz();
		}

        protected abstract void setPoziomLogowania(PoziomyLogowania aPoziom);
        protected abstract PoziomyLogowania getPoziomLogowania();

        public PoziomyLogowania PoziomLogowania
        {
            get
            {
                return this.getPoziomLogowania();
            }
            set
            {    
                this.setPoziomLogowania(value);
            }
        }

        public abstract void Dodaj(ZdarzenieDziennika aKomunikat);

        public abstract void Wylacz();

        public abstract bool CzyAktywna();

        /// <summary>
        /// Maps a TraceSource level back to the local enum; levels outside the seven named ones,
        /// such as ActivityTracing, fall through to Wszystko.
        /// </summary>
        protected PoziomyLogowania KonwertujPoziomLogowaniaStPL(SourceLevels aSourceLevel)
        {
            switch (aSourceLevel)
            {
                case SourceLevels.Off:
                    return PoziomyLogowania.Wylaczony;
                case SourceLevels.Critical:
                    return PoziomyLogowania.BladKrytyczny;
                case SourceLevels.Error:
                    return PoziomyLogowania.Blad;
                case SourceLevels.Warning:
                    return PoziomyLogowania.Ostrzezenie;
                case SourceLevels.Information:
                    return PoziomyLogowania.Informacja;
                case SourceLevels.Verbose:
                    return PoziomyLogowania.Debug;
                case SourceLevels.All:
                    return PoziomyLogowania.Wszystko;
            }
            return PoziomyLogowania.Wszystko;
        }

        protected SourceLevels KonwertujPoziomLogowaniaPLtS(PoziomyLogowania aPoziomLogowania)
        {
            switch (aPoziomLogowania)
            {
                case PoziomyLogowania.Wylaczony:
                    return SourceLevels.Off;
                case PoziomyLogowania.BladKrytyczny:
                    return SourceLevels.Critical;
                case PoziomyLogowania.Blad:
                    return SourceLevels.Error;
                case PoziomyLogowania.Ostrzezenie:
                    return SourceLevels.Warning;
                case PoziomyLogowania.Informacja:
                    return SourceLevels.Information;
                case PoziomyLogowania.Debug:
                    return SourceLevels.Verbose;
                case PoziomyLogowania.Wszystko:
                    return SourceLevels.All;
            }
            return SourceLevels.All;
        }

        /// <summary>
        /// Chooses the TraceEventType that the switch compares against its level; unknown types are
        /// treated as Verbose, the lowest severity.
        /// </summary>
        protected TraceEventType KonwertujNaTET(TypZdarzeniaLog aTypZdarzenia)
        {
            switch (aTypZdarzenia)
            {
                case TypZdarzeniaLog.BladKrytyczny:
                    return TraceEventType.Critical;
                case TypZdarzeniaLog.Blad:
                    return TraceEventType.Error;
                case TypZdarzeniaLog.Ostrzezenie:
                    return TraceEventType.Warning;
                case TypZdarzeniaLog.Informacja:
                    return TraceEventType.Information;
                case TypZdarzeniaLog.Debug:
                    return TraceEventType.Verbose;
            }
            return TraceEventType.Verbose;
        }
    }

    /// <summary>
    /// Writes events to a text file whose name has the current day appended, and switches to a new
    /// file when the day changes.
    /// </summary>
    public class ZapisywaczDZTekst : ZapisywaczDZ
    {
        public string NazwaPliku { get; private set; }

        private TraceSource fTraceSource;
        private TextWriterTraceListener fTextListener;
        /// <summary>
        /// Suffix inserted between the file name and the extension: for klient.log the file opened
        /// is klient_yyyyMMdd.log, with the day filled in.
        /// </summary>
        private const string DateFormat = "_yyyyMMdd";
        private DateTime DateTime { get; set; }

        public ZapisywaczDZTekst()
            : base()
        {
            NazwaPliku = "";
            fTraceSource = new TraceSource("CyleRio");
            SourceSwitch lSwitch = new SourceSwitch("SourceSwitch", "Verbose");
            fTraceSource.Switch = lSwitch;
        }

        /// <summary>
        /// Any open listener is removed first, so calling this twice or with a new path never
        /// leaves two listeners on the source.
        /// </summary>
        public void Wlacz(string aNazwaPliku)
        {
            if (this.CzyAktywna())
                this.Wylacz();

            DateTime = DateTime.Now.Date;
            NazwaPliku = aNazwaPliku;
            // A bare file name yields an empty directory part, so the dated file is created
            // relative to the working directory.
            string lNazwaPliku = Path.Combine(Path.GetDirectoryName(NazwaPliku), Path.GetFileNameWithoutExtension(NazwaPliku) + DateTime.ToString(DateFormat) + Path.GetExtension(NazwaPliku));

            fTextListener = new TextWriterTraceListener(lNazwaPliku);
            fTraceSource.Listeners.Add(fTextListener);
        }

        public override void Wylacz()
        {
            if (!CzyAktywna())
                return;
                
            // Clears every listener on this writer's TraceSource, not only the file listener,
            // before the file is closed, so no later event reaches a closed writer.
            fTraceSource.Listeners.Clear();
            fTextListener.Close();
            fTextListener = null;
        }

        public override bool CzyAktywna()
        {
            return (fTextListener != null);
        }

        /// <summary>
        /// The switch level is checked inside TraceSource.TraceEvent, so a filtered event is still
        /// formatted but never written.
        /// </summary>
        protected override void setPoziomLogowania(PoziomyLogowania aPoziom)
        {
            fTraceSource.Switch.Level = KonwertujPoziomLogowaniaPLtS(aPoziom);
        }

        protected override PoziomyLogowania getPoziomLogowania()
        {
            return KonwertujPoziomLogowaniaStPL(fTraceSource.Switch.Level);
        }

		/// <summary>
		/// Builds the line prefix: for IDPD 12 the result is [yyyy-MM-dd HH:mm:ss  IDPD: 12]
		/// followed directly by the message, and a null or zero IDPD gives [yyyy-MM-dd HH:mm:ss ]
		/// instead.
		/// </summary>
		private string DodajNaglowek( string aKomunikat, int? aIDPD, DateTime aDataZapisu)
		{
			StringBuilder lSB = new StringBuilder();
			lSB.Append("[");
			// The colons are escaped so that the time separator stays a literal colon under any
			// culture.
			lSB.Append(aDataZapisu.ToString("yyyy-MM-dd HH\\:mm\\:ss"));
            lSB.Append(" ");
            if (aIDPD.HasValue)
                if (aIDPD != 0)
                    lSB.Append(" IDPD: " + aIDPD.ToString());
            lSB.Append("]");
            lSB.Append(aKomunikat);
            return lSB.ToString();
        }

        public override void Dodaj(ZdarzenieDziennika aKomunikat)
        {
            DateTime lDateTime = DateTime.Now.Date;
            // The file is reopened only when a name is set and the writer is active, so an
            // inactive writer never opens a file on its own.
            if ((lDateTime != DateTime) && (!String.IsNullOrEmpty(NazwaPliku)) && CzyAktywna())
            {
                this.DateTime = lDateTime;
                Wylacz();
                Wlacz(NazwaPliku);
            }

            TraceEventType lTypKomunikatu = KonwertujNaTET(aKomunikat.TypZdarzenia);
            fTraceSource.TraceEvent(lTypKomunikatu, aKomunikat.IDKomunikatu, DodajNaglowek(aKomunikat.Komunikat, aKomunikat.IDPD, aKomunikat.DataZapisu));
            // Flushing after every event puts each line in the file immediately, at the cost of
            // one write per event.
            fTraceSource.Flush();
        }
    }

    /// <summary>
    /// Uses the same dated-file scheme as the text writer, but the XML listener is set to record
    /// the time itself, which is why the header here omits the date.
    /// </summary>
    public class ZapisywaczDZXML : ZapisywaczDZ
    {
        public string NazwaPliku { get; private set; }

        const string DateFormat = "_yyyyMMdd";

        TraceSource fTraceSource;
        XmlWriterTraceListener fXMLListener;

        private DateTime DateTime { get; set; }

        public ZapisywaczDZXML()
            : base()
        {
            NazwaPliku = "";
            fTraceSource = new TraceSource("CyleRio");
            SourceSwitch lSwitch = new SourceSwitch("SourceSwitch", "Verbose");
            fTraceSource.Switch = lSwitch;
        }

        public void Wlacz(string aNazwaPliku)
        {
            if (CzyAktywna())
                Wylacz();

            DateTime = DateTime.Now.Date;
            NazwaPliku = aNazwaPliku;

            string lNazwaPliku = Path.Combine(Path.GetDirectoryName(NazwaPliku), Path.GetFileNameWithoutExtension(NazwaPliku) + DateTime.ToString(DateFormat) + Path.GetExtension(NazwaPliku));

            fXMLListener = new XmlWriterTraceListener(lNazwaPliku);
            fXMLListener.TraceOutputOptions |= TraceOptions.DateTime;
            fTraceSource.Listeners.Add(fXMLListener);
        }

        public override void Wylacz()
        {
            if (!CzyAktywna())
                return;

            fTraceSource.Listeners.Clear();
            fXMLListener.Close();
            fXMLListener = null;
        }

        public override bool CzyAktywna()
        {
            return (fXMLListener != null);
        }

		/// <summary>
		/// The header holds only the IDPD, for example [ IDPD: 12], or [] when it is null or zero.
		/// </summary>
		private string DodajNaglowek(string aKomunikat, int? aIDPD)
        {
            StringBuilder lSB = new StringBuilder();
            lSB.Append("[");
            if (aIDPD.HasValue)
                if (aIDPD != 0)
                    lSB.Append(" IDPD: " + aIDPD.ToString());
            lSB.Append("]");
            lSB.Append(aKomunikat);
            return lSB.ToString();
        }

        public override void Dodaj(ZdarzenieDziennika aZdarzenie)
        {
            DateTime lDateTime = DateTime.Now.Date;
            // Uses the same day-change check as the text writer, so the file is reopened under the
            // new day's name before the event is written.
            if ((lDateTime != DateTime) && (!String.IsNullOrEmpty(NazwaPliku)) && CzyAktywna())
            {
                DateTime = lDateTime;
                this.Wylacz();
                this.Wlacz(NazwaPliku);
            }

            TraceEventType lTypKomunikatu = KonwertujNaTET(aZdarzenie.TypZdarzenia);
            fTraceSource.TraceEvent(lTypKomunikatu, aZdarzenie.IDKomunikatu, DodajNaglowek(aZdarzenie.Komunikat, aZdarzenie.IDPD));
            fTraceSource.Flush();
        }

        protected override PoziomyLogowania getPoziomLogowania()
        {
            return KonwertujPoziomLogowaniaStPL(fTraceSource.Switch.Level);
        }

        protected override void setPoziomLogowania(PoziomyLogowania aPoziom)
        {
            fTraceSource.Switch.Level = KonwertujPoziomLogowaniaPLtS(aPoziom);
        }

    }

    /// <summary>
    /// Writes events to the Windows event log under the source name passed to the constructor;
    /// unlike the file writers, it has no daily rollover.
    /// </summary>
    public class ZapisywaczDZDziennikWin : ZapisywaczDZ
    {
        TraceSource fTraceSource;
        EventLogTraceListener fLogListener;
        string fNazwaZrodlaDzWin = "";

        public ZapisywaczDZDziennikWin(string aNazwaZrodlaDzWin) : base()
        {
            fNazwaZrodlaDzWin = aNazwaZrodlaDzWin;
            fTraceSource = new TraceSource("CyleRio");

            SourceSwitch lSwitch = new SourceSwitch("SourceSwitch", "Verbose");
            fTraceSource.Switch = lSwitch;
        }

        public void Wlacz()
        {
            // Does nothing when the writer is already active, so repeated calls keep the existing
            // listener.
            if (CzyAktywna())
                return;

            fLogListener = new EventLogTraceListener(fNazwaZrodlaDzWin);
            fTraceSource.Listeners.Add(fLogListener);
        }

        public override void Wylacz()
        {
            if (!CzyAktywna())
                return;
                
            fTraceSource.Listeners.Clear();
            fLogListener.Close();
            fLogListener = null;
        }

        public override bool CzyAktywna()
        {
            return ( fLogListener != null );
        }

        protected override void setPoziomLogowania(PoziomyLogowania aPoziom)
        {
            fTraceSource.Switch.Level = KonwertujPoziomLogowaniaPLtS(aPoziom);
        }


        protected override PoziomyLogowania getPoziomLogowania()
        {
            return KonwertujPoziomLogowaniaStPL(fTraceSource.Switch.Level);
        }

		private string DodajNaglowek(string aKomunikat, int? aIDPD)
        {
            StringBuilder lSB = new StringBuilder();
            lSB.Append("[");
            if (aIDPD.HasValue)
                if (aIDPD != 0)
                    lSB.Append(" IDPD: " + aIDPD.ToString());
            lSB.Append("]");
            lSB.Append(aKomunikat);
            return lSB.ToString();
        }

        /// <summary>
        /// There is no date check here because the event log stamps each entry itself.
        /// </summary>
        public override void Dodaj(ZdarzenieDziennika aZdarzenie)
        {
            TraceEventType lTypKomunikatu = KonwertujNaTET(aZdarzenie.TypZdarzenia);
            fTraceSource.TraceEvent(lTypKomunikatu, aZdarzenie.IDKomunikatu, DodajNaglowek(aZdarzenie.Komunikat, aZdarzenie.IDPD));
            fTraceSource.Flush();
        }
    }

	/// <summary>
	/// Forwards events to the subscribers of OnWyslijInfoDoGUI instead of writing them. It starts
	/// active with level Wszystko and uses a plain flag in place of a listener.
	/// </summary>
	public class ZapisywaczKlientGUI : ZapisywaczDZ
    {
        public event KlientGUIHandler OnWyslijInfoDoGUI;
		public delegate void KlientGUIHandler( ZdarzenieDziennika args );

        bool fAktywna = true;
        PoziomyLogowania fPoziomLogowania = PoziomyLogowania.Wszystko;

        public override bool CzyAktywna()
        {
            return fAktywna;
        }

        public override void Dodaj( ZdarzenieDziennika aZdarzenie )
        {
            if (!fAktywna) return;
            // Compares the underlying integers of two different enums: an event passes only when
            // its TypZdarzeniaLog value is not greater than the PoziomyLogowania value, so the
            // filter depends on how the two enums are numbered.
            if ((int)fPoziomLogowania < (int)aZdarzenie.TypZdarzenia) return;

            // The event is raised synchronously on the logging thread; an exception from a handler
            // stops any later handlers and is caught by DziennikZdarzen.Dodaj.
            if ( this.OnWyslijInfoDoGUI != null )
            {
                OnWyslijInfoDoGUI(aZdarzenie);
            }
        }

        protected override PoziomyLogowania getPoziomLogowania()
        {
            return fPoziomLogowania;
        }

        protected override void setPoziomLogowania(PoziomyLogowania aPoziom)
        {
            this.fPoziomLogowania = aPoziom;
        }

        /// <summary>
        /// Only clears the flag; subscribers stay attached while the writer is disabled.
        /// </summary>
        public override void Wylacz()
        {
            fAktywna = false;
        }

        public void Wlacz()
        {
            fAktywna = true;
        }
    }
}
