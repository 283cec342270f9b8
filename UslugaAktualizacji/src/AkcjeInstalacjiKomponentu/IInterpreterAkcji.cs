/*
 * Contract for running install actions, either as a whole list or one at a time.
 */
using System.Collections.Generic;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

namespace UslugaAktualizacji.AkcjeInstalacjiKomponentu
{
    public interface IInterpreterAkcji
    {
        void WykonajListe(IList<AkcjaInstalacjiKomponentu> akcje);
        void Wykonaj(AkcjaInstalacjiKomponentu akcja);
    }
}
