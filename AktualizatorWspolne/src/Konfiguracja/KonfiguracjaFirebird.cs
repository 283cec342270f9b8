/*
 * Firebird connection values, saved by XmlSerializer as one child element per public property
 * inside KonfiguracjaBazyDanych.
 */
using System;

namespace AktualizatorWspolne.Konfiguracja
{
    [Serializable]
    public class KonfiguracjaFirebird
    {
        public String DataSource { get; set; }

        public String Database { get; set; }

        public String UserId { get; set; }

        public String Password { get; set; }

        public Int32 Dialect { get; set; }
    }
}
