using System;
using System.Threading;

namespace SolneLor
{
    /// <summary>
    /// Drives GPSHandler.PollDevice on its own thread until ShutDown. A poll runs once
    /// Global.GPSCheck seconds have passed since the last one; the handler and the GPS setup
    /// screen change GPSCheck (2 while connecting or discovering, 60 after a reading).
    /// </summary>
    public class PollGPS
    {
        private GPSHandler handler;
        private ManualResetEvent stop = new ManualResetEvent(false);

        public PollGPS(GPSHandler handler)
        {
            this.handler = handler;
            Thread thread = new Thread(new ThreadStart(Run));
            thread.IsBackground = true;
            thread.Start();
        }

        // Returns at once; a poll under way finishes first.
        public void ShutDown()
        {
            stop.Set();
        }

        private void Run()
        {
            int seconds = 0;
            while (!stop.WaitOne(1000, false))
            {
                if (++seconds < NorleRio.Global.GPSCheck)
                    continue;
                seconds = 0;
                try
                {
                    handler.PollDevice();
                }
                catch (Exception e)
                {
                    NorleRio.Global.log.Add("BT: Poll excp " + e.Message);
                }
            }
        }
    }
}
