using System;

namespace SolneLor.Location
{
    public enum GpsServiceState
    {
        Off = 0,
        On = 1
    }

    /// <summary>
    /// State of the GPS driver (ServiceState) and of the receiver under it (DeviceState).
    /// </summary>
    public class GpsDeviceState
    {
        private GpsServiceState serviceState;
        private GpsServiceState deviceState;

        internal GpsDeviceState(byte[] b)
        {
            serviceState = (GpsServiceState)BitConverter.ToInt32(b, 8);
            deviceState = (GpsServiceState)BitConverter.ToInt32(b, 12);
        }

        public GpsServiceState ServiceState { get { return serviceState; } }
        public GpsServiceState DeviceState { get { return deviceState; } }
    }
}
