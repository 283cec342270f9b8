/*
 * Links one version to its owning Plik, with a fresh Guid assigned on construction.
 */
using System;

namespace DaneInstalacji.Encje
{
    public class WersjaPliku
    {
        public WersjaPliku()
        {
            GuidPliku = System.Guid.NewGuid();
        }

        public System.Guid GuidPliku { get; set; }

        public virtual Plik Plik { get; set; }

        public Wersja Wersja { get; set; }
    }
}
