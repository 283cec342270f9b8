namespace Wspolny.Komunikaty
{
	/// <summary>
	/// Records which side started the message: Klient=0, Serwer=1.
	/// </summary>
	public enum PierwotnyKlient
	{
		Klient, //Wiadomość danego komputera
		Serwer //Gdy wiadomość inicjowana przez serwer - np. odpowiedź do istniejącej wiadomości
	};
}
