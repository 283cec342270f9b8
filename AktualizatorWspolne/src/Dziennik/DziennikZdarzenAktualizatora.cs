/*
 * Lets callers switch the inherited file writer on and off and read or change its file path; a
 * folder assigned to SciezkaNiestandardowa gets a new timestamped file name and is used from the
 * next switch-on.
 */
namespace AktualizatorWspolne.Dziennik
{
    public class DziennikZdarzenAktualizatora : DziennikZdarzen
    {

        public string SciezkaNiestandardowa { get => RejestratorPlik.SciezkaDoPliku; set => RejestratorPlik.SciezkaDoPliku = value; }
        #region Constructors

        public DziennikZdarzenAktualizatora()
        {
        }

        #endregion Constructors

        #region Methods

        public void WlaczZapisDoPliku()
        {
            RejestratorPlik.Wlacz();
        }

        public void WylaczZapisDoPliku()
        {
            RejestratorPlik.Wylacz();
        }

        #endregion Methods
    }
}
