using System;

namespace UslugaAktualizacji
{
	/// <summary>
	/// Converts between a hive plus subpath and one backslash-joined path string.
	/// </summary>
	public static class UlPomocnicze
	{
		public static string NaPelnaSciezke(EUlRejestru ul, string sciezka)
		{
			if (string.IsNullOrWhiteSpace (sciezka)) {
				return ul.ToString ();
			} else {
				return ul + "\\" + sciezka;
			}
		}

		/// <summary>
		/// Splits at the first backslash; a path with no backslash is the hive alone (as NaPelnaSciezke
		/// writes it). An unknown hive name, matched ignoring case, throws.
		/// </summary>
		public static void ZPelnejSciezki(string pelnaSciezka, out EUlRejestru ul, out string sciezka)
		{
			int indeks = pelnaSciezka.IndexOf ('\\');

			if (indeks == -1) {
				indeks = pelnaSciezka.Length;
			}

			string txtUl = pelnaSciezka.TrimStart (new char[0]).Substring (0, indeks);
			string txtSciezka = indeks + 1 <= pelnaSciezka.Length ? pelnaSciezka.Substring (indeks + 1, pelnaSciezka.Length - indeks - 1) : string.Empty;

			EUlRejestru ulTemp;
			if (!Enum.TryParse (txtUl, true, out ulTemp)) {
				throw new Exception (string.Format ("Nierozpoznana nazwa ulu w ścieżce: \"{0}\".", pelnaSciezka));
			}

			ul = ulTemp;
			sciezka = txtSciezka;
		}
	}
}
