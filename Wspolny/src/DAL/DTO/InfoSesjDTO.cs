/*
 * Carries three strings and two DateTime values, which read as DateTime.MinValue when never
 * assigned.
 */
using System;

namespace Wspolny.DAL.DTO
{
    public class InfoSesjDTO
    {
        public string adrip { get; set; }
        public string nzkmp { get; set; }
        public string nzwin { get; set; }
        public DateTime dgakt { get; set; }
        public DateTime dguru { get; set; }
    }
}
