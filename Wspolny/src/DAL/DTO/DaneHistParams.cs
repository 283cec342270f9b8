/*
 * Request parameters whose dates go through Newtonsoft.Json as date-only text, using a converter
 * that fixes the ISO pattern to year-month-day.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Xml.Serialization;


namespace Wspolny.DAL.DTO
{
    public class DaneHistParams
    {
        public int Klient { get; set; }
        public int Stanowisko { get; set; }
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime Data { get; set; }
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime? DataDo { get; set; }
        public int? IdZadPost { get; set; }
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime? DataAktOd { get; set; }
    }

    /// <summary>
    /// Internal, so only this assembly can name it in an attribute; SprzedazSyncParams and
    /// StatWysParams use it too.
    /// </summary>
    internal class CustomDateTimeConverter : IsoDateTimeConverter
    {
        public CustomDateTimeConverter()
        {
            // Writing formats with this pattern, so any time of day is dropped from the output.
            this.DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
