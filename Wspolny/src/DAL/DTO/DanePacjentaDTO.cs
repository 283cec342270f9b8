/*
 * Carries three string values; Wiek and RokUrodzenia are strings, so any numeric use needs
 * parsing.
 */
using System.Xml.Serialization;


namespace Wspolny.DAL.DTO
{
    public class DanePacjentaDTO
    {
        public string Plec { get; set; }
        public string Wiek { get; set; }
        public string RokUrodzenia { get; set; }
    }
}
