// Stand-in for the wholesaler's EWD/iRap servlet (servlet/synch_auth/login, servlet/synch/getclient,
// servlet/synch/send) used by plcommitaria. Usage: SerwerEWD PORT FOLDER login:haslo:klient [...]
// FOLDER: cbh.txt (central database, date = its write time); received orders/documents are written to
// FOLDER/odebrane/. As a stand-in for a licence server it refuses every licence request (GET_LIC_LIST, GET_LIC).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace SerwerEWD
{
    public class Serwer
    {
        class Uzytkownik { public string Login, Haslo, Klient; }

        static readonly Encoding Win1250 = Encoding.GetEncoding("windows-1250");
        static readonly Encoding Iso2 = Encoding.GetEncoding("iso-8859-2");
        readonly HttpListener listener = new HttpListener();
        readonly string folder;
        readonly List<Uzytkownik> uzytkownicy = new List<Uzytkownik>();
        readonly Dictionary<string, Uzytkownik> sesje = new Dictionary<string, Uzytkownik>();
        int numer;

        public Serwer(int port, string folder, IEnumerable<string> users)
        {
            this.folder = folder;
            foreach (string u in users)
            {
                string[] p = u.Split(':');
                uzytkownicy.Add(new Uzytkownik { Login = p[0], Haslo = p[1], Klient = p[2] });
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            new Serwer(int.Parse(args[0]), args[1], args.Skip(2)).Start();
            Console.WriteLine("SerwerEWD: http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch (Exception) { return; }
                    try { Obsluz(ctx); }
                    catch (Exception ex) { try { Odpisz(ctx, Blad("error", ex.Message)); } catch (Exception) { } }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        void Obsluz(HttpListenerContext ctx)
        {
            string body = new StreamReader(ctx.Request.InputStream, Encoding.ASCII).ReadToEnd();
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            Dictionary<string, string> cookies = (ctx.Request.Headers["Cookie"] ?? "").Split(';')
                .Select(c => c.Trim().Split(new[] { '=' }, 2)).Where(c => c.Length == 2)
                .GroupBy(c => c[0]).ToDictionary(g => g.Key, g => g.First()[1]);
            Uzytkownik sesja;
            sesje.TryGetValue(cookies.TryGetValue("JSESSIONID", out string id) ? id : "", out sesja);

            if (path.EndsWith("/servlet/synch_auth/login"))
            {
                id = Guid.NewGuid().ToString("N");
                Uzytkownik u = Sprawdz(body);
                if (u != null) sesje[id] = u;
                ctx.Response.AddHeader("Set-Cookie", "JSESSIONID=" + id + "; Path=/servlet");
                Odpisz(ctx, u != null ? new XElement("response", Strona("login", "Zalogowano " + u.Login))
                                      : Blad("error", "Niepoprawny login lub hasło"));
            }
            else if (path.EndsWith("/servlet/synch/getclient"))
            {
                Uzytkownik u = Sprawdz(body);
                Odpisz(ctx, u != null && u == sesja
                    ? new XElement("response", new XAttribute("payload_format", "PLAIN"), new XElement("payload", u.Klient))
                    : Blad("nosession", "Brak sesji"));
            }
            else if (path.EndsWith("/servlet/synch/send"))
            {
                // iRap sends the credentials as cookies instead of the session id.
                if (sesja == null && cookies.TryGetValue("login", out string l) && cookies.TryGetValue("passwd", out string h))
                    sesja = uzytkownicy.FirstOrDefault(u => u.Login == l && u.Haslo == h
                                                            && cookies.TryGetValue("ClientID", out string k) && k == u.Klient);
                Odpisz(ctx, sesja == null ? Blad("nosession", "Brak sesji") : Wyslij(sesja, XElement.Parse(body)));
            }
            else
            {
                ctx.Response.StatusCode = 404;
                Odpisz(ctx, Blad("error", "Nieznana ścieżka " + path));
            }
        }

        Uzytkownik Sprawdz(string body)
        {
            var form = HttpUtility.ParseQueryString(body);
            return uzytkownicy.FirstOrDefault(u => u.Login == form["FFFRAB0520login"] && u.Haslo == form["FFFRAB0520pasw"]);
        }

        XElement Wyslij(Uzytkownik u, XElement msg)
        {
            var prm = msg.Descendants("param").GroupBy(p => (string)p.Attribute("name"))
                         .ToDictionary(g => g.Key, g => (string)g.Last().Attribute("value"));
            string format = ((string)msg.Attribute("payload_format") ?? "").ToUpper();
            string payload = (string)msg.Element("payload") ?? "";
            if (format == "BASE64") payload = Win1250.GetString(Convert.FromBase64String(payload));
            else if (format != "PLAIN" && payload.Length > 0)
                return Blad("error", "Nieznany format " + format);
            string odpFormat = prm.TryGetValue("RESPONSE_PAYLOAD_FORMAT", out string f) ? f.ToUpper() : format == "BASE64" ? "BASE64" : "PLAIN";
            string rodzaj = (string)msg.Attribute("package") + "/" + (string)msg.Attribute("type");

            if ((string)msg.Attribute("client_id") != u.Klient)
                return Wynik("ERR", "Nieznany client_id", null, null);
            switch (rodzaj)
            {
                case "pl.mitaria.synch.hshr/PUT_ZAMOWIENIE":
                case "pl.mitaria.synch.omni/OMNI_PUT_DOCUMENT":
                    if (payload.Trim().Length == 0) return Wynik("ERR", "Pusty dokument", null, null);
                    int nr = Interlocked.Increment(ref numer);
                    string dir = Directory.CreateDirectory(Path.Combine(folder, "odebrane")).FullName;
                    File.WriteAllText(Path.Combine(dir, nr + "_" + u.Klient + "_" + msg.Attribute("type").Value + ".txt"), payload);
                    int wiersze = payload.Split('\n').Count(w => w.Trim().Length > 0);
                    return Wynik("OK", "Nr " + nr, "3", Koduj("Przyjęto dokument nr " + nr + ", wierszy: " + wiersze, odpFormat), odpFormat);
                case "pl.mitaria.synch.plic/GET_LIC_LIST":
                case "pl.mitaria.synch.plic/GET_LIC":
                    return Wynik("ERR", "Brak licencji", null, null);
                case "pl.mitaria.synch.inet/GET_CBH_DATE":
                case "pl.mitaria.synch.inet/GET_CBH":
                    string cbh = Path.Combine(folder, "cbh.txt");
                    if (!File.Exists(cbh)) return Wynik("ERR", "Brak bazy centralnej", null, null);
                    DateTime data = File.GetLastWriteTime(cbh);
                    data = data.AddTicks(-(data.Ticks % TimeSpan.TicksPerSecond));
                    if (msg.Attribute("type").Value == "GET_CBH_DATE")
                        return Wynik("OK", null, "3", Koduj(data.ToString("yyyy-MM-dd HH:mm:ss"), odpFormat), odpFormat);
                    if (prm.TryGetValue("CBH_DATE", out string od) && DateTime.Parse(od) >= data)
                        return Wynik("OK", "Baza aktualna", "3", null, null);
                    return Wynik("OK", null, "3", Koduj(File.ReadAllText(cbh, Win1250), odpFormat), odpFormat);
                default:
                    return Wynik("ERR", "Nieznany komunikat " + rodzaj, null, null);
            }
        }

        static string Koduj(string text, string format)
        {
            return format == "BASE64" ? Convert.ToBase64String(Win1250.GetBytes(text)) : text;
        }

        static XElement Strona(string name, string desc)
        {
            return new XElement("page", new XAttribute("name", name), new XAttribute("desc", desc));
        }

        static XElement Blad(string page, string message)
        {
            return new XElement("response", Strona(page, message), new XElement("message", message));
        }

        static XElement Wynik(string result, string info, string status, string payload, string format = null)
        {
            var prm = new XElement("payload_params", new XElement("param", new XAttribute("name", "RESULT"), new XAttribute("value", result)));
            if (info != null) prm.Add(new XElement("param", new XAttribute("name", "INFO"), new XAttribute("value", info)));
            if (status != null) prm.Add(new XElement("param", new XAttribute("name", "STATUS"), new XAttribute("value", status)));
            return new XElement("response", new XAttribute("date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                new XAttribute("payload_format", format ?? "PLAIN"),
                Strona("send", result == "OK" ? "Komunikat obsłużony" : "Komunikat odrzucony"),
                new XElement("payload", payload ?? ""), prm);
        }

        static void Odpisz(HttpListenerContext ctx, XElement response)
        {
            byte[] b = Iso2.GetBytes("<?xml version=\"1.0\" encoding=\"ISO-8859-2\"?>" + response.ToString(SaveOptions.DisableFormatting));
            ctx.Response.ContentType = "text/xml; charset=ISO-8859-2";
            ctx.Response.ContentLength64 = b.Length;
            ctx.Response.OutputStream.Write(b, 0, b.Length);
            ctx.Response.Close();
        }
    }
}
