/*
 * Computes SHA-256 checksums as uppercase hexadecimal strings without separators, either for text
 * encoded as UTF-8 or for a file's contents. Domyslna hands out one shared SumaKontrolnaSha2
 * instance. Both methods produce the same 64-character format, so a text checksum and a file
 * checksum can be compared as strings.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace UslugaAktualizacji.SumyKontrolne
{
    public abstract class SumaKontrolna
    {
		private static readonly SumaKontrolnaSha2 sha256 = new SumaKontrolnaSha2();

        public static SumaKontrolna Domyslna()
        {
			return sha256;
        }

        public abstract String Policz(string tresc);
        public abstract String PoliczZPliku(String sciezka);
    }

    public class SumaKontrolnaSha2: SumaKontrolna
    {
		private static readonly System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256Managed();
		private static readonly UTF8Encoding enc = new UTF8Encoding();

        public override string Policz(string tresc)
		{
            byte[] bytes = enc.GetBytes(tresc);
            byte[] hash = sha256.ComputeHash(bytes);
            // BitConverter yields pairs such as "0A-FF"; removing the dashes gives "0AFF".
            return BitConverter.ToString(hash).Replace("-", "");
		}

		public override string PoliczZPliku(string sciezka)
		{
            // A missing file gives null rather than an exception.
            if (!File.Exists(sciezka)) return null;

            FileStream fileStream = File.OpenRead(sciezka);
            byte[] calcSum = sha256.ComputeHash(fileStream);
            StringBuilder strBuild = new StringBuilder();

            foreach (byte bt in calcSum)
            {
                strBuild.AppendFormat("{0:X2}", bt);
            }
            // Errors while closing are ignored, so the checksum already computed is still
            // returned.
            try
            {
                fileStream.Close();
            }
            catch { }
            return strBuild.ToString();
		}
    }
}
