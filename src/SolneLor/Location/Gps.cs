/*
 * Polls the GPS intermediate driver. Open opens the device and starts a background thread running
 * Poll. Every PollMilliseconds, Poll reads the device state and the position into fresh byte
 * records and raises an event when either has changed. Close signals the stop event, waits for the
 * thread, and then closes the handle. Poll reads the handle field, so the handle must stay valid
 * until the thread has finished.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace SolneLor.Location
{
    public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);
    public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);

    public class LocationChangedEventArgs : EventArgs
    {
        private GpsPosition position;
        public LocationChangedEventArgs(GpsPosition position) { this.position = position; }
        public GpsPosition Position { get { return position; } }
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        private GpsDeviceState deviceState;
        public DeviceStateChangedEventArgs(GpsDeviceState deviceState) { this.deviceState = deviceState; }
        public GpsDeviceState DeviceState { get { return deviceState; } }
    }

    /// <summary>
    /// The handheld's built-in GPS, through its GPS intermediate driver (gpsapi.dll). The device is
    /// opened without event handles and polled twice a second on a worker thread; LocationChanged
    /// is raised when the driver has a new fix, DeviceStateChanged when its states change. Both
    /// events come on that worker thread.
    /// </summary>
    public class Gps
    {
        // Driver record sizes (GPS_POSITION and GPS_DEVICE, version 1); only their leading
        // fields are read, by GpsPosition and GpsDeviceState.
        const int PositionSize = 344, DeviceSize = 216, Version1 = 1;
        /// <summary>
        /// MaximumAge (ms) is passed to GPSGetPosition; PollMilliseconds is the wait between
        /// rounds.
        /// </summary>
        const int MaximumAge = 2000, PollMilliseconds = 500;

        [DllImport("gpsapi.dll")]
        static extern IntPtr GPSOpenDevice(IntPtr hNewLocationData, IntPtr hDeviceStateChange, IntPtr szDeviceName, int dwFlags);
        [DllImport("gpsapi.dll")]
        static extern int GPSCloseDevice(IntPtr hGPSDevice);
        [DllImport("gpsapi.dll")]
        static extern int GPSGetPosition(IntPtr hGPSDevice, byte[] pGPSPosition, int dwMaximumAge, int dwFlags);
        [DllImport("gpsapi.dll")]
        static extern int GPSGetDeviceState(byte[] pGPSDevice);

        public event LocationChangedEventHandler LocationChanged;
        public event DeviceStateChangedEventHandler DeviceStateChanged;

        private IntPtr handle = IntPtr.Zero;
        private Thread thread;
        /// <summary>
        /// Manual reset, so once set it stays set and ends the loop at its next wait.
        /// </summary>
        private ManualResetEvent stop = new ManualResetEvent(false);

        public bool Opened
        {
            get { return handle != IntPtr.Zero; }
        }

        public void Open()
        {
            if (Opened)
                return;
            // A zero handle means the open failed: no thread is started and Opened stays false.
            handle = GPSOpenDevice(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0);
            if (!Opened)
                return;
            // Reset so that a reopen after Close does not end the new loop at once.
            stop.Reset();
            thread = new Thread(new ThreadStart(Poll));
            // A background thread does not keep the process alive on exit.
            thread.IsBackground = true;
            thread.Start();
        }

        public void Close()
        {
            if (!Opened)
                return;
            stop.Set();
            // Close can run on the worker thread from an event handler, and joining itself would
            // never return. That loop still ends at its next WaitOne because stop is set.
            if (thread != Thread.CurrentThread)
                thread.Join();
            // Closed only after the join, so a round in progress never sees the handle closed
            // under it.
            GPSCloseDevice(handle);
            handle = IntPtr.Zero;
        }

        /// <summary>
        /// Writes the version at offset 0 and the size at offset 4, with the rest zero. For
        /// example, DeviceSize gives bytes 0 to 3 = 1 and 4 to 7 = 216.
        /// </summary>
        private static byte[] NewRecord(int size)
        {
            byte[] b = new byte[size];
            BitConverter.GetBytes(Version1).CopyTo(b, 0);
            BitConverter.GetBytes(size).CopyTo(b, 4);
            return b;
        }

        private void Poll()
        {
            // Empty, so the first successful read always differs (344 bytes against 0) and is
            // reported.
            byte[] lastPosition = new byte[0];
            // -1 so the first state read always raises DeviceStateChanged.
            int lastService = -1, lastDevice = -1;
            do
            {
                byte[] device = NewRecord(DeviceSize);
                // A nonzero return skips the state check for this round only.
                if (GPSGetDeviceState(device) == 0)
                {
                    // The two int32 values at offsets 8 and 12 are the only part compared; other
                    // bytes changing alone raise no event.
                    int service = BitConverter.ToInt32(device, 8), state = BitConverter.ToInt32(device, 12);
                    if (service != lastService || state != lastDevice)
                    {
                        lastService = service;
                        lastDevice = state;
                        if (DeviceStateChanged != null)
                            DeviceStateChanged(this, new DeviceStateChangedEventArgs(new GpsDeviceState(device)));
                    }
                }
                byte[] position = NewRecord(PositionSize);
                // The driver hands back its last fix until there is a newer one.
                if (GPSGetPosition(handle, position, MaximumAge, 0) == 0 && !Same(position, lastPosition))
                {
                    // A new array is made every round, so keeping this reference needs no copy.
                    lastPosition = position;
                    if (LocationChanged != null)
                        LocationChanged(this, new LocationChangedEventArgs(new GpsPosition(position)));
                }
            } while (!stop.WaitOne(PollMilliseconds, false));
        }

        /// <summary>
        /// Byte-by-byte comparison of whole records; arrays of different lengths are never equal.
        /// </summary>
        private static bool Same(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }
    }
}
