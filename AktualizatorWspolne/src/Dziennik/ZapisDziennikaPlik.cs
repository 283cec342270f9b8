/*
 * Writes log events through a TraceSource to a timestamped text file. The writer counts as active
 * while a TextWriterTraceListener for the current path is attached: switching on attaches one, and
 * switching off detaches and closes it. Each event is mapped to a trace level, formatted and
 * flushed at once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace AktualizatorWspolne.Dziennik
{
    public class ZapisDziennikaPlik : ZapisDziennika
    {
        #region Deklaracje pól

        private TraceSource fTraceSource;

        private TextWriterTraceListener fListener;

        private String fSciezkaDoPliku;

        #endregion Deklaracje pól

        #region Deklaracje właściwości

        public string SciezkaDoPliku
        {
            get { return fSciezkaDoPliku; }
            set
            {
                // The value is a folder, not a file: it is combined with a fresh timestamped name,
                // so reading the property back gives the full file path.
                fSciezkaDoPliku = ZbudujSciezkeDoPliku(value);
            }
        }

        #endregion Deklaracje właściwości

        #region Konstruktor

        public ZapisDziennikaPlik(string sciezkaDoPliku)
        {
            fTraceSource = new TraceSource("Usluga Aktualizacji");

            fSciezkaDoPliku = ZbudujSciezkeDoPliku(sciezkaDoPliku);

            // Verbose lets every level through, from Critical down to Verbose, so no mapped event
            // is filtered out.
            var flagi = new SourceSwitch("SourceSwitch", "Verbose");

            fTraceSource.Switch = flagi;
        }

        #endregion Konstruktor

        #region Metody

        public override void Wlacz()
        {
            // Re-enabling closes the current listener first, so a path changed in the meantime
            // takes effect and only one listener writes.
            if (CzyAktywny())
            {
                Wylacz();
            }

            fListener = new TextWriterTraceListener(fSciezkaDoPliku);
            fTraceSource.Listeners.Add(fListener);
        }

        public override void Wylacz()
        {
            if (!CzyAktywny())
            {
                return;
            }

            fTraceSource.Listeners.Clear();
            fListener.Close();
            fListener = null;
        }

        public override bool CzyAktywny()
        {
            return fListener != null;
        }

        private String ZbudujSciezkeDoPliku(String folder)
        {
            // Spaces in the source name become underscores, giving Usluga_Aktualizacji_ followed
            // by the local time as year_month_day_hour_minute_second and then _log.txt;
            // WyczyscStarszePliki finds such files by their log.txt ending.
            return Path.Combine(folder,
                string.Format("{0}_{1}_log.txt",
                    fTraceSource.Name.Replace(" ", "_"),
                    DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss")
                )
            );
        }

        public void WyczyscStarszePliki(String folder)
        {
            String[] pliki = Directory.GetFiles(folder, "*log.txt");
            foreach (string plik in pliki)
            {
                // The cutoff is midnight three days before today, whatever the hour: a file last
                // written at 23:59 four days ago is deleted, while one written at 00:01 three days
                // ago stays.
                if (File.GetLastWriteTime(plik) <= (DateTime.Now.Date.AddDays(-3)))
                {
                    File.Delete(plik);
                }
            }
        }

        private String ZbudujKomunikat(ZdarzenieDziennika zdarzenie)
        {
            var builder = new StringBuilder();
            builder.Append("[");
            builder.Append(zdarzenie.DataZdarzenia);
            builder.Append("] ");
            builder.Append(zdarzenie.Komunikat);
            if (!String.IsNullOrEmpty(zdarzenie.Opis))
            {
                builder.AppendLine();
                builder.Append("\tSzczegóły: ");
                builder.AppendLine();
                builder.AppendFormat("\t{0}", zdarzenie.Opis);
            }

            return builder.ToString();
        }

        public override void Dodaj(ZdarzenieDziennika aZdarzenie)
        {
            TraceEventType tet = KonwersjaNaTET(aZdarzenie.Typ);
            //TraceEvent w zasadzie spełnia metodę wewnętrzną Write TraceSource'a
            fTraceSource.TraceEvent(tet, aZdarzenie.IdZdarzenia, ZbudujKomunikat(aZdarzenie));
            fTraceSource.Flush();
        }

        #endregion Metody
    }
}
