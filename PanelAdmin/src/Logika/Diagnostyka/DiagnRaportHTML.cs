/*
 * Writes a list of diagnostic steps to a file as a single UTF-8 HTML table, one row per step, with
 * section, event, message, status and advice.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace PanelAdmin.Logika.Diagnostyka
{
    /// <summary>
    /// Writes the diagnostic steps as an HTML table.
    /// </summary>
    public class DiagnRaportHTML
    {
        public void ZapiszListaDiagnostyczna(List<LogDiagnostyka> aLista, string aSciezkaDoPliku)
        {
            var lHtml = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>" + Teksty.PanelAdminTekst + "</title></head><body>\n<table border=\"1\">\n" +
                                          "<tr><th>Sekcja</th><th>Zdarzenie</th><th>Komunikat</th><th>Status</th><th>Porada</th></tr>\n");
            foreach (LogDiagnostyka d in aLista)
            {
                // Only the two message texts are HTML-encoded; section, event and status are
                // written as their ToString output.
                lHtml.AppendFormat("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td></tr>\n", d.Wlasciciel, d.TypZdarzeniaDiagnostyki,
                    WebUtility.HtmlEncode(d.Komunikat), d.StatusZdarzenia, WebUtility.HtmlEncode(d.KomunikatRozszerzony));
            }
            // WriteAllText replaces any existing file, and Encoding.UTF8 writes a byte order mark
            // first.
            File.WriteAllText(aSciezkaDoPliku, lHtml.Append("</table>\n</body></html>\n").ToString(), Encoding.UTF8);
        }
    }
}
