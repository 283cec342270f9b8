/*
 * Holds an Id plus Modul and Wersja as plain strings, with no parsing or comparison.
 */
namespace Wspolny.DAL.Entities
{
    public class EWersjeModulow
    {
        public virtual int Id { get; set; }
        public virtual string Modul { get; set; }
        public virtual string Wersja { get; set; }
    }
}
