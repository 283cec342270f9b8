/*
 * Holds a flat record of five integer keys, two strings and two DateTime values as plain,
 * non-virtual auto-properties with no behaviour of its own.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace Wspolny.DAL.Entities
{
    public class ECien
    {
        public int ID { get; set; }
        public int IDFIRM { get; set; }

        public int IDPERS { get; set; }
        public int IDSTAN { get; set; }
        public int IDREKO { get; set; }

        public string TABEL { get; set; }
        public DateTime KIEDY { get; set; }

        public string OPISZ { get; set; }

        public DateTime DGAKT { get; set; }
    }
}
