/*
 * Holds login settings, and GetUri parses Url into the Uri that Login takes, throwing on a null or
 * malformed Url.
 */
using System;

namespace pl.com.mitaria.net.ewd
{
    public class IrapLoginParameters
    {
        public String Url { get; set; }
        public String Login { get; set; }
        public String Password { get; set; }
        public Uri GetUri()
        {
            return new Uri(Url);
        }
    }
}
