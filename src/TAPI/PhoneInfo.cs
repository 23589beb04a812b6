using System;
using System.Text;
using System.Runtime.InteropServices;


namespace TAPI
{
    /// <summary>
    /// Reads phone device information through TAPI.
    /// </summary>
    public static class PhoneInfo
    {
        /// <summary>
        /// Gets the TAPI info out from the line 0 of the device.
        /// </summary>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <param name="model">The model.</param>
        /// <param name="revision">The revision.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="subscriberId">The subscriber id.</param>
        public static void Get(out string manufacturer, out string model, out string revision, out string serialNumber, out string subscriberId)
        {
            IntPtr hLineApp;
            int dwNumDevs;
            LINEINITIALIZEEXPARAMS initParams = new LINEINITIALIZEEXPARAMS();
            int dwAPIVersion;
            LINEEXTENSIONID lineExtensionID;
            IntPtr hLine;


            int dwAPI = 0x00020000;
            // dwTotalSize must hold the marshalled size of the struct so TAPI knows how much of it
            // the caller allocated.
            initParams.dwTotalSize = (uint)Marshal.SizeOf(initParams);
            initParams.dwNeededSize = initParams.dwTotalSize;
            initParams.dwOptions = Tapi.LINEINITIALIZEEXOPTION_USEEVENT;
            initParams.hEvent = IntPtr.Zero;
            initParams.hCompletionPort = IntPtr.Zero;
            // Any nonzero return is a TAPI error code, and nothing opened so far needs closing
            // before the throw.
            int ret = Tapi.lineInitializeEx(out hLineApp, IntPtr.Zero, IntPtr.Zero, null, out dwNumDevs, ref dwAPI, ref initParams);
            if (ret != 0)
                throw new ApplicationException(string.Format("lineInitializeEx failed!\n\nError Code:{0}", ret.ToString()));

            int dwAPILowVersion = 0x00010004;
            int dwAPIHighVersion = 0x00020000;
            // Device 0 is the only line queried; a line that does not support a version between
            // 1.4 and 2.0 fails here.
            ret = Tapi.lineNegotiateAPIVersion(hLineApp, 0, dwAPILowVersion, dwAPIHighVersion, out dwAPIVersion, out lineExtensionID);			
            if (ret != 0)
            {
                Tapi.lineShutdown(hLineApp);
                throw new ApplicationException(string.Format("lineNegotiateAPIVersion failed!\n\nError Code: {0}", ret.ToString()));
            }

            hLine = IntPtr.Zero;
            // Monitor privilege opens the line only to read information, so no call is placed or
            // answered.
            ret = Tapi.lineOpen(
                hLineApp,										// application handle
                0,												// device ID
                out hLine,										// ptr to line device handle
                dwAPIVersion,									// API version
                0,												// ext version
                IntPtr.Zero,									// calback func
                Tapi.LINECALLPRIVILEGE_MONITOR,					// call privilege
                4,												// media mode
                IntPtr.Zero);	
            if (ret != 0)
            {
                Tapi.lineShutdown(hLineApp);
                throw new ApplicationException(string.Format("lineOpen failed!\n\nError Code: {0}", ret.ToString()));
            }



            // LINEGENERALINFO with trailing data
            int linSize = Marshal.SizeOf(new LINEGENERALINFO());
            // The buffer starts with the struct's own size written into its first four bytes,
            // which is where TAPI reads dwTotalSize.
            byte[] data = new byte[linSize];
            byte[] convert = System.BitConverter.GetBytes(linSize);
            
            // copy the size into struct
            for (int i = 0; i < convert.Length; i++)
                data[i] = convert[i];

            // call once to get the required size
            ret = Tapi.lineGetGeneralInfo(hLine, data);

            // create new buffer
            int size = ret == 0 ? System.BitConverter.ToInt32(data, 4) : linSize;
            // The second int in the header (offset 4) is dwNeededSize, as filled in by the first
            // call; the buffer is resized to it so the strings fit. A failed first call fills in
            // nothing, so the buffer keeps the struct's size and a second failure gives "Unknown".
            data = new byte[size];
            convert = System.BitConverter.GetBytes(size);
            
            // copy the size into struct
            for (int i = 0; i < convert.Length; i++)
                data[i] = convert[i];

            // get real info
            ret = Tapi.lineGetGeneralInfo(hLine, data);

            // On failure every out value is set to "Unknown" so callers always get non-null
            // strings.
            if (ret != 0)
            {
                manufacturer = "Unknown";
                model = "Unknown";
                revision = "Unknown";
                serialNumber = "Unknown";
                subscriberId = "Unknown";
            }
            else
            {
                // Each string is described by a size/offset pair in the header, starting at byte
                // 12; the offsets count from the start of the buffer.
                int textLen = System.BitConverter.ToInt32(data, 12);
                int textOffset = System.BitConverter.ToInt32(data, 16);
                manufacturer = UnicodeEncoding.Unicode.GetString(data, textOffset, textLen);
                try
                {
                    // Cuts the text at the first null; when there is no null, IndexOf returns -1,
                    // Substring throws, and the catch keeps the whole string.
                    manufacturer = manufacturer.Substring(0, manufacturer.IndexOf('\0'));
                }
                catch { }

                textLen = System.BitConverter.ToInt32(data, 20);
                textOffset = System.BitConverter.ToInt32(data, 24);
                model = UnicodeEncoding.Unicode.GetString(data, textOffset, textLen);
                try
                {
                    model = model.Substring(0, model.IndexOf('\0'));
                }
                catch { }

                textLen = System.BitConverter.ToInt32(data, 28);
                textOffset = System.BitConverter.ToInt32(data, 32);
                revision = UnicodeEncoding.Unicode.GetString(data, textOffset, textLen);
                try
                {
                    revision = revision.Substring(0, revision.IndexOf('\0'));
                }
                catch { }

                textLen = System.BitConverter.ToInt32(data, 36);
                textOffset = System.BitConverter.ToInt32(data, 40);
                serialNumber = UnicodeEncoding.Unicode.GetString(data, textOffset, textLen);
                try
                {
                    serialNumber = serialNumber.Substring(0, serialNumber.IndexOf('\0'));
                }
                catch { }

                textLen = System.BitConverter.ToInt32(data, 44);
                textOffset = System.BitConverter.ToInt32(data, 48);
                subscriberId = UnicodeEncoding.Unicode.GetString(data, textOffset, textLen);
                try
                {
                    subscriberId = subscriberId.Substring(0, subscriberId.IndexOf('\0'));
                }
                catch { }
                // The line is closed only on the success path.
                Tapi.lineClose(hLine);
            }


            // Shutdown runs on both paths; the failures above shut down before they throw.
            Tapi.lineShutdown(hLineApp);
        }
    }
}
