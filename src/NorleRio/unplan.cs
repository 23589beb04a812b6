/*
 * Watches a stream of GPS positions for unplanned stops and times the waits at planned stops.
 * Stopped keeps an anchor point that Reset sets. Once positions stay within UnplanDistance of it
 * for UnplanMinutes, the object counts as stopped. When a later position leaves that radius
 * without RealStopFlag set, SendStop writes a 34-byte 'U' record through FileUtil and adds an
 * UnplanData entry. HandleWaitTime is called separately and sends notifications for overlong
 * arrivals and for a pending last stop. The property setters stamp the times these checks measure
 * from, so flags must be set through the properties.
 */
using System;
using System.Collections.Generic;

namespace NorleRio
{
    public class unplan
    {
        /// <summary>
        /// Setting a stop id arms the last-stop notification in HandleWaitTime, and -1 disarms it.
        /// The arm time is stamped only when NotiLastStopMin is positive. Otherwise the old stamp
        /// stays, and the check against a minimum of zero or less fires on the next call.
        /// </summary>
        public int NotiLastStop 
        {
            get { return _NotiLastStop; }
            set { _NotiLastStop = value; 
                if (ProvisionSettings.Default.NotiLastStopMin > 0)
                {
                    _NotiLastStopSpan = TimeSpan.FromTicks(DateTime.UtcNow.Ticks); 
                }
            }
        }
        public string NotiStopName
        {
            get { return _NotiStopName; }
            set { _NotiStopName = value; }   
        }

        /// <summary>
        /// Setting true stamps the arrival time that HandleWaitTime measures the wait from. Setting
        /// false leaves the stamp as it is.
        /// </summary>
        public bool ArrivedFlag { get { return _ArrivedFlag; } set { _ArrivedFlag = value; if (value == true) { _ArrivedSpan = TimeSpan.FromTicks(DateTime.UtcNow.Ticks); } } }
        public List<int> ArrivedStops { get { return _ArrivedStops; } }
        /// <summary>
        /// Any value other than -1 clears the arrived state directly, without touching the arrival
        /// stamp. A value of -1, the initial one, leaves it.
        /// </summary>
        public int CompletedStop { get { return _CompletedStop; }
            set { if (value != -1) { _ArrivedFlag = false; } _CompletedStop = value; }
        }
        public string ArrivedName { get { return _ArrivedName; } set { _ArrivedName = value; } }
        public double ArrivedWeight { get { return _ArrivedWeight; } set { _ArrivedWeight = value; } }

        public TList<LatLong> latnlongs = new TList<LatLong>();
        public TList<UnplanData> unplanData = new TList<UnplanData>();

        private TimeSpan _ArrivedSpan = TimeSpan.Zero;
        private List<int> _ArrivedStops = new List<int>();
        private double unplanLat;
        private double unplanLong;
        private DateTime lastPositionDate;
        private DateTime startDate;
        private DateTime endDate;
        private int _CompletedStop = -1;
        private bool _StoppedFlag = false;
        private bool _RealStopFlag = false;
        private DateTime RealStopDate;
        private bool _ArrivedFlag = false;
        private double _ArrivedWeight = 0;
        private string _ArrivedName = null;
        private TimeSpan _NotiLastStopSpan = TimeSpan.Zero;
        private int _NotiLastStop = -1;
        private string _NotiStopName = null;

        public bool StoppedFlag { get { return _StoppedFlag; } }

        /// <summary>
        /// Every set, true or false, restamps RealStopDate, which Stopped uses for its two-minute
        /// grace period.
        /// </summary>
        public bool RealStopFlag { get { return _RealStopFlag; } set { _RealStopFlag = value; RealStopDate = DateTime.UtcNow; } }

        /// <summary>
        /// Moves the anchor to the given position, restarts the stop timer from that position's
        /// timestamp and clears the stopped state.
        /// </summary>
        public void Reset(LatLong l)
        {
            lastPositionDate = l.date;
            startDate = l.date;
            unplanLat = l.lat;
            unplanLong = l.lon;
            _StoppedFlag = false;
        }

        /// <summary>
        /// Anchors at the last global position and the current UTC time.
        /// </summary>
        public void Reset()
        {
            lastPositionDate = DateTime.UtcNow;
            startDate = DateTime.UtcNow;
            unplanLat = Global.LastLatitude;
            unplanLong = Global.LastLongitude;
            _StoppedFlag = false;
        }

        /// <summary>
        /// Records an unplanned stop now, whatever the stopped state. Both endDate and the stop
        /// date are the current time, and the anchor and startDate stay unchanged.
        /// </summary>
        public void ForceStop()
        {
            Global.log.Add("Forced Unplanned stop!");
            endDate = DateTime.UtcNow; // last stop date
            SendStop(DateTime.UtcNow);
        }

        /// <summary>
        /// Builds the 34-byte record: handheld bytes from offset 0 with byte 3 overwritten, the
        /// route id at 4, and the anchor latitude and longitude as floats at 8 and 12. Then come
        /// the stop date, startDate and endDate at 16, 22 and 28, six bytes apiece. For example,
        /// start 10:00 and end 10:12 give LastStopMinutes 12.
        /// </summary>
        private void SendStop(DateTime dt)
        {
            FileUtil fileUtil = FileUtil.NewFileUtil();

            byte[] bytes = new byte[34];

            Global.HandHeldToBytes(bytes, 0);
            bytes[3] = 255;

            FileUtil.Int32ToBytes(bytes, 4, UserAppSettings.Default.RouteId); // Route id
            FileUtil.FloatToBytes(bytes, 8, (float)unplanLat);  // latitude
            FileUtil.FloatToBytes(bytes, 12, (float)unplanLong); // longitude

            // Last stop date
            FileUtil.DateTimeToBytes(bytes, 16, dt);
            // Unplan start date
            FileUtil.DateTimeToBytes(bytes, 22, startDate);
            UnplanData ud = new UnplanData();
            ud.LastUnplanStart = startDate;
            FileUtil.DateTimeToBytes(bytes, 28, endDate);

            TimeSpan sTime = TimeSpan.FromTicks(startDate.Ticks);
            TimeSpan eTime = TimeSpan.FromTicks(endDate.Ticks);
            ud.LastStopMinutes = eTime.Subtract(sTime).TotalMinutes;
            ud.StopDate = dt;
            unplanData.Add(ud);

            fileUtil.Add('U', 4, bytes);
            fileUtil.Close();
        }

        public void HandleWaitTime()
        {
            // The stop row is looked up by the first entry of ArrivedStops. A failed query or a
            // missing row leaves both waitingTime and stopId at 0.
            if (_ArrivedFlag)
            {
                int stopId = 0;
                int waitingTime = 0;
                SqlStmt st = new SqlStmt();
                try
                {
                    // Get the stop details
                    st.Execute(string.Format("SELECT stop_id, allow_minutes FROM stops WHERE id = {0}", _ArrivedStops[0]));

                    if (st.Read())
                    {
                        // Get the stop id
                        stopId = st.fetchInt("stop_id");
                        // Get the waiting time
                        waitingTime = st.fetchInt("allow_minutes");
                    }
                }
                catch
                {
                    Global.log.Add("Excp: Arrived stop " + _ArrivedStops[0]);
                }
                finally
                {
                    st.Close();
                }
                // Fall back to the provisioned wait times
                if (waitingTime <= 0)
                {
                    // For example, with a threshold of 1000, a stop weighing 1500 waits
                    // WaitTimeMax and one weighing 400 waits WaitTimeMin.
                    if(_ArrivedWeight >= ProvisionSettings.Default.WaitLbsThreshold)
                        waitingTime = ProvisionSettings.Default.WaitTimeMax;
                    else
                        waitingTime = ProvisionSettings.Default.WaitTimeMin;

                }

                if (waitingTime > 0)
                {
                    TimeSpan eTime = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
                    TimeSpan elapsed = eTime.Subtract(_ArrivedSpan);
                    double minutes = elapsed.TotalMinutes;

                    //Notify if needed
                    if (minutes >= waitingTime)
                    {
                        // Moving the stamp a day ahead makes elapsed negative. Another notice then
                        // needs a day plus waitingTime to pass, unless ArrivedFlag is set true
                        // again and restamps it.
                        _ArrivedSpan = TimeSpan.FromTicks(DateTime.UtcNow.AddDays(1).Ticks); //Never send again if we've already sent
                        SolneLor.Client.SendNotification(stopId, 3, string.Format("Driver Name {0}, Wait >{1} minutes, Customer {2}, Stop Total Weight {3}, Duration(min) {4}", UserAppSettings.Default.DriverName, waitingTime, _ArrivedName, _ArrivedWeight, minutes));
                    }
                }
            }

            // Independent of the arrived check above; it fires once for each arming through
            // NotiLastStop.
            if (_NotiLastStop >= 0)
            {
                TimeSpan now = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
                double minutes = now.Subtract(_NotiLastStopSpan).TotalMinutes;

                //Notify if needed
                if (minutes >= ProvisionSettings.Default.NotiLastStopMin)
                {
                    SolneLor.Client.SendNotification(_NotiLastStop, 10, string.Format("Driver Name {0}, Last stop at customer '{1}'", UserAppSettings.Default.DriverName, _NotiStopName));
                    _NotiLastStop = -1;  //Never send again if we've already sent
                }
            }
        }

        // Return true if moving, possibly unplanned stop!
        public bool Stopped(TList<LatLong> Lats)
        {
            // Each position is checked in order against the current anchor, and any Reset inside
            // the loop moves the anchor for the positions that follow. reset records whether an
            // unplanned stop ended during the batch, whether sent or suppressed.
            bool reset = false;
            LatLong[] l = Lats.ToArray();
            foreach(LatLong l2 in l)
            { 
            // The distance is divided by 1000 before it is compared with UnplanDistance.
            double dist = globe.distance(unplanLat, unplanLong, l2.lat, l2.lon)/1000d;
            if (_StoppedFlag)
            {
                if (dist > ProvisionSettings.Default.UnplanDistance)
                {
                    // A pending real stop means no record is written. Either way the flag is
                    // cleared and the anchor moves to this position.
                    if (_RealStopFlag == false)
                    {
                        // While arrived at a planned stop, the record is dropped only when
                        // SuppressUnplannedStops is on.
                        if (_ArrivedFlag == false || ProvisionSettings.Default.SuppressUnplannedStops == false)
                        {
                            Global.log.Add("Unplanned stop!");
                            // endDate takes the position's time, while the record's stop date is
                            // the current clock.
                            endDate = l2.date;
                            SendStop(DateTime.UtcNow);
                        }
                        else
                            Global.log.Add("Unplan suppressed");
                        reset = true;
                    }
                        
                    _RealStopFlag = false;
                    Reset(l2);
                }
            }
            else
            {
                if (dist > ProvisionSettings.Default.UnplanDistance)
                {
                    // After a real stop, leaving the radius re-anchors only once the position is
                    // at least two minutes past RealStopDate. Before that the anchor stays, so a
                    // position 1.5 minutes later changes nothing.
                    if(_RealStopFlag)
                    {
                        TimeSpan eTime = TimeSpan.FromTicks(l2.date.Ticks);
                        TimeSpan now = TimeSpan.FromTicks(RealStopDate.Ticks);
                        double minutes = eTime.Subtract(now).TotalMinutes;
                        if (minutes >= 2)
                        {
                            _RealStopFlag = false;
                            Global.log.Add("Real stop flag reset");
                            Reset(l2);
                        }
                        else
                        {
                            Global.log.Add("Real stop reset timing");
                        }
                    }
                    else
                    {
                        Global.log.Add("unplanned reset");
                        Reset(l2);
                    }
                }
                else
                {
                    // Within the radius and not yet stopped, this is the time since the anchor was
                    // set. For example, an anchor at 10:00 and a position at 10:06 with
                    // UnplanMinutes 5 give 6 and mark the vehicle stopped.
                    TimeSpan eTime = TimeSpan.FromTicks(l2.date.Ticks);
                    TimeSpan sTime = TimeSpan.FromTicks(lastPositionDate.Ticks);

                    double minutes = eTime.Subtract(sTime).TotalMinutes;
                    if (minutes >= ProvisionSettings.Default.UnplanMinutes || minutes < 0)  // Negative might be error in unplanned count
                    {
                        // The anchor moves to the point where the stop was detected, so leaving is
                        // measured from there. lastPositionDate and startDate keep the earlier
                        // time.
                        unplanLat = l2.lat;
                        unplanLong = l2.lon;
                        Global.log.Add("Stopped set {0} {1}", minutes.ToString("###0.0"), dist.ToString("###0.0"));
                        _StoppedFlag = true;
                    }
                }
            } 
            }
            return reset;
        }
    }

    public class UnplanData
    {
        public DateTime StopDate;
        public double LastStopMinutes;
        public DateTime LastUnplanStart;
    }
}
