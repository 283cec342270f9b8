/*
 * Turns backslash-separated paths into lists of levels and back, first replacing the |temp| and
 * |instalacja| placeholders with real directories.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UslugaAktualizacji
{
	public static class ParserSciezek
	{
		public static string Podstaw(string sciezka, string sciezkaInstalacji, string sciezkaTymczasowego)
		{
			// |temp| is replaced first; the combined text is then lowercased before |instalacja|
			// is replaced.
			return PodstawPodInstalacje(PodstawPodTymczasowy(sciezka, sciezkaTymczasowego), sciezkaInstalacji);
		}

		public static string PodstawPodInstalacje(string sciezka, string sciezkaInstalacji)
		{
			sciezkaInstalacji = sciezkaInstalacji.TrimEnd('\\');
			// Lowercasing lets |Instalacja| match as well; e.g. "|Instalacja|\App\x.dll" with
			// "C:\Prog\" gives "C:\Prog\app\x.dll", so only the installation path keeps its case.
			return sciezka.ToLower().Replace("|instalacja|", sciezkaInstalacji).TrimStart('\\');
		}

		public static string PodstawPodTymczasowy(string sciezka, string sciezkaInstalacji)
		{
			sciezkaInstalacji = sciezkaInstalacji.TrimEnd('\\');
			sciezkaInstalacji = sciezkaInstalacji.TrimStart('\\');
			return sciezka.ToLower().Replace("|temp|", sciezkaInstalacji);
		}

		public static string Skladaj(List<string> listaPoziomow)
		{
			string wynik = string.Empty;
			int pozostalePoziomy = listaPoziomow.Count;
			foreach (string poziomSciezki in listaPoziomow)
			{
				wynik += poziomSciezki;
				// A separator goes only between levels: ["a","b"] gives "a\b", and an empty list
				// gives "".
				if(--pozostalePoziomy > 0)
					wynik += "\\";
			}
			return wynik;
		}

		/// <summary>
		/// Przetwarza tekst sciezki na liste poziomow.
		/// </summary>
		public static List<string> Parsuj(this string sciezka)
		{
			// Always yields at least one level; a leading or doubled backslash produces empty
			// levels.
			return sciezka.Split(new[] { '\\' }).ToList();
		}

		public static List<string> ParsujZPodstawieniemDoInstalacji(string sciezka, string sciezkaInstalacji)
		{
			return Parsuj(PodstawPodInstalacje(sciezka, sciezkaInstalacji));
		}

		public static List<string> ParsujZPodstawieniemDoTymczasowego(string sciezka, string sciezkaInstalacji)
		{
			return Parsuj(PodstawPodTymczasowy(sciezka, sciezkaInstalacji));
		}
	}
}
