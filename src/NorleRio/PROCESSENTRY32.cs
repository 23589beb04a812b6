/*
 * Reads the Toolhelp process list through raw byte buffers instead of a marshalled struct.
 * ToByteArray makes a blank buffer with only its size field set. The caller passes that buffer to
 * Process32First and then repeatedly to Process32Next on a handle from CreateToolhelp32Snapshot.
 * After each successful call, the caller builds a new instance from the filled buffer to read one
 * process's fields. CloseToolhelp32Snapshot releases the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NorleRio
{
    /// <summary>
    /// One Toolhelp process entry. ToByteArray gives the native PROCESSENTRY32 buffer (564 bytes,
    /// dwSize filled in) for Process32First/Process32Next; the byte[] constructor reads one filled
    /// buffer, so the caller may reuse it.
    /// </summary>
    public class PROCESSENTRY32
    {
        // Byte offsets of the native fields; szExeFile holds MAX_PATH UTF-16 characters.
        private const int MAX_PATH = 260;
        private const int SizeOffset = 0;
        private const int UsageOffset = 4;
        private const int ProcessIDOffset = 8;
        private const int DefaultHeapIDOffset = 12;
        /// <summary>
        /// Bytes 16 to 19 and 28 to 35 lie between the fields read here and are never copied out.
        /// </summary>
        private const int ThreadsOffset = 20;
        private const int ParentProcessIDOffset = 24;
        private const int ExeFileOffset = 36;
        /// <summary>
        /// Worked layout: 36 + 260 * 2 = 556, so AccessKeyOffset is 560 and Size is 564.
        /// </summary>
        private const int MemoryBaseOffset = ExeFileOffset + MAX_PATH * 2;
        private const int AccessKeyOffset = MemoryBaseOffset + 4;
        private const int Size = AccessKeyOffset + 4;

        private uint cntUsage;
        private uint th32ProcessID;
        private uint th32DefaultHeapID;
        private uint cntThreads;
        private uint th32ParentProcessID;
        private string szExeFile = string.Empty;
        private uint th32MemoryBase;
        private uint th32AccessKey;

        public PROCESSENTRY32() { }

        /// <summary>
        /// aData must hold at least Size (564) bytes, or the BitConverter and Encoding reads throw.
        /// The size field at offset 0 is not read back.
        /// </summary>
        public PROCESSENTRY32(byte[] aData)
        {
            cntUsage = BitConverter.ToUInt32(aData, UsageOffset);
            th32ProcessID = BitConverter.ToUInt32(aData, ProcessIDOffset);
            th32DefaultHeapID = BitConverter.ToUInt32(aData, DefaultHeapIDOffset);
            cntThreads = BitConverter.ToUInt32(aData, ThreadsOffset);
            th32ParentProcessID = BitConverter.ToUInt32(aData, ParentProcessIDOffset);
            // Decodes all 520 bytes and then cuts at the first NUL, so "app.exe" followed by zeros
            // becomes "app.exe". A name with no NUL keeps all 260 characters.
            szExeFile = Encoding.Unicode.GetString(aData, ExeFileOffset, MAX_PATH * 2);
            if (szExeFile.IndexOf('\0') >= 0)
                szExeFile = szExeFile.Substring(0, szExeFile.IndexOf('\0'));
            th32MemoryBase = BitConverter.ToUInt32(aData, MemoryBaseOffset);
            th32AccessKey = BitConverter.ToUInt32(aData, AccessKeyOffset);
        }

        public byte[] ToByteArray()
        {
            byte[] data = new byte[Size];
            // Only the four bytes of Size at offset 0 are written; every other byte stays zero.
            BitConverter.GetBytes(Size).CopyTo(data, SizeOffset);
            return data;
        }

        public string Name { get { return szExeFile; } }
        public ulong PID { get { return th32ProcessID; } }
        public ulong BaseAddress { get { return th32DefaultHeapID; } }
        public ulong ThreadCount { get { return cntThreads; } }
        public uint Usage { get { return cntUsage; } }
        public uint ParentProcessID { get { return th32ParentProcessID; } }
        public uint MemoryBase { get { return th32MemoryBase; } }
        public uint AccessKey { get { return th32AccessKey; } }

        [DllImport("toolhelp.dll")]
        public static extern IntPtr CreateToolhelp32Snapshot(uint flags, uint processid);

        [DllImport("toolhelp.dll")]
        public static extern int CloseToolhelp32Snapshot(IntPtr handle);

        [DllImport("toolhelp.dll")]
        public static extern int Process32First(IntPtr handle, byte[] pe);

        [DllImport("toolhelp.dll")]
        public static extern int Process32Next(IntPtr handle, byte[] pe);

        [DllImport("coredll.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
