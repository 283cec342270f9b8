/*
 * Oracle connection values, serialized as child elements of KonfiguracjaBazyDanych when Oracle is
 * selected.
 */
using System;

namespace AktualizatorWspolne.Konfiguracja
{
    [Serializable]
    public class KonfiguracjaOracle
    {
        public String DataSource { get; set; }

        public String UserId { get; set; }

        public String Password { get; set; }
    }
}
