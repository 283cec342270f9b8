/*
 * Integration tests that run the EWD and IRAP client classes against an in-process
 * SerwerEWD.Serwer listening on loopback. Through IClassFixture, xUnit builds one SerwerFixture
 * for every test in EwdTests and disposes it after the last one, so all tests share the server,
 * its temporary directory and its two accounts. Tests log in, send documents and then inspect the
 * files the server saved under "odebrane", the exception types thrown and the resulting session
 * state. The last test checks Polish code page conversions by round trips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using pl.com.mitaria.encoding;
using pl.com.mitaria.net;
using pl.com.mitaria.net.ewd;
using Xunit;

public class SerwerFixture : IDisposable
{
    /// <summary>
    /// Code page 1250 bytes are used both to write the file the server serves and to build the
    /// base64 payload.
    /// </summary>
    public static readonly Encoding Win1250 = Encoding.GetEncoding(1250);
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so each fixture gets its own directory.
    /// </summary>
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "ewd" + Guid.NewGuid().ToString("N"));
    public readonly Uri Url;
    readonly SerwerEWD.Serwer serwer;

    public SerwerFixture()
    {
        // Binding to port 0 makes the OS pick a free port. The port is read, and the listener is
        // stopped so the server can bind to it.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        Directory.CreateDirectory(Dir);
        // The tests expect ServerId "K1" for apteka/tajne and "K2" for the second account. The
        // second account's login and password hold '&', '+' and '%' to check form encoding.
        serwer = new SerwerEWD.Serwer(port, Dir, new[] { "apteka:tajne:K1", "a&b:p+1%&x:K2" });
        serwer.Start();
        Url = new Uri("http://127.0.0.1:" + port);
    }

    /// <summary>
    /// The server is stopped before its directory is deleted recursively.
    /// </summary>
    public void Dispose() { serwer.Stop(); Directory.Delete(Dir, true); }
}

public class EwdTests : IClassFixture<SerwerFixture>
{
    /// <summary>
    /// Contains every Polish diacritic in lower and upper case, so any lossy conversion changes the
    /// text.
    /// </summary>
    const string Pl = "ąćęłńóśżź ĄĆĘŁŃÓŚŻŹ";
    readonly SerwerFixture f;
    public EwdTests(SerwerFixture f) { this.f = f; }

    ISession Login<T>() where T : ICommunication, new() => new T().Login(f.Url, "apteka", "tajne", null);

    [Fact]
    public void LoginGivesSessionAndWrongPasswordFails()
    {
        var s = (EWDSession)Login<EWDCommunication>();
        Assert.Equal(SessionState.Opened, s.State);
        Assert.Equal("K1", s.ServerId);
        // Form-encoded credentials: '&', '+' and '%' reach the server unchanged.
        Assert.Equal("K2", ((EWDSession)new EWDCommunication().Login(f.Url, "a&b", "p+1%&x", null)).ServerId);
        // Assert.Throws matches the exact type, so a plain Exception is required here and a
        // subclass would fail.
        var ex = Assert.Throws<Exception>(() => new EWDCommunication().Login(f.Url, "apteka", "zle", null));
        Assert.Contains("zalogować", ex.Message);
    }

    [Fact]
    public void SendMessageStoresOrderAndRejectsEmptyOne()
    {
        var ewd = new EWDCommunication();
        var s = ewd.Login(f.Url, "apteka", "tajne", null);
        // Two CRLF-terminated lines, so the answer is expected to end with "wierszy: 2".
        string order = "ZAMÓWIENIE\r\n590001;" + Pl + ";3\r\n";
        string answer = ewd.SendMessage(s, order, true);
        Assert.StartsWith("Przyjęto dokument nr", answer);
        Assert.EndsWith("wierszy: 2", answer);
        // Filtering on "590001" narrows the match to this test's order inside the shared
        // directory.
        string stored = Directory.GetFiles(Path.Combine(f.Dir, "odebrane"), "*PUT_ZAMOWIENIE.txt").Select(File.ReadAllText).Single(t => t.Contains("590001"));
        Assert.Equal(order, stored);
        var ex = Assert.Throws<WrongResultEWDException>(() => ewd.SendMessage(s, " ", true));
        Assert.Equal("ERR", ex.ServerResult);
        Assert.Same(ewd, ex.Communication);
        ((EWDSession)s).Cookie = "JSESSIONID=0";
        Assert.Throws<SessionExpiredException>(() => ewd.SendMessage(s, order, true));
        Assert.Equal(SessionState.Closed, s.State);
    }

    [Fact]
    public void RefusedLicenceRequestsGiveNoLicence()
    {
        var ewd = new EWDCommunication();
        var s = ewd.Login(f.Url, "apteka", "tajne", null);
        // Both licence requests come back as empty strings rather than throwing.
        Assert.Equal("", ewd.SendListLic(s, true));
        Assert.Equal("", ewd.SendLic(s, true, 7));
    }

    [Fact]
    public void ReadsCentralDatabaseDateAndContent()
    {
        string cbh = Path.Combine(f.Dir, "cbh.txt");
        File.WriteAllText(cbh, "HURTOWNIA;" + Pl, SerwerFixture.Win1250);
        var date = new DateTime(2024, 3, 1, 12, 30, 0);
        // The timestamp is fixed so the date string and the date comparisons below are
        // predictable.
        File.SetLastWriteTime(cbh, date);
        var c = new EDWCentralnaBazaHurtowni();
        var s = c.Login(f.Url, "apteka", "tajne", null);
        Assert.Equal("2024-03-01 12:30:00", c.GET_CBH_DATE(s));
        Assert.Equal("HURTOWNIA;" + Pl, c.GET_CBH(s, date.AddDays(-1)));
        // Content is returned only when the file is newer than the given date. With a date equal
        // to the file time, the result is empty.
        Assert.Equal("", c.GET_CBH(s, date));
        s.Close();
        // After Close, the date request returns "Error" instead of throwing.
        Assert.Equal("Error", c.GET_CBH_DATE(s));
    }

    [Fact]
    public void IrapLoginAndSendDocument()
    {
        var irap = new IRAPCommunicaton();
        var s = (EWDSession)irap.Login(f.Url, "apteka", "tajne", null);
        Assert.Equal("K2", ((EWDSession)irap.Login(f.Url, "a&b", "p+1%&x", null)).ServerId);
        Assert.Contains("Nr ", irap.SendDocument(s, "<dok>" + Pl + "</dok>", true, "apteka", "tajne"));
        string b64 = Convert.ToBase64String(SerwerFixture.Win1250.GetBytes("<dok>" + Pl + "</dok>"));
        Assert.StartsWith("Przyjęto dokument nr", irap.Send(s, "pl.mitaria.synch.omni", "OMNI_PUT_DOCUMENT", "base64", b64));
        // SendDocument and Send each store one file whose text contains Pl, giving the count of 2.
        Assert.Equal(2, Directory.GetFiles(Path.Combine(f.Dir, "odebrane"), "*OMNI_PUT_DOCUMENT.txt").Count(p => File.ReadAllText(p).Contains(Pl)));
    }

    [Fact]
    public void IrapErrorsRaiseEwdExceptions()
    {
        var irap = new IRAPCommunicaton();
        var le = Assert.Throws<LoginErrorEWDException>(() => irap.Login(f.Url, "apteka", "zle", null));
        Assert.Contains("Niepoprawny login", le.Message);
        var s = (EWDSession)irap.Login(f.Url, "apteka", "tajne", null);
        var wr = Assert.Throws<WrongResultEWDException>(() => irap.Send(s, "pl.mitaria.synch.x", "NIC", "PLAIN", "a"));
        Assert.Contains("Nieznany komunikat", wr.Message);
        // Invalid base64 raises exactly EWDException, and the exception carries the session used.
        var err = Assert.Throws<EWDException>(() => irap.Send(s, "pl.mitaria.synch.omni", "OMNI_PUT_DOCUMENT", "base64", "%%"));
        Assert.Same(s, err.Session);
        // A changed password makes the next send raise SessionExpiredException and close the
        // session.
        s.Password = "zle";
        Assert.Throws<SessionExpiredException>(() => irap.Send(s, "pl.mitaria.synch.inet", "GET_CBH_DATE", "PLAIN", ""));
        Assert.Equal(SessionState.Closed, s.State);
    }

    [Fact]
    public void ConvertsPolishCodePages()
    {
        var uc = new UnicodeConverter();
        Assert.Equal(SerwerFixture.Win1250.GetBytes(Pl), uc.UnicodeToWin1250(Pl));
        Assert.Equal(Encoding.GetEncoding("iso-8859-2").GetBytes(Pl), uc.UnicodeToIso2(Pl));
        Assert.Equal(Pl, new string(uc.Win1250ToUnicode(uc.UnicodeToWin1250(Pl))));
        Assert.Equal(Pl, new string(uc.Iso2ToUnicode(uc.UnicodeToIso2(Pl))));
        // Each char of the returned string carries one Mazovia byte value, so it is cast to a byte
        // before decoding.
        byte[] maz = uc.UnicodeToMazowiaString(Pl).Select(ch => (byte)ch).ToArray();
        Assert.Equal(Pl, MazoviaEncoding.GetString(maz));
        string win = uc.UnicodeToWin1250String(Pl);
        Assert.Equal(Pl, uc.Win1250ToString(win));
        Assert.Equal(win, uc.MazowiaToWin1250String(uc.Win1250ToMazowiaString(win)));
    }
}
