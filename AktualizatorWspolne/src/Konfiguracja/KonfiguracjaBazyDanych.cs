/*
 * Stores settings for both databases but returns only those matching TypBazyDanych, and null for
 * the other. Because XmlSerializer reads through the getters and omits null members, only the
 * active database's settings reach the file; with SqlServer or NieDotyczy, neither set does.
 */
using AktualizatorWspolne.Kontekst;

namespace AktualizatorWspolne.Konfiguracja
{
    public class KonfiguracjaBazyDanych
    {
        private KonfiguracjaFirebird fKonfigPolFirebird;

        private KonfiguracjaOracle fKonfigPolOracle;

        public ETypBazyDanych TypBazyDanych { get; set; }

        public KonfiguracjaFirebird KonfigPolFirebird
        {
            get
            {
                return (TypBazyDanych == ETypBazyDanych.Firebird) ? fKonfigPolFirebird : null;
            }
            set
            {
                fKonfigPolFirebird = value;
            }
        }

        public KonfiguracjaOracle KonfigPolOracle
        {
            get
            {
                return (TypBazyDanych == ETypBazyDanych.Oracle) ? fKonfigPolOracle : null;
            }
            set
            {
                fKonfigPolOracle = value;
            }
        }
    }
}
