// Example: log in to an EWD servlet and send one order.
// Usage: ZamowienieEWD URL LOGIN HASLO [ORDER_FILE]
using System;
using System.IO;
using pl.com.mitaria.net;
using pl.com.mitaria.net.ewd;

class Program
{
    static int Main(string[] args)
    {
        string order = args.Length > 3 ? File.ReadAllText(args[3])
                                       : "ZAMÓWIENIE;2024-01-15\r\n5909990000012;Apap 50 tabl.;10\r\n5909990000029;Żel łagodzący;2\r\n";
        var ewd = new EWDCommunication();
        ISession session = ewd.Login(new Uri(args[0]), args[1], args[2], null);
        Console.WriteLine("Zalogowano: " + session);
        Console.WriteLine("Odpowiedź: " + ewd.SendMessage(session, order, true));
        session.Close();
        return 0;
    }
}
