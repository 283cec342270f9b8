/*
 * Integer codes for EDI message compression: none, GZip or ZIP.
 */
namespace Wspolny.DAL.Entities
{
	public struct KomunikatEdiTypKompresji
	{
		public const int BRAK = 0;
		public const int GZip = 1;
		public const int ZIP = 2;
	}
}
