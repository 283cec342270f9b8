/*
 * Two dates passed through Newtonsoft.Json with CustomDateTimeConverter, so each is written as
 * year-month-day text with no time of day.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;


namespace Wspolny.DAL.DTO
{
    public class SprzedazSyncParams
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime DataOd { get; set; }
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime DataDo { get; set; }
    }
}
