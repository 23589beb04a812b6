/*
 * Runs the handheld's link to the dispatch server: outbound records wait in two queue files from
 * FileUtil plus one in-memory priority frame, and go out one at a time over a NorleRio
 * ClientSocket after an OpenNETCF ConnectionManager GPRS connection is set up. The host calls
 * TimerProc repeatedly. When its countdown expires it sends heartbeats, runs the connection-loss
 * scripts, and asks SendMesg to connect if there is work. Socket events reach NotifyCallback,
 * which hands them to ProcessSocketCommand on the parent control's thread. That method starts
 * sending on connect and routes received messages through ProcessData. ProcessData deletes
 * acknowledged records or stores stops, orders, logins and texts in local SQL tables and settings,
 * usually queuing a reply frame.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Timers;
using System.Data;
using System.Data.SqlServerCe;
using NorleRio;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Net;
using Franson.BlueTools;

namespace SolneLor
{
    /// <summary>
    /// Every field is shared between the timer path and the socket path. The sending flag allows
    /// only one outbound message at a time, and it stays set until an ack, a reply, an error or a
    /// disconnect.
    /// </summary>
    public class Client
    {
        /// <summary>
        /// Its Notify event is wired to NotifyCallback in the constructor, so all socket results
        /// arrive through that one method.
        /// </summary>
        private NorleRio.ClientSocket _client = new NorleRio.ClientSocket();
        private GPSHandler _gpsHandler;
        private EventHandler _eventHandler;
        private EventHandler _refreshHandler;
        private EventHandler _routeHandler;
        private string _statusMessage;
        private bool _gpsFix;
        private bool _notificationMsg;
        private OpenNETCF.Net.DestinationInfo MyWorkNetwork;
        private OpenNETCF.Net.ConnectionManager connMgr;
        /// <summary>
        /// Written as byte 3 of every frame built by PriorityMessage.
        /// </summary>
        private const byte messageVersion = 18;
        private const string YES = "Y";
        /// <summary>
        /// TimerProc calls left before the next processing pass. A pass happens when the value
        /// before decrement is zero or less, so 1 means the second call from now and 0 means the
        /// next call.
        /// </summary>
        private int tick_it = 100;
        private char lastCmd = ' ';
        /// <summary>
        /// lastSend and lastReception hold UTC wall-clock ticks wrapped in a TimeSpan. TimerProc
        /// subtracts them from the current time to measure the idle gap and the silent gap.
        /// </summary>
        private TimeSpan lastSend = TimeSpan.Zero;
        private TimeSpan lastReception = TimeSpan.Zero;
        /// <summary>
        /// _pFlag is true while _pbuf is on the wire, _pRequest is true while _pbuf waits to be
        /// sent, and _hpFlag records which queue file the record in flight came from, so the ack
        /// deletes it from the same file.
        /// </summary>
        private bool _pFlag = false;
        private bool _hpFlag = false;
        private bool _pRequest = false;
        private byte[] _pbuf = null;
        private Control _parent;
        private Control _frmMain;
        private AdHoc _adHoc;
        private GetPickups _getp;
        private bool sending = false;
        private bool connected = false;
        /// <summary>
        /// Position of the queued record now in flight. ProcessData passes it to Delete when the
        /// ack arrives.
        /// </summary>
        private int lastOffset;
        /// <summary>
        /// noReception is set when NoConnection.cmd runs. newReception is set by every received
        /// message. When both are true, ConnectionRecovered.cmd runs once.
        /// </summary>
        bool noReception;
        bool newReception;

        /// <summary>
        /// _frmMain and _parent both start as the given control, but theParent later replaces only
        /// _parent, so the FrmMain casts keep using the original form. SetupConnectionManager
        /// throws when the network destination is missing, so construction fails in that case.
        /// </summary>
        public Client(StatusBarEx stsBar, GetPickups getp, AdHoc adHoc, GPSHandler gpsHandler, Control parent)
        {
            _gpsHandler = gpsHandler;
            _adHoc = adHoc;
            _frmMain = parent;
            _parent = parent;
            _getp = getp;
            _stsBar = stsBar;
            _client.Notify += new ClientSocket.NotifyEventHandler(NotifyCallback);
            _processCommand = new EventHandler(ProcessSocketCommand);
            SetupConnectionManager();
            _adHoc.client = this;
            _eventHandler = new EventHandler(UpdateStatus);
        }

        public System.EventHandler RefreshHandler
        {
            get { return _refreshHandler; }
            set { _refreshHandler = value; }
        }

        public System.EventHandler RouteHandler
        {
            get { return _routeHandler; }
            set { _routeHandler = value; }
        }

        /// <summary>
        /// Queued through BeginInvoke by the property setters below, so it runs on the parent's
        /// thread. A pending notification takes over panel 1 with no label; otherwise panel 1 shows
        /// Yes or No, labelled by whether the internal GPS is in use.
        /// </summary>
        private void UpdateStatus(object sender, EventArgs args)
        {
            if (_stsBar != null)
            {
                _stsBar.Panels[0].Text = _statusMessage;
                string msgNotify;
                string msgLabel = string.Empty;
                if (_notificationMsg)
                    msgNotify = "Notification!";
                else
                {
                    if (_gpsFix)
                        msgNotify = "Yes";
                    else
                        msgNotify = "No";
                    if (_gpsHandler.UsingInternalGPS)
                        msgLabel = "GPS Fix: ";
                    else
                        msgLabel = "ST Online:";
                }
                _stsBar.Panels[1].Text = msgLabel + msgNotify;
            }
        }
        /// <summary>
        /// Rebuilds the GPS handler's geofence list from the stops of the current route. It clears
        /// the old list before reading and sorts once after the last row. Single quotes in the
        /// route number are doubled so it stays one SQL literal.
        /// </summary>
        public void RefreshGeoInfo()
        {
            SqlStmt stmt = new SqlStmt();
            string sql = string.Format("SELECT stop_id, stop_num, cust_code, name, geofence FROM stops WHERE route_num = '{0}'", UserAppSettings.Default.RouteNumber.Replace("'", "''"));
            _gpsHandler.ClearGeoInfo();
            stmt.Execute(sql);
            while (stmt.Read())
            {
                _gpsHandler.AddGeoInfo(stmt.fetchInt("stop_id"), stmt.fetchInt("stop_num"), stmt.fetch("cust_code"), stmt.fetch("name"), stmt.fetch("geofence"));
            }
            _gpsHandler.SortGeoInfo();
            stmt.Close();
        }
        public GeoInfo FindGeoInfo(int stopId)
        {
            return _gpsHandler.FindGeoInfo(stopId);
        }
        /// <summary>
        /// Does nothing when no geofence entry has this stop id.
        /// </summary>
        public void MarkGeoCompleted(int stopId)
        {
            GeoInfo gi = FindGeoInfo(stopId);
            if (gi != null)
                gi.MarkedCompleted = true;
        }
        /// <summary>
        /// Nothing is transmitted here. The record is appended to the default queue file, and
        /// SendMesg and SendNextMesg pick it up on a later timer pass. Fields in order: command
        /// 'n', the value 1, the post-incremented Global.blkCountIP, the handheld number as a
        /// 16-bit value, the stop id, the type, the UTC time and the description.
        /// </summary>
        public static void SendNotification(int stopId, byte nType, string descr)
        {
            FileUtil file = FileUtil.NewFileUtil();
            file.Add((byte)'n');
            file.Add((byte)1);
            file.Add(Global.blkCountIP++);
            short hId = (short)UserAppSettings.Default.HandheldName;
            file.Add(hId);
            file.Add(stopId);
            file.Add(nType);
            file.Add(DateTime.UtcNow);
            file.Add(descr);
            file.Append(file.byteArray);
            file.Close();
            Global.log.Add("Sent Noti {0} Stop {1}", nType, stopId);
        }

        /// <summary>
        /// Each assignment queues UpdateStatus instead of touching the status bar directly, so it
        /// can be set from socket and timer code. GPSFix and NotificationMsg below work the same
        /// way.
        /// </summary>
        string statusMessage 
        {
            get 
            { 
                return _statusMessage; 
            }
            set
            { 
                _statusMessage = value;
                _parent.BeginInvoke(_eventHandler);
            }
        }
        public bool GPSFix
        {
            get { return _gpsFix; }
            set
            {
                _gpsFix = value;
                _parent.BeginInvoke(_eventHandler);
            }
        }
        public bool NotificationMsg
        {
            get { return _notificationMsg; }
            set
            {
                _notificationMsg = value;
                _parent.BeginInvoke(_eventHandler);
            }
        }
        
        /// <summary>
        /// Picks the first destination whose description is exactly "My Work Network".
        /// EstablishGPRS always connects to that Guid, which is why a missing match throws here
        /// instead of failing later.
        /// </summary>
        private void SetupConnectionManager()
        {
            connMgr = new OpenNETCF.Net.ConnectionManager();
            OpenNETCF.Net.DestinationInfoCollection destinationInfos = connMgr.EnumDestinations(); 

            for (int i = 0; i < destinationInfos.Count; i++)
            {
                if (destinationInfos[i].Description == "My Work Network")
                {
                    MyWorkNetwork = destinationInfos[i];
                    break;
                }
            }
            if ( MyWorkNetwork == null )
                throw new System.NotSupportedException("Cannot find 'My Work Network'");
        }
        private StatusBarEx _stsBar;
        /// <summary>
        /// Assigning a new bar re-sets GPSFix to its own value. With the internal GPS, this queues
        /// UpdateStatus so the new bar shows current state at once.
        /// </summary>
        public StatusBarEx theStatusBar
        {
            get { return _stsBar; }
            set
            { 
                _stsBar = value;
                if (_gpsHandler.UsingInternalGPS)
                    GPSFix = _gpsFix;
            }
        }
        public AdHoc theAdHoc
        {
            get { return _adHoc; }
            set { _adHoc = value; }
        }
        public Control theParent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// Chooses what to put on the wire, in this order: a record from the NewFileUtil(true)
        /// queue, then a pending priority frame, then a record from the default queue. File queues
        /// are skipped while _pFlag shows a priority frame in flight. The record stays in its file
        /// until ProcessData sees the ack. Returns true when something was handed to Send.
        /// </summary>
        private bool SendNextMesg()
        { 
            bool result = false;
            int offset;
            byte[] send = null;
            bool found = false;
            {
                if (!_pFlag)
                {
                    FileUtil file = FileUtil.NewFileUtil(true);
                    if (file.NextRecord(out send, out offset))
                    {
                        lastOffset = offset;
                        _hpFlag = true;
                        found = true;
                    }
                    file.Close();
                }
                if (!found)
                {
                    if (_pRequest)
                    {
                        _pFlag = true;
                        _pRequest = false;
                        send = _pbuf;
                        found = true;
                    }
                    else if (!_pFlag)
                    {
                        FileUtil file = FileUtil.NewFileUtil();
                        if (file.NextRecord(out send, out offset))
                        {
                            lastOffset = offset;
                            _hpFlag = false;
                            found = true;
                        }
                        file.Close();
                    }
                }
                if (found)
                {
                    // Stamped before Send. If Send throws, sending stays true, so TimerProc's
                    // 40-second check is what disconnects and resets state.
                    lastSend = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
                    result = true;
                    sending = true;

                    try
                    {
                        _client.Send(send, send.Length);
                    }
                    catch
                    {

                    }
                }
            }
            return result;
        }

        private void InvokeRefreshList()
        {
            if (_refreshHandler != null)
                _parent.BeginInvoke(_refreshHandler);
        }

        /// <summary>
        /// Handles one received message from _notifyData. Byte 0 is the command letter. 'A' and 'Z'
        /// acknowledge the message in flight. Any other letter is a server command, and receiving
        /// it also ends any priority frame in flight. Returns the text for the status bar.
        /// </summary>
        private string ProcessData()
        {
            lastReception = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
            newReception = true;
            string msg;
            bool doSend = true;
            byte[] datarecv = (byte[])_notifyData;
            char c = (char)datarecv[0];
            if (c == 'A' || c == 'Z')
            {
                sending = false;
                msg = "Ack Received";
                // Acks for a file record delete it at lastOffset from its own queue. Then, if
                // either queue or the priority slot still holds something, the next message goes
                // out on this same connection.
                if (!_pFlag)
                {
                    FileUtil file = FileUtil.NewFileUtil(_hpFlag);
                    file.Delete(lastOffset);
                    file.Truncate();
                    file.Close();

                    bool trySend = false;
                    byte[] buff;
                    int currOffset;
                    FileUtil hpFile = FileUtil.NewFileUtil(true);
                    if (hpFile.NextRecord(out buff, out currOffset))
                        trySend = true;
                    hpFile.Close();
                    if (!trySend)
                    {
                        FileUtil lpFile = FileUtil.NewFileUtil();
                        if (lpFile.NextRecord(out buff, out currOffset))
                            trySend = true;
                        lpFile.Close();
                    }
                    if (!trySend)
                        if (_pRequest)
                            trySend = true;
                    if (trySend)
                    {
                        SendNextMesg();
                        msg = "Buffer data sent";
                    }
                }
                else
                {
                    _pFlag = false;
                    _pbuf = null;
                }
                // 'Z' is an ack that also carries a host id for a locally created stop.
                if (c == 'Z')
                    ProcessPickAck(datarecv);
            }
            else
            {

                if (_pFlag)
                {
                    _pFlag = false;
                    _pbuf = null;
                }
                // Handlers that reply with PriorityMessage clear sending themselves and set doSend
                // false, so SendNextMesg does not compete with their reply. 'g' sets doSend false
                // and queues nothing, so the next send waits for the timer. All other letters,
                // unknown ones included, free the line and send the next queued record.
                doSend = true;
                msg = "Server received data";
                switch (c)
                {
                    case 'E':
                        ProcessAdhoc(datarecv);
                        doSend = false;
                        break;
                    case 'R':
                        ProcessStop(datarecv, false);
                        doSend = false;
                        break;
                    case 'Q':
                        ProcessCancel(datarecv);
                        doSend = false;
                        break;
                    case 's':
                        ProcessStop(datarecv, true);
                        doSend = false;
                        break;
                    case 'Y':
                        if (_adHoc.Response(datarecv))
                        {
                            InvokeRefreshList();
                        }
                        break;
                    case 'M':
                        ProcessSMS(datarecv);
                        doSend = false;
                        break;
                    // Payload is tab separated. For example "Y\t42" stores 42 as HandheldName and
                    // marks the device commissioned. Any first field other than "Y" records
                    // LastError 1.
                    case 'C':
                        string payload = System.Text.Encoding.ASCII.GetString(datarecv, 1, datarecv.Length - 1);
                        string[] arr = payload.Split('\t');
                        if (arr[0] == YES)
                        {
                            UserAppSettings.Default.HandheldName = Convert.ToInt32(arr[1]);
                            UserAppSettings.Default.Commissioned = true;
                        }
                        else
                            UserAppSettings.Default.LastError = 1;
                        UserAppSettings.Default.Save();
                        break;
                    case 'K':
                        _getp.Save(datarecv);
                        break;
                    case 'N':
                        _gpsHandler.SaveTrucks(datarecv);
                        break;
                    case 'L':
                        ProcessLogin(datarecv);
                        break;
                    case 'g':
                    {
                        msg = ProcessRouteInfo(datarecv);
                        doSend = false;
                        break;
                    }
                }
                if (doSend)
                {
                    sending = false;
                    SendNextMesg();
                }
            }
            return msg;
        }

        /// <summary>
        /// Runs on the parent's thread through Invoke from NotifyCallback. The Connected data is a
        /// bool, so a true value starts sending at once and a false value only frees the line.
        /// </summary>
        private void ProcessSocketCommand(object sender, EventArgs args)
        {
            string msg = string.Empty;

            switch (_notifyCommand) 
            { 
                case NotifyCommand.Connected:
                    connected = (bool)_notifyData;
                    msg = connected ? "Sending Data..." : "Offline";
                    if (connected)
                        SendNextMesg();
                    else sending = false;
                    break; 
                case NotifyCommand.SentData:
                    msg = "Sent Data";
                    break; 
                case NotifyCommand.ReceivedData:
                    msg = ProcessData();
                    break; 
                // Clearing _pRequest drops a waiting priority frame. A file record in flight was
                // never deleted, so it is sent again on the next connection.
                case NotifyCommand.Error: 
                    msg = "err " + (string)_notifyData;
                    sending = false;
                    connected = false;
                    _pFlag = false;
                    _pRequest = false;
                    break;
            }
            statusMessage = msg;
        }

        NotifyCommand _notifyCommand;
        object _notifyData;
        EventHandler _processCommand;

        /// <summary>
        /// The lock holds the shared command and data fields while the synchronous Invoke runs
        /// ProcessSocketCommand, so a second notification cannot overwrite them first. Exceptions
        /// are logged instead of returned to the socket.
        /// </summary>
        private void NotifyCallback(NotifyCommand command, object data)
        {
            try
            {
                lock (this)
                {
                    _notifyCommand = command;
                    _notifyData = data;
                    _parent.Invoke(_processCommand);
                }
            }
            catch (Exception e)
            {
                Global.log.Add("Notify Excp: " + e.Message);
            }
        }

        /// <summary>
        /// Any failure of the disconnect request is ignored, so DisconnectFromServer always
        /// finishes resetting its flags.
        /// </summary>
        public void DisconnectConnMgr() 
        {
            try
            {
                connMgr.RequestDisconnect();
            }
            catch
            {

            }
        }

        /// <summary>
        /// A GPRS connection is requested only when the device is not cradled and the connection
        /// manager is not already connected. Any failure there is ignored, and the socket connect
        /// below shows whether the server can be reached.
        /// </summary>
        private bool EstablishGPRS(string host, int port)
        {
            bool ok = false;

            if (!ProvisionSettings.Default.DeviceCradled)
            { 
                if (connMgr.Status != ConnectionStatus.Connected)
                {
                    statusMessage = "Connecting to GPRS";
                    connected = false;
                    try
                    {
                        connMgr.Connect(MyWorkNetwork.Guid, false, OpenNETCF.Net.ConnectionMode.Synchronous);
                    }
                    catch
                    {
                    }
                }
            }
            ok = true;
            // ClientSocket.Connect returns an empty string on success. Sending then starts when
            // the Connected notification arrives. If the socket is already up, the next message is
            // sent directly.
            if (!connected || !_client.Connected)
            {
                statusMessage = "Connecting to " + host;
                string errmsg = _client.Connect(host, port);
                ok = errmsg.Length == 0;
                if (!ok)
                    statusMessage = errmsg;
            }
            else SendNextMesg();
            return ok;
        }
        /// <summary>
        /// A port of zero or less only sets the status text, and the method returns false.
        /// </summary>
        private bool ConnectToServer()
        {
            bool ok = false;
            if ( ProvisionSettings.Default.PrimaryPortNumber <= 0)
                statusMessage = "No Port Number set";
            else
                ok = EstablishGPRS(ProvisionSettings.Default.PrimaryDataServer, ProvisionSettings.Default.PrimaryPortNumber);
            return ok;
        }        
        /// <summary>
        /// Resetting lastSend restarts the 40-second idle clock. With tick_it at 50, the next pass
        /// comes on the 51st TimerProc call instead of the 101st.
        /// </summary>
        private void DisconnectFromServer()
        {
            lastSend = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
            _client.Disconnect();
            DisconnectConnMgr();
            connected = false;
            sending = false;
            _pFlag = false;
            tick_it = 50;	// retry sooner
        }
        /// <summary>
        /// Frame layout: bytes 0–1 hold the length less two, low byte first; byte 2 is cmd; byte 3
        /// is messageVersion; the payload follows. For example, a 3-byte payload gives a 7-byte
        /// frame whose first bytes are 5 and 0. The frame is refused and false returned while a
        /// message is in flight or another frame waits, so callers clear sending first.
        /// </summary>
        public bool PriorityMessage(char cmd, byte[] buf)
        {
            bool result = false;
            if (!sending && !_pRequest)
            {
                lastCmd = cmd;
                result = true;
                byte[] sendBuf = new byte[buf.Length + 4];
                sendBuf[0] = (byte)(((sendBuf.Length - 2) & 0x00FF));
                sendBuf[1] = (byte)(((sendBuf.Length - 2) & 0xFF00) >> 8);
                sendBuf[2] = (byte)cmd;
                sendBuf[3] = messageVersion;
                Array.Copy(buf, 0, sendBuf, 4, buf.Length);
                _pbuf = sendBuf;
                _pRequest = true;
                // The timer acts on the second call from now instead of waiting out the normal
                // 101-call cycle.
                tick_it = 1;
            }
            return result;
        }

        /// <summary>
        /// Decides only whether there is work, then starts the connection. Which message goes first
        /// is settled later by SendNextMesg. Returns false while a message is in flight, and
        /// TimerProc treats that as a chance to time out.
        /// </summary>
        private bool SendMesg()
        {
            int offset;
            bool idle = !sending;
            if (idle)
            {
                byte[] buff;
                bool found = false;
                if (_pRequest)
                {
                    found = true;
                }
                else
                { 
                    FileUtil file = FileUtil.NewFileUtil();
                    if (file.NextRecord(out buff, out offset))
                    {
                        // A record shorter than four bytes cannot hold a frame header. It is
                        // deleted and tick_it is set to 0 so the next timer call looks again.
                        if (buff.Length < 4)
                        {
                            file.Delete(offset);
                            tick_it = 0;
                        }
                        else
                            found = true;
                    }
                    file.Close();
                    if (!found)
                    {
                        FileUtil hpFile = FileUtil.NewFileUtil(true);
                        if (hpFile.NextRecord(out buff, out offset))
                        {
                            if (buff.Length < 4)
                            {
                                hpFile.Delete(offset);
                                tick_it = 0;
                            }
                            else
                                found = true;
                        }
                        hpFile.Close();
                    }
                }
                // Sending is set before connecting. If the connection fails, it stays set until
                // TimerProc's 40-second check calls DisconnectFromServer.
                if (found)
                {
                    lastSend = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
                    sending = true;
                    ConnectToServer();
                }
            }
            return idle;
        }

        const int NormalPollingTime = 100;
        /// <summary>
        /// The host calls this repeatedly and gets true on the calls that did a pass. The first
        /// pass resets the countdown to NormalPollingTime, giving 101 calls between passes.
        /// </summary>
        public bool TimerProc()
        {
            bool processed = tick_it-- <= 0;
            if (processed)
            {
                tick_it = NormalPollingTime;
                if (UserAppSettings.Default.LoggedIn)
                {
                    TimeSpan xtime = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
                    double howlong = xtime.Subtract(Global.pollSpan).TotalSeconds;
                    // Queues heartbeat 'H' once more than 110 whole seconds have passed, since
                    // (int)110.9 is 110, so the first heartbeat comes at 111 seconds or later. A
                    // negative gap means the clock moved back, and also triggers one.
                    // PriorityMessage may refuse the frame while busy, but pollSpan is reset
                    // either way.
                    if ((int)howlong > 110 || howlong < 0.0)
                    {
                        byte[] buf = new byte[3];

                        Global.HandHeldToBytes(buf, 0);
                        PriorityMessage('H', buf);
                        Global.pollSpan = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
                    }
                    double howmuch = xtime.Subtract(lastReception).TotalMinutes;
                    // After NoConnectionCmdDelay minutes without a received message, the script
                    // runs and lastReception is reset. While the line stays silent, the script
                    // repeats every that many minutes. Clearing newReception means only a message
                    // received after this point counts as recovery.
                    if (howmuch >= ProvisionSettings.Default.NoConnectionCmdDelay)
                    {
                        noReception = true;
                        newReception = false;
                        MyProcess.ExecuteCmdFile("NoConnection.cmd");
                        lastReception = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
                    }
                    if (noReception && newReception)
                    {
                        noReception = false; 
                        MyProcess.ExecuteCmdFile("ConnectionRecovered.cmd");
                    }
                }
                // While a message is in flight, more than 40 seconds since the last send attempt
                // counts as a stalled link and forces a full disconnect.
                if (!SendMesg())
                {
                    double howlong = TimeSpan.FromTicks(DateTime.UtcNow.Ticks).Subtract(lastSend).TotalSeconds;
                        if ( howlong  > 40.0)
                            DisconnectFromServer();
                }
            }
            return processed;
        }
        /// <summary>
        /// Bytes 1–4 hold the local stops.id and bytes 5–8 the server's stop id. Writing the server
        /// id into stop_id lets later server messages find the row.
        /// </summary>
        private void ProcessPickAck(byte[] bytedata)
        {
            int id = System.BitConverter.ToInt32(bytedata, 1);
            int hostid = System.BitConverter.ToInt32(bytedata, 5);
            SqlStmt stmt = new SqlStmt();
            stmt.ExecuteNonQuery("UPDATE stops SET stop_id = " + hostid.ToString() + " WHERE id = " + id.ToString());
            stmt.Close();
        }

		/// <summary>
		/// Byte 1 'Y' is a route login that also opens the GPS, 'y' is the other login, and any
		/// other value is a failure. Bytes 2–15 hold a yyyyMMddHHmmss time. ParseExact gives an
		/// unspecified kind, and ToLocalTime reads it as UTC before the device clock is set.
		/// </summary>
		private void ProcessLogin(byte[] bytedata)
        {
			Global.log.Add("Process Login");

            if (bytedata[1] == 'Y' || bytedata[1] == 'y')
            {
                bool setGPS = bytedata[1] == 'Y';
                try
                {
                    string timedata = System.Text.Encoding.ASCII.GetString(bytedata, 2, 14);
                    DateTime lt = DateTime.ParseExact(timedata, "yyyyMMddHHmmss", null);
                    SysDate.SYSTEMTIME t = new SysDate.SYSTEMTIME();
                    t.FromDateTime(lt.ToLocalTime());
                    SysDate.SetLocalTime(ref t);
                    // Trip counters reset only on the first login after a logout. For a 'Y' login
                    // this happens only when DriverLogin is off. A time parse failure skips both
                    // the clock set and the counter reset.
                    if (!setGPS || (setGPS && ProvisionSettings.Default.DriverLogin == false))
                    {
                        if (UserAppSettings.Default.LoggedOut)
                        {
                            UserAppSettings.Default.LoginDate = DateTime.UtcNow;
                            UserAppSettings.Default.MaxSpeed = 0;
                            UserAppSettings.Default.RunningSeconds = 0;
                            UserAppSettings.Default.StartOdometer = 0.0;
                            UserAppSettings.Default.BreakTime = 0;
                            UserAppSettings.Default.GPSOdometer = 0.0;
                            UserAppSettings.Default.LoggedOut = false;
                            UserAppSettings.Default.Save();
                        }
                    }
                }
                catch { }
                bool openWifi = true;
                try
                {
                    // When bytes 16–17 read "0x", the 14 ASCII characters from byte 16 go to
                    // SetAddress and the GPS opens with false. A shorter message throws inside the
                    // try, and the code falls back to Open(true) below.
                    if (setGPS && System.Text.Encoding.ASCII.GetString(bytedata, 16, 2) == "0x")
                    {
                        string macaddress = System.Text.Encoding.ASCII.GetString(bytedata, 16, 14);
                        _gpsHandler.SetAddress(macaddress);
                        _gpsHandler.Open(false, this);
                        openWifi = false;
                    }
                }
                catch (Exception e)
                {
                    string s = e.Message;
                }
                if (setGPS)
                {
                    if (openWifi)
                        _gpsHandler.Open(true, this);
                    Global._unplan.Reset();
                    Global.log.Add("Login Real stop set");
                    Global._unplan.RealStopFlag = true;
                }
                sending = false;
                if (setGPS)
                {
                    UserAppSettings.Default.DriverLoggedIn = false;
                    UserAppSettings.Default.LoggedIn = true;
                    _gpsHandler.lastDate = DateTime.UtcNow;
                    _gpsHandler.movingFlag = false;
                    UserAppSettings.Default.RouteLoggedIn = true;
                    // A route login sends its heartbeat at once instead of waiting up to 110
                    // seconds.
                    byte[] buf = new byte[3];
                    Global.HandHeldToBytes(buf, 0);
                    PriorityMessage('H', buf);
                }
                else
                    UserAppSettings.Default.DriverLoggedIn = true;
                UserAppSettings.Default.Save();
            }
            else
            {
                // Only the low four bits of byte 2 become the error code. For example, byte 0x33
                // stores 3.
                UserAppSettings.Default.LastError = bytedata[2] & 0x0F;
                UserAppSettings.Default.Save();
                sending = false;
            }
        }
        /// <summary>
        /// Bytes 1–4 hold the message id and the rest is ASCII text where '|' marks a line break.
        /// The text is written to the messages folder under a UTC timestamp name and added to the
        /// main form's new-message list. The 'm' reply carries three handheld bytes plus the id,
        /// and it is sent even when saving failed, with id 0 if the failure came before the id was
        /// read.
        /// </summary>
        private void ProcessSMS(byte[] bytedata)
        {
            int msgId = 0;
            System.IO.StreamWriter file = null;
            try 
            {
                string dir = FileUtil.ApplicationPath() + "messages\\";
                System.IO.Directory.CreateDirectory(dir);
                string filename = "msg" + DateTime.UtcNow.ToString("yyMMdd_HHmmss") + ".txt";
                file = new System.IO.StreamWriter(dir + filename);
                msgId = BitConverter.ToInt32(bytedata, 1);
                string msg = System.Text.Encoding.ASCII.GetString(bytedata, 5, bytedata.Length - 5);
                msg = msg.Replace("|", "\r\n");
                file.Write(msg);
                file.Close();
                ((FrmMain)_frmMain).newMessages.Add(filename);
            }
            catch (Exception e)
            {
                if (file != null)
                    file.Close();
                Global.log.Add("SMS Excp: " + e.Message);
            }
            byte[] buf = new byte[7];
            Global.HandHeldToBytes(buf, 0);
            NorleRio.FileUtil.Int32ToBytes(buf, 3, msgId);
            sending = false;
            PriorityMessage('m', buf);
        }

        /// <summary>
        /// Payload is a comma-separated list of stop ids, each deleted through Global.DeleteStop.
        /// An exception stops the loop at that id. The list is still refreshed, and the 'q' reply
        /// still echoes the whole payload.
        /// </summary>
        private void ProcessCancel(byte[] bytedata)
        {
            string payload = System.Text.Encoding.ASCII.GetString(bytedata, 1, bytedata.Length - 1);
            string[] arr = payload.Split(',');
            int stopId = 0;
            SqlStmt stmt = new SqlStmt();
            try
            {
                foreach (string s in arr)
                {
                    stopId = Global.atoi(s);
                    Global.DeleteStop(stopId);
                }
            }
            catch
            {

            }
            finally
            {
                stmt.Close();
                InvokeRefreshList();
            }
            byte[] buf = new byte[3 + payload.Length];
            Global.HandHeldToBytes(buf, 0);
            FileUtil.StringToBytes(buf, 3, payload.Length, payload);
            sending = false;
            PriorityMessage('q', buf);
            // Value 1 is set on the main form when stops are cancelled. SaveStop sets 2 when stops
            // arrive.
            if (ProvisionSettings.Default.RouteChangeNotification)
                ((FrmMain)_frmMain).RouteNotification = 1;
        }
        
        /// <summary>
        /// Expects at least five tab-separated fields: flag, route, truck, trailer, second trailer.
        /// Values are stored only when the flag is "Y" and truck and trailer are non-empty. The
        /// route handler runs for any message with enough fields, so it also sees refusals. No
        /// reply is queued, and clearing sending lets the timer send the next record.
        /// </summary>
        private string ProcessRouteInfo(byte[] bytedata)
        {
            string payload = System.Text.Encoding.ASCII.GetString(bytedata, 1, bytedata.Length - 1);
            string[] arr = payload.Split('\t');
            string msg = "Invalid data length";
            if (arr.Length >= 5)
            {
                msg = "Resources not assigned, contact dispatch";
                if (arr[0] == YES && arr[2] != string.Empty && arr[3] != string.Empty)
                {
                    UserAppSettings.Default.AutoRoute = arr[1];
                    UserAppSettings.Default.AutoTruck = arr[2];
                    UserAppSettings.Default.AutoTrailer = arr[3];
                    UserAppSettings.Default.AutoTrailer2 = arr[4];
                    UserAppSettings.Default.Save();
                    msg = "Route found";
                }
                if (_routeHandler != null)
                    _parent.BeginInvoke(_routeHandler);
            }
            sending = false;
            return msg;
        }

        /// <summary>
        /// The payload after byte 0 holds newline-separated records, and each record's first
        /// character is its type. 'R' records only renumber an existing stop. All others describe a
        /// stop as tab fields, followed by its orders, each order's detail rows and each order's
        /// item rows, using counts inline. A stop that already exists is not inserted again, but
        /// every field is still read in order so the counts stay aligned. Returns all stop ids
        /// seen, comma separated.
        /// </summary>
        private string SaveStop(byte[] bytedata, bool adHoc, SqlStmt tStmt)
        {
            int ordCount = 0, itCount = 0, detCount = 0;
            SqlHelper tSql = new SqlHelper();
            string d = System.Text.Encoding.ASCII.GetString(bytedata, 1, bytedata.Length - 1);
            string[] lines = d.Split('\n');
            List<String> stopIds = new List<String>();
            bool exists = false;
            foreach (string s in lines)
            {
                string c = s[0].ToString(); // indicator for what type of data is following
                string[] arr = s.Split('\t');
                int incre = 0; // index
                // Format "R<stopId>\t<stopNum>". The stop row and its geofence entry are
                // renumbered together.
                if (c == "R")
                {
                    string stopId = arr[incre++].Substring(1);
                    stopIds.Add(stopId);
                    tStmt.ExecuteNonQuery(string.Format("UPDATE stops SET stop_num = {0} WHERE stop_id = {1}", Global.atoi(arr[incre]), Global.atoi(stopId)));
                    _gpsHandler.ReseqGeoInfo(Global.atoi(stopId), Global.atoi(arr[incre]));
                    continue;
                }
                Global._unplan.NotiLastStop = -1;
                tSql.Clear();
                tSql.Add("enroute_flag", false);
                tSql.Add("accept_flag", !adHoc);
                tSql.Add("complete", false);
                // Common Elements
                tSql.Add("route_num", UserAppSettings.Default.RouteNumber);
                // The first field starts with the type character, so Substring(1) leaves the
                // latitude.
                tSql.Add("latitude", Convert.ToSingle(arr[incre++].Substring(1)));
                tSql.Add("longitude", Convert.ToSingle(arr[incre++]));
                tSql.Add("cod_flag", arr[incre++] == YES);
                tSql.Add("cod_amount", Global.atod(arr[incre++]));
                tSql.Add("pay_method", 0);
                tSql.Add("check_number", string.Empty);
                tSql.Add("pay_in_full", false);
                tSql.Add("amt_received", 0);
                tSql.Add("trailer", arr[incre++]);
                tSql.Add("trailer2", arr[incre++]);          
                int stopRouteId = Global.atoi(arr[incre++]);
                // RouteId follows the last non-'E' stop in the payload.
                if (c != "E")
                {
                    UserAppSettings.Default.RouteId = stopRouteId;
                    UserAppSettings.Default.Save();
                }
                tSql.Add("stop_id", Global.atoi(arr[incre]).ToString(), false);
                stopIds.Add(arr[incre]);
                int sId = Global.atoi(arr[incre++]);
                tStmt.Execute("SELECT id FROM stops WHERE stop_id = " + sId.ToString());
                exists = tStmt.Read();
                int stopNum = Global.atoi(arr[incre++]);
                // Ad hoc stops are numbered after the highest existing stop, ignoring the 9999999
                // marker. For example, existing stops 1–7 give 8. On an empty table MAX is NULL
                // and the incoming number plus one is used. A result of zero or less becomes 999.
                if (adHoc)
                {
                    tStmt.Execute("SELECT MAX(stop_num) AS stopnum FROM stops WHERE stop_num <> 9999999");
                    if (tStmt.Read())
                    {
                        if (tStmt.IsDBNull("stopnum"))
                            stopNum++;
                        else
                            stopNum = (int)tStmt.fetchInt64("stopnum") + 1;
                    }
                    if (stopNum <= 0)
                        stopNum = 999;
                }
                // 'S' stops always take number 0. 'E' stops left at 0 take 9999999, which the ad
                // hoc MAX query skips.
                if (c == "S")
                    stopNum = 0;
                if (c == "E" && stopNum == 0)
                    stopNum = 9999999;
                tSql.Add("stop_type", c);
                tSql.Add("stop_num", stopNum);
                string custData = arr[incre++];
                string[] data = custData.Split('\x0c');
                tSql.Add("cust_code", data[0]);
                if (data.Length > 1)
                    tSql.Add("inComment", data[1].Replace("|", "\r\n"));
                else
                    tSql.Add("inComment", string.Empty);
                tSql.Add("contact", arr[incre++]);
                tSql.Add("name", arr[incre++]);
                tSql.Add("address", arr[incre++]);
                tSql.Add("address2", arr[incre++]);
                tSql.Add("city", arr[incre++]);
                tSql.Add("prov", arr[incre++]);
                tSql.Add("postal", arr[incre++]);
                tSql.Add("phone", arr[incre++]);
                tSql.Add("comment", string.Empty);
                tSql.Add("damage", string.Empty);
                // Times come as "HH:mm", so each stored value carries today's date. A malformed
                // time throws and ends the whole save.
                DateTime timedata = System.DateTime.ParseExact(arr[incre++], "HH:mm", null);
                tSql.Add("open_time", timedata);
                timedata = System.DateTime.ParseExact(arr[incre++], "HH:mm", null);
                tSql.Add("close_time", timedata);
                timedata = System.DateTime.ParseExact(arr[incre++], "HH:mm", null);
                tSql.Add("sched_arr", timedata);
                timedata = System.DateTime.ParseExact(arr[incre++], "HH:mm", null);
                tSql.Add("sched_dep", timedata);
                tSql.Add("receivers", arr[incre++]);
                string geofence = arr[incre++];
                tSql.Add("geofence", geofence);
                tSql.Add("reqsignature", arr[incre++] == YES);
                tSql.Add("allow_minutes", Global.atoi(arr[incre++]));
                tSql.Add("any_danger", false);
                int stopIndex = -1;
                // stopIndex stays -1 for existing stops. Rows built for their orders are then used
                // only to consume fields, because every insert below is skipped.
                if (!exists)
                {
                    string insert = tSql.BuildInsert("INSERT INTO stops");
                    tStmt.ExecuteNonQuery(insert);
                    tStmt.Execute("SELECT id FROM stops WHERE stop_id = " + sId.ToString());
                    tStmt.Read();
                    stopIndex = tStmt.fetchInt("id");
                }
                // Orders
                int ordersProcessed = Global.atoi(arr[incre++]);
                ordCount += ordersProcessed;
                bool stopDanger = false;
                for (int so = 0; so < ordersProcessed; so++)
                {
                    tSql.Clear();
                    tSql.Add("stop_id", stopIndex);
                    string ord = arr[incre++].ToUpper();
                    tSql.Add("order_num", ord);
                    tSql.Add("weight", Global.atod(arr[incre++]));
                    tSql.Add("volume", Global.atod(arr[incre++]));
                    tSql.Add("pieces", Convert.ToInt32(Global.atod(arr[incre++])));
                    tSql.Add("commentx", arr[incre++]);
                    tSql.Add("weight_uofm", arr[incre++]);
                    tSql.Add("size_uofm", arr[incre++]);
                    tSql.Add("st_code", arr[incre++]);
                    tSql.Add("st_contact", arr[incre++]);
                    tSql.Add("st_name", arr[incre++]);
                    tSql.Add("st_address1", arr[incre++]);
                    tSql.Add("st_address2", arr[incre++]);
                    tSql.Add("st_city", arr[incre++]);
                    tSql.Add("st_prov", arr[incre++]);
                    tSql.Add("st_postal", arr[incre++]);
                    tSql.Add("st_phone", arr[incre++]);
                    tSql.Add("decl_value", Global.atod(arr[incre++]));
                    bool ordDanger = arr[incre++] == YES;
                    if (ordDanger)
                    {
                        stopDanger = true;
                        tSql.Add("danger", ordDanger);
                    }
                    tSql.Add("skids", arr[incre++]);
                    tSql.Add("commodity", arr[incre++]);
                    tSql.Add("mode", arr[incre++]);
                    tSql.Add("commtype", arr[incre++]);
                    tSql.Add("custprosticky", arr[incre++]);
                    tSql.Add("floor_space", arr[incre++]);
                    tSql.Add("host_id", Global.atoi(arr[incre++]));
                    tSql.Add("reqreturn", arr[incre++] == YES);
                    tSql.Add("reqcube", arr[incre++] == YES);
                    tSql.Add("reqpalletsealed", arr[incre++] == YES);
                    tSql.Add("reqdangerous", arr[incre++] == YES);
                    tSql.Add("tobeweighed", arr[incre++] == YES);
                    int ordIndex = -1;
                    if (!exists)
                    {
                        string insert = tSql.BuildInsert("INSERT INTO orders");
                        tStmt.ExecuteNonQuery(insert);
                        tStmt.Execute("SELECT ndx FROM orders WHERE stop_id = {0} and order_num = '{1}'", stopIndex, ord.Replace("'", "''"));
                        tStmt.Read();
                        ordIndex = tStmt.fetchInt("ndx");
                    }
                    // This count feeds the details table, tallied in detCount. The comment count
                    // below feeds the items table, tallied in itCount.
                    int itemsProcessed = Global.atoi(arr[incre++]);
                    detCount += itemsProcessed;
                    for (int si = 0; si < itemsProcessed; si++)
                    {
                        tSql.Clear();
                        tSql.Add("order_id", ordIndex);
                        tSql.Add("host_id", Global.atoi(arr[incre++]));
                        tSql.Add("pallet", Global.atoi(arr[incre++]));
                        tSql.Add("pallet_floor", Global.atod(arr[incre++]));
                        tSql.Add("pieces", Global.atoi(arr[incre++]));
                        tSql.Add("piece_type", arr[incre++]);
                        tSql.Add("weight", Global.atod(arr[incre++]));
                        tSql.Add("weight_type", arr[incre++]);
                        tSql.Add("temperature", Global.atod(arr[incre++]));
                        tSql.Add("temp_type", arr[incre++]);
                        tSql.Add("misc", Global.atod(arr[incre++]));
                        tSql.Add("misc_type", arr[incre++]);
                        tSql.Add("commodity", arr[incre++]);
                        if (!exists)
                        {
                            string insert = tSql.BuildInsert("INSERT INTO details");
                            tStmt.ExecuteNonQuery(insert);
                        }
                    }
                    int commentCount = Global.atoi(arr[incre++]);
                    itCount += commentCount;
                    for (int sk = 0; sk < commentCount; sk++)
                    {
                        tSql.Clear();
                        tSql.Add("order_id", ordIndex);
                        tSql.Add("item_type", arr[incre++]);
                        tSql.Add("damage", arr[incre++]);
                        tSql.Add("comments", arr[incre++]);
                        tSql.Add("item_code", arr[incre++]);
                        tSql.Add("pieces", Global.atoi(arr[incre++]));
                        // Skips seven fields of each item row that are not stored.
                        incre+=7;
                        bool itemDanger = arr[incre++] == YES;
                        if (itemDanger)
                        {
                            stopDanger = true;
                        }
                        tSql.Add("danger", itemDanger);
                        if (!exists)
                        {
                            string insert = tSql.BuildInsert("INSERT INTO items");
                            tStmt.ExecuteNonQuery(insert);
                        }
                    }
                    // stopDanger is never cleared inside a stop, so once any order or item is
                    // dangerous, the flag is written again after each later order.
                    if (stopDanger && !exists)
                    {
                        tStmt.ExecuteNonQuery("UPDATE stops SET any_danger = 1 WHERE id = {0}", stopIndex);
                    }
                }
                // Logs the counts for the stop just saved, then resets them so each log line
                // covers one stop.
                Global.log.Add("StopId {0} Orders {1} Items {2} Dets {3}", stopIds[stopIds.Count-1], ordCount, itCount, detCount);
                ordCount = itCount = detCount = 0;
            }
            tStmt.Close();
            if (ProvisionSettings.Default.RouteChangeNotification)
                ((FrmMain)_frmMain).RouteNotification = 2;
            string stopList = string.Join(",", stopIds.ToArray());
            stopIds.Clear();
            return stopList;
        }

        /// <summary>
        /// Messages under five bytes are ignored without a reply. For a new route ('R'),
        /// DeleteOnNewRoute clears the tables child-first: items, details, orders, then stops. A
        /// resequence ('s') keeps existing rows. Either way the 'r' reply returns the list of stop
        /// ids.
        /// </summary>
        private void ProcessStop(byte[] bytedata, bool reseqFlag)
        {
            if (bytedata.Length >= 5)
            {
                if (!reseqFlag)
                {
                    if (ProvisionSettings.Default.DeleteOnNewRoute)
                    {
                        DbFunc.DoSQL("DELETE FROM items");
                        DbFunc.DoSQL("DELETE FROM details");
                        DbFunc.DoSQL("DELETE FROM orders");
                        DbFunc.DoSQL("DELETE FROM stops");
                    }
                    InvokeRefreshList();
                }
                SqlStmt stmt = new SqlStmt();
                try
                {
                    string stopList = SaveStop(bytedata, false, stmt);
                    byte[] buf = new byte[3 + stopList.Length];
                    Global.HandHeldToBytes(buf, 0);
                    FileUtil.StringToBytes(buf, 3, stopList.Length, stopList);
                    sending = false;
                    PriorityMessage('r', buf);
                    InvokeRefreshList();
                }
                finally { stmt.Close(); }
            }
        }

        /// <summary>
        /// Stops are saved with accept_flag false and numbered after the existing stops. The 'e'
        /// reply carries their ids. The list is not refreshed here; the 'Y' response path in
        /// ProcessData does that.
        /// </summary>
        private void ProcessAdhoc(byte[] bytedata)
        {
            SqlStmt stmt = new SqlStmt();
            try
            {
                string stopList = SaveStop(bytedata, true, stmt);
                byte[] buf = new byte[3 + stopList.Length];
                Global.HandHeldToBytes(buf, 0);
                FileUtil.StringToBytes(buf, 3, stopList.Length, stopList);
                sending = false;
                PriorityMessage('e', buf);
            }
            finally { stmt.Close(); }
        }
    }
}
