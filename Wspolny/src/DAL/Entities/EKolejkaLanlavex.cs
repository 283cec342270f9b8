/*
 * Four-integer record with no logic; every field is non-nullable and reads 0 until set.
 */
namespace Wspolny.DAL.Entities
{
    public class EKolejkaLanlavex
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int TYPTR { get; set; }
        public virtual int ILEPR { get; set; }
    }
}
