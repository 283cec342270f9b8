/*
 * Message adding one free-text field to the base message fields.
 */
namespace Wspolny.Komunikaty
{
    public class Testowy : BazowyKomunikat
    {
        public string PoleTekstowe { get; set; }
    }
}
