/*
 * Holds one message with its binary payload in Dane. The constructor fills default values, and
 * AsStream wraps the payload so it can be read as a stream.
 */
using System;
using System.IO;

namespace Wspolny.DAL.Entities
{
    public class EKomunikatEdi
    {
        public virtual int Id { get; set; }
        public virtual string Guid { get; set; }
        public virtual string Typ { get; set; }
        public virtual int Status { get; set; }
        public virtual string Crc { get; set; }
        public virtual DateTime DataUtworzenia { get; set; }
        public virtual byte[] Dane { get; set; }
        public virtual int? LicznikBledow { get; set; }
        public virtual int? IDWgTypu { get; set; }
        public virtual int? TrybKompresji { get; set; }
        public virtual int? Priorytet { get; set; }

        public EKomunikatEdi()
        {
            this.Id = 0;
            this.Status = 1;//domyœlnie ustawiam na "Przyjety" komunikat
            // DataUtworzenia takes local time from DateTime.Now at construction, not UTC.
            this.DataUtworzenia = DateTime.Now;
            this.LicznikBledow = null;
        }

        /// <summary>
        /// Returns null when Dane is null, so callers must check. Otherwise it returns a new
        /// MemoryStream over the same array, positioned at 0, so each call starts reading from the
        /// beginning.
        /// </summary>
        public virtual Stream AsStream()
        {
            if (this.Dane != null)
            {
                return new MemoryStream(this.Dane, 0, this.Dane.Length);
            }
            else
                return null;
        }
      
    }
}
