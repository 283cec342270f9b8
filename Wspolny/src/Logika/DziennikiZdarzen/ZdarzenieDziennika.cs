/*
 * Carries one log entry from DziennikZdarzen.Dodaj to every writer; headers leave out IDPD when it
 * is null or zero.
 */
using System;

namespace Wspolny.Logika.DziennikiZdarzen
{
	public class ZdarzenieDziennika : System.EventArgs
	{
		public DateTime DataZapisu { get; set; }
		public int? IDPD { get; set; }
		public int IDKomunikatu { get; set; }
		public string Komunikat { get; set; }
		public TypyLogu TypLogu { get; set; }
		public TypZdarzeniaLog TypZdarzenia { get; set; }
	}
}
