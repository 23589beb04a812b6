// Stands in for the Intermec scanner SDK (Intermec.DataCollection) on the handheld. The scanner is a
// FIFO or file named by SOLNELOR_SCAN (default /tmp/solnelor-scan): every line written to it is one scan,
// e.g. `echo 12345 > /tmp/solnelor-scan`. Each scan goes to every reader that is reading, on the thread
// that called ThreadedRead (the UI thread of the form).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Intermec.DataCollection
{
    public delegate void BarcodeReadEventHandler(object sender, BarcodeReadEventArgs bre);

    public class BarcodeReadEventArgs : EventArgs
    {
        public string strDataBuffer;

        public BarcodeReadEventArgs(string data)
        {
            strDataBuffer = data;
        }
    }

    public class Interleaved2Of5
    {
        private bool enable;

        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }
    }

    public class Symbology
    {
        private Interleaved2Of5 i2of5 = new Interleaved2Of5();

        public Interleaved2Of5 Interleaved2Of5
        {
            get { return i2of5; }
        }
    }

    /// <summary>
    /// The imager of the handheld; nothing of it is used.
    /// </summary>
    public class Imager
    {
    }

    public class BarcodeReader : IDisposable
    {
        private static readonly List<BarcodeReader> reading = new List<BarcodeReader>();
        private static Thread scanner;
        private Symbology sym = new Symbology();
        private SynchronizationContext context;
        private bool disposed;

        public event BarcodeReadEventHandler BarcodeRead;

        public Symbology symbology
        {
            get { return sym; }
        }

        /// <summary>
        /// true starts delivering scans to BarcodeRead, false stops it.
        /// </summary>
        public void ThreadedRead(bool on)
        {
            lock (reading)
            {
                reading.Remove(this);
                if (!on || disposed)
                    return;
                context = SynchronizationContext.Current;
                reading.Add(this);
                if (scanner == null)
                {
                    scanner = new Thread(Scan);
                    scanner.IsBackground = true;
                    scanner.Start();
                }
            }
        }

        public void Dispose()
        {
            lock (reading)
            {
                disposed = true;
                reading.Remove(this);
            }
        }

        private void Raise(object data)
        {
            lock (reading)
            {
                if (!reading.Contains(this))
                    return;
            }
            BarcodeReadEventHandler h = BarcodeRead;
            if (h != null)
                h(this, new BarcodeReadEventArgs((string)data));
        }

        private static void Deliver(string data)
        {
            if (data.Length == 0)
                return;
            lock (reading)
            {
                foreach (BarcodeReader r in reading)
                {
                    if (r.context != null)
                        r.context.Post(r.Raise, data);
                    else
                        ThreadPool.QueueUserWorkItem(r.Raise, data);
                }
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int mkfifo(string path, uint mode);

        /// <summary>
        /// The scanner: a FIFO is read a writer at a time; a plain file is watched for lines
        /// appended to it (or for new contents when it is rewritten).
        /// </summary>
        private static void Scan()
        {
            string path = Environment.GetEnvironmentVariable("SOLNELOR_SCAN");
            if (string.IsNullOrEmpty(path))
                path = "/tmp/solnelor-scan";
            if (!File.Exists(path))
                mkfifo(path, Convert.ToUInt32("666", 8));
            string seen = null;
            DateTime written = DateTime.MinValue;
            while (true)
            {
                try
                {
                    using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        StreamReader sr = new StreamReader(fs);
                        if (!fs.CanSeek)
                        {
                            string line;
                            while ((line = sr.ReadLine()) != null)
                                Deliver(line.Trim('\r'));
                            continue;
                        }
                        // A plain file: lines appended since the last look, or all of it when it
                        // was written anew.
                        DateTime w = File.GetLastWriteTimeUtc(path);
                        string text = sr.ReadToEnd();
                        text = text.Substring(0, text.LastIndexOf('\n') + 1);
                        string scans = text;
                        if (seen == null)
                            scans = string.Empty;
                        else if (text.StartsWith(seen, StringComparison.Ordinal) && (text.Length > seen.Length || w == written))
                            scans = text.Substring(seen.Length);
                        seen = text;
                        written = w;
                        foreach (string line in scans.Split('\n'))
                            Deliver(line.Trim('\r'));
                    }
                }
                catch (IOException)
                {
                }
                Thread.Sleep(200);
            }
        }
    }
}
