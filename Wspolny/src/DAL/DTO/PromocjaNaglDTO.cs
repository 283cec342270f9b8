/*
 * Holds four int values, none nullable, so an unassigned one reads 0.
 */
namespace Wspolny.DAL.DTO
{
    public class PromocjaNaglDTO
    {
        public int ID { get; set; }
        public int IDFirmy { get; set; }
        public int MiejsceSprawdzaniaWarunkow { get; set; }
        public int IDPromocjiCentralny { get; set; }
    }
}
