/*
 * Integer status codes for EDI messages: new, being sent, cancelled.
 */
namespace Wspolny.DAL.Entities
{
	public struct KomunikatEdiStatus
	{
		public const int NOWY = 1;
		public const int PRZESYLANY = 2;
		public const int ANULOWANY = 3;
	}
}
