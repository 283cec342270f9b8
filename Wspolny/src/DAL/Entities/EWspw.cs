/*
 * Holds an ID, a string SYMBL and an integer Idfirm, each virtual.
 */
using System.ComponentModel.DataAnnotations;


namespace Wspolny.DAL.Entities
{
    public class EWspw
    {
        public virtual int ID { get; set; }
        public virtual string SYMBL { get; set; }
        public virtual int Idfirm { get; set; }
    }
}
