/*
 * Carries a date range and an optional DataAktOd date for JSON. All three DateTime values are
 * written and read as plain "yyyy-MM-dd" strings through CustomDateTimeConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using static Wspolny.DAL.DTO.KartyZakupowe.ZakupDaneUpdateParams;

namespace Wspolny.DAL.DTO.KartyZakupowe
{
    public class ZakupDaneUpdateParams
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime DataOd { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime DataDo { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime? DataAktOd { get; set; }
    }

    internal class CustomDateTimeConverter : IsoDateTimeConverter
    {
        public CustomDateTimeConverter()
        {
            // Output drops the time of day, and a parsed value has midnight as its time.
            DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
