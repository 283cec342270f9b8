/*
 * Named layout mapping string keys to lists of integers; the name is fixed at construction and the
 * map starts empty.
 */
using System.Collections.Generic;

namespace UslugaAktualizacji.ProcesInstalacji
{
    public class SchematInstalacjiSystemu
    {
        public SchematInstalacjiSystemu(string nazwa)
        {
            Nazwa = nazwa;
            RozkladKomponentow = new Dictionary<string, List<int>>();
        }

        public string Nazwa { get; private set; }
        public Dictionary<string, List<int>> RozkladKomponentow { get; set; }
    }
}
