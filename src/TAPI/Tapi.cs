using System;
using System.Runtime.InteropServices;

namespace TAPI
{
    /// <summary>
    /// The TAPI line functions PhoneInfo uses. The core line functions are in coredll.dll;
    /// lineGetGeneralInfo is extended TAPI and lives in cellcore.dll. Every function returns 0 on
    /// success or a LINEERR code.
    /// </summary>
    public static class Tapi
    {
        public const uint LINEINITIALIZEEXOPTION_USEEVENT = 3;
        public const int LINECALLPRIVILEGE_MONITOR = 2;

        [DllImport("coredll.dll")]
        public static extern int lineInitializeEx(out IntPtr lphLineApp, IntPtr hInstance, IntPtr lpfnCallback,
            string lpszFriendlyAppName, out int lpdwNumDevs, ref int lpdwAPIVersion,
            ref LINEINITIALIZEEXPARAMS lpLineInitializeExParams);

        [DllImport("coredll.dll")]
        public static extern int lineNegotiateAPIVersion(IntPtr hLineApp, int dwDeviceID, int dwAPILowVersion,
            int dwAPIHighVersion, out int lpdwAPIVersion, out LINEEXTENSIONID lpExtensionID);

        [DllImport("coredll.dll")]
        public static extern int lineOpen(IntPtr hLineApp, int dwDeviceID, out IntPtr lphLine, int dwAPIVersion,
            int dwExtVersion, IntPtr dwCallbackInstance, int dwPrivileges, int dwMediaModes, IntPtr lpCallParams);

        /// <summary>
        /// lpLineGeneralInfo starts with dwTotalSize; a buffer too small for the strings gets only
        /// dwNeededSize filled in.
        /// </summary>
        [DllImport("cellcore.dll")]
        public static extern int lineGetGeneralInfo(IntPtr hLine, byte[] lpLineGeneralInfo);

        [DllImport("coredll.dll")]
        public static extern int lineClose(IntPtr hLine);

        [DllImport("coredll.dll")]
        public static extern int lineShutdown(IntPtr hLineApp);
    }
}
