/*
 * Sequential-layout structs that mirror native line extension ID and initialization parameter
 * blocks, so their field order must not change.
 */
using System;
using System.Runtime.InteropServices;

namespace TAPI
{
	//Based upon TAPI API for WinCE
	//Refer to SDK for documentation

    [StructLayout(LayoutKind.Sequential)]
    public struct LINEEXTENSIONID 
    {
        /// <summary>
        /// Each part is pointer-sized, so the struct's size follows the platform's pointer width.
        /// </summary>
        public IntPtr dwExtensionID0;
        public IntPtr dwExtensionID1;
        public IntPtr dwExtensionID2;
        public IntPtr dwExtensionID3;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LINEINITIALIZEEXPARAMS
    {
        public UInt32 dwTotalSize;
        public UInt32 dwNeededSize;
        public UInt32 dwUsedSize;
        public UInt32 dwOptions;
        public IntPtr hEvent;
        public IntPtr hCompletionPort;
        public UInt32 dwCompletionKey;
    }
}
