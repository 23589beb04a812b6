namespace SolneLor
{
    // The type byte of the 'n' notification record. The two types below share one code list with
    // the literal types sent elsewhere (3 wait time, 4 unplanned delay, 10 last stop). The
    // server's values are not known here; these were chosen to avoid those.

    /// <summary>
    /// Geofence events (GPSHandler).
    /// </summary>
    public static class NotificationEvents
    {
        public const byte Arriving = 1;
        public const byte Departing = 2;
        public const byte Skipped = 5;
        public const byte Timeout = 6;
    }

    /// <summary>
    /// Events the driver's actions raise (FrmMain).
    /// </summary>
    public enum NotiType
    {
        Enroute = 7,
        FastArrival = 8
    }
}
