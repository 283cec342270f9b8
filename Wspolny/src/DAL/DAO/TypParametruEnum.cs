namespace Wspolny.DAL.DAO
{	
	/// <summary>
	/// Values below zero are local or query-only modes. Values 0 and 1 are central parameters.
	/// </summary>
	public enum TypParametruEnum
	{
		Wszystkie = -3, //Zapytanie nieokreślone
		Lokalny = -2, //Parametr lokalny, nie widoczny na serwerze WHC
		CentralnyLokalny = -1, //Tylko wyświetlanie parametru nie nadpisanego na serwerze WHC
		Centralny = 0, //Parametr tylko centralny, nie modyfikowalny lokalnie
		CentalnyZamowienia = 1, //Parametr centralny wysyłany na WHW jako zamówienie
	}
}
