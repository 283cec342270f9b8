/*
 * Holds a communication flag and extra information text, with no behaviour.
 */
namespace Wspolny.Logika.DziennikiZdarzen
{
	public class IrapPingGuiStatus
	{
		public bool CzyJestKomunikacja { get; set; }
		public string DodatkoweInformacje { get; set; }
	}
}
