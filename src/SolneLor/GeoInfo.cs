using System;
using System.Globalization;

namespace SolneLor
{
    /// <summary>
    /// The geofence of one stop and what the GPS has seen of it. The fence is the stop line's
    /// geofence field (stops.geofence): the polygon's corners as "lat,lon" pairs in decimal
    /// degrees with a '.' decimal point, separated by ';', e.g.
    /// "43.6501,-79.3850;43.6501,-79.3830;43.6489,-79.3830;43.6489,-79.3850".
    /// </summary>
    public class GeoInfo
    {
        public int StopId;
        public int StopSeq;
        public string SiteCode;
        public string SiteName;
        public bool MarkedArrived;
        public bool MarkedCompleted;
        public bool TimedOut;
        public int SampleCount;
        // Local time of day (ticks of DateTime.Now) when the truck was last found inside the fence.
        public TimeSpan arrivedSpan = TimeSpan.Zero;

        private bool atStop;
        private double[] lats;
        private double[] lons;

        public GeoInfo(int stopId, int stopSeq, string siteCode, string siteName, string geofence, bool atStop)
        {
            StopId = stopId;
            StopSeq = stopSeq;
            SiteCode = siteCode;
            SiteName = siteName;
            string[] corners = geofence.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            lats = new double[corners.Length];
            lons = new double[corners.Length];
            for (int i = 0; i < corners.Length; i++)
            {
                string[] ll = corners[i].Split(',');
                if (ll.Length < 2 ||
                    !double.TryParse(ll[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lats[i]) ||
                    !double.TryParse(ll[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lons[i]))
                {
                    // An unreadable fence contains nothing.
                    lats = lons = new double[0];
                    break;
                }
            }
            AtStop = atStop;
        }

        /// <summary>
        /// Setting it true when it was false stamps arrivedSpan with the current time.
        /// </summary>
        public bool AtStop
        {
            get { return atStop; }
            set
            {
                if (value && !atStop)
                    arrivedSpan = TimeSpan.FromTicks(DateTime.Now.Ticks);
                atStop = value;
            }
        }

        /// <summary>
        /// True when the position is inside the fence (even-odd rule; needs 3 corners or more).
        /// </summary>
        public bool PointInPolygon(double lat, double lon)
        {
            bool inside = false;
            if (lats.Length < 3)
                return false;
            for (int i = 0, j = lats.Length - 1; i < lats.Length; j = i++)
            {
                if ((lats[i] > lat) != (lats[j] > lat) &&
                    lon < (lons[j] - lons[i]) * (lat - lats[i]) / (lats[j] - lats[i]) + lons[i])
                    inside = !inside;
            }
            return inside;
        }
    }
}
