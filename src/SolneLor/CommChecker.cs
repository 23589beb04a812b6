using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;

namespace SolneLor
{
    /// <summary>
    /// CommChecker checks for changes in the WM's communication events,
    /// such as instant on
    /// </summary>
    class CommChecker
    {
        /// <summary>
        /// Set through the client and timer properties; this class only reads them in CommEvent.
        /// </summary>
        private Client _client;
        private System.Threading.Timer _timer;

        /// <summary>
        /// The CommEvent method is invoked when the timer expires.
        /// Turn off timer. Do the event. Turn timer back on
        /// </summary>
        /// <param name="stateInfo"></param>
        public void CommEvent(Object stateInfo)
        {
            //Turn timer off
            _timer.Change(System.Threading.Timeout.Infinite,
            System.Threading.Timeout.Infinite);

            // The finally re-arms the timer even when TimerProc throws, so one failure does not
            // stop the periodic check for good.
            try
            {
                // Both client and timer must be set before the timer first fires, or this call
                // fails with a null reference.
                _client.TimerProc();
            }
            finally
            {
                // Reenable the timer for 1/10 sec delay
                _timer.Change(100,100);
            }
        }   // CommEvent

        /// <summary>
        /// Client property
        /// </summary>
        public Client client
        {
            set { _client = value; }
        }

        /// <summary>
        /// Timer property
        /// </summary>
        public System.Threading.Timer timer
        {
            set { _timer = value; }
        }   // timer

    }   // class CommChecker
}   // namespace SolneLor
