using System;

namespace NorleRio
{
    /// <summary>
    /// A position in decimal degrees, with the GPS (UTC) time of the fix when it is one.
    /// </summary>
    public class LatLong
    {
        public double lat;
        public double lon;
        public DateTime date;

        public LatLong(double lat, double lon)
        {
            this.lat = lat;
            this.lon = lon;
        }

        public LatLong(double lat, double lon, DateTime date)
        {
            this.lat = lat;
            this.lon = lon;
            this.date = date;
        }
    }

    /// <summary>
    /// A stop position and whether it was inside the manifest's distance filter.
    /// </summary>
    public class LatLongFlag
    {
        public double lat;
        public double lon;
        public bool flag;

        public LatLongFlag(LatLong latlong, bool flag)
        {
            lat = latlong.lat;
            lon = latlong.lon;
            this.flag = flag;
        }
    }
}
