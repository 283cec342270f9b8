/*
 * Row entity with ZAOKR and KRYTR as strings and PRZDO as a required decimal, linked to its parent
 * only through TabelaZaokraglen.
 */
using System;

namespace Wspolny.DAL.Entities
{
    public class ETabelaZaokraglenInterwal
    {
        public virtual int ID { get; set; }
        public virtual int IDFIRM { get; set; }
        public virtual int PZTAB { get; set; }
        public virtual string ZAOKR { get; set; }
        public virtual string KRYTR { get; set; }
        public virtual decimal PRZDO { get; set; }
        public virtual DateTime DGAKT { get; set; }
        public virtual ETabelaZaokraglen TabelaZaokraglen { get; set; }
    }
}
