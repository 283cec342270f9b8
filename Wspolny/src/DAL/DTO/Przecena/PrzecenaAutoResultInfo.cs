/*
 * Holds one int count and four doubles, paired by their Przed and Po suffixes for the value and
 * its Vat variant.
 */
namespace Wspolny.DAL.DTO.Przecena
{
    public class PrzecenaAutoResultInfo
    {
        public int LiczbaLekowZmienCen { get; set; }

        public double WartoscPrzed { get; set; }

        public double WartoscPo { get; set; }

        public double WartoscVatPrzed { get; set; }
        
        public double WartoscVatPo { get; set; }

    }
}
