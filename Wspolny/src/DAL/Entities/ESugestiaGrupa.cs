/*
 * Record linking an ESugestia object and an EGrupaNaglowek object through navigation properties,
 * plus two integer fields.
 */
namespace Wspolny.DAL.Entities
{
    public class ESugestiaGrupa
    {
        public virtual int ID { get; set; }
        public virtual int IDFirm { get; set; }
        public virtual int WSKUS { get; set; }
        public virtual ESugestia Sugestia { get; set; }
        public virtual EGrupaNaglowek Grupa { get; set; }
    }
}
