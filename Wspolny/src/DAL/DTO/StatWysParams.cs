/*
 * A single date written through CustomDateTimeConverter as year-month-day text, dropping the time
 * of day.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Xml.Serialization;

namespace Wspolny.DAL.DTO
{
    public class StatWysParams
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime Data { get; set; }
    }
}
