using System;

namespace SolneLor.Location
{
    /// <summary>
    /// One fix as the GPS driver reports it (the leading fields of its position record; see Gps).
    /// </summary>
    public class GpsPosition
    {
        // Bits of the record's valid-fields word.
        const int ValidTime = 0x01, ValidLatitude = 0x02, ValidLongitude = 0x04, ValidSpeed = 0x08;

        private int validFields;
        private DateTime time;
        private double latitude;
        private double longitude;
        private float speed;
        private float heading;

        internal GpsPosition(byte[] b)
        {
            validFields = BitConverter.ToInt32(b, 8);
            // SYSTEMTIME at 16: year, month, day of week, day, hour, minute, second, milliseconds.
            if ((validFields & ValidTime) != 0)
            {
                try
                {
                    time = new DateTime(BitConverter.ToUInt16(b, 16), BitConverter.ToUInt16(b, 18), BitConverter.ToUInt16(b, 22),
                        BitConverter.ToUInt16(b, 24), BitConverter.ToUInt16(b, 26), BitConverter.ToUInt16(b, 28),
                        BitConverter.ToUInt16(b, 30), DateTimeKind.Utc);
                }
                catch (ArgumentOutOfRangeException)
                {
                    validFields &= ~ValidTime;
                }
            }
            latitude = BitConverter.ToDouble(b, 32);
            longitude = BitConverter.ToDouble(b, 40);
            speed = BitConverter.ToSingle(b, 48);
            heading = BitConverter.ToSingle(b, 52);
        }

        public double Latitude { get { return latitude; } }
        public double Longitude { get { return longitude; } }
        // Knots.
        public float Speed { get { return speed; } }
        // Degrees from true north.
        public float Heading { get { return heading; } }
        // UTC.
        public DateTime Time { get { return time; } }

        public bool TimeValid { get { return (validFields & ValidTime) != 0; } }
        public bool LatitudeValid { get { return (validFields & ValidLatitude) != 0; } }
        public bool LongitudeValid { get { return (validFields & ValidLongitude) != 0; } }
        public bool SpeedValid { get { return (validFields & ValidSpeed) != 0; } }
    }
}
