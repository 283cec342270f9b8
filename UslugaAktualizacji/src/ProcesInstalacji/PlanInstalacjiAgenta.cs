/*
 * Maps string keys to PlanInstalacjiKomponentu; nothing here creates the dictionary, so it starts
 * null.
 */
using System.Collections.Generic;
using UslugaAktualizacji.AkcjeInstalacjiKomponentu;

namespace UslugaAktualizacji.ProcesInstalacji
{
    public class PlanInstalacjiAgenta
    {
        public Dictionary<string, PlanInstalacjiKomponentu> PlanInstalacjiKomponentow { get; set; }
    }
}
