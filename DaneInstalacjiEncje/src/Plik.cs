/*
 * A file entity holding its versions; adding one keeps both sides of the file-version link in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaneInstalacji.Encje
{
    public class Plik
    {
        public String Nazwa { get; set; }

        public virtual List<WersjaPliku> WersjePliku { get; set; }

        public void DodajWersje(WersjaPliku wersja)
        {
            if (WersjePliku == null)
            {
                WersjePliku = new List<WersjaPliku>();
            }

            if (!WersjePliku.Contains(wersja))
            {
                WersjePliku.Add(wersja);
            }

            // Runs even for an already-listed version, so its back-reference always points to this
            // file.
            wersja.Plik = this;
        }

        public Plik()
        {
            WersjePliku = new List<WersjaPliku>();
        }
    }
}
