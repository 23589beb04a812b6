using System;
using System.IO;
using System.Text;

namespace NorleRio
{
    /// <summary>
    /// Reads a delimited text file one line at a time (UTF-8, LF or CR LF line ends). Open reads
    /// the whole file and closes it at once, so the caller may delete the file afterwards.
    /// </summary>
    public class Delim
    {
        private byte[] data = new byte[0];
        private long position;
        private string[] delimiter;

        public bool Open(string fileName, string delimiter)
        {
            try
            {
                data = File.ReadAllBytes(fileName);
            }
            catch
            {
                return false;
            }
            this.delimiter = new string[] { delimiter };
            position = 0;
            // Skip a UTF-8 byte order mark.
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                position = 3;
            return true;
        }

        public long FileSize
        {
            get { return data.Length; }
        }

        // Bytes consumed so far; FileSize once the last line has been read.
        public long FilePosition
        {
            get { return position; }
        }

        /// <summary>
        /// Splits the next line at the delimiter. False at the end of the file.
        /// </summary>
        public bool ReadWords(out string[] words)
        {
            words = null;
            if (position >= data.Length)
                return false;
            int start = (int)position;
            int end = Array.IndexOf(data, (byte)'\n', start);
            if (end < 0)
                end = data.Length;
            position = Math.Min(end + 1, data.Length);
            string line = Encoding.UTF8.GetString(data, start, end - start).TrimEnd('\r');
            words = line.Split(delimiter, StringSplitOptions.None);
            return true;
        }
    }
}
