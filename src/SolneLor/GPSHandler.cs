/*
 * Collects vehicle positions either from the built-in GPS, through its location and device-state
 * events, or by polling a Bluetooth tracker through a status-driven state machine, and packs them
 * into 'G' messages sent through FileUtil. Built-in fixes run through gps_LocationChanged,
 * UpdateData and GPSDataHandler, which decides when CollectGPSFix records a fix and when the
 * buffer is flushed. Tracker replies run through PollDevice into SaveData, which parses
 * fixed-length records into one packet. Both paths update the last position, LatNLong, moving and
 * running time and maximum speed, and both feed CheckGeoFence. CheckGeoFence raises stop
 * notifications for the stops loaded with ClearGeoInfo and AddGeoInfo. Open must run before
 * PollDevice, because it obtains the network and creates the poller.
 */
namespace SolneLor {

	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Windows.Forms;
	using System.IO;

	using SolneLor.Location;
	using Franson.BlueTools;
	using NorleRio;

	public class GPSHandler {

		/// <summary>
		/// PollDevice switches on these values. The normal order is Connect, then Service, then
		/// Poll. Poll falls back to Service after an empty read, or to Discovery after the recovery
		/// timeout. PromptUser is set by SaveTrucks and only logs until SetNewTruck, through
		/// SetAddress, returns the status to Connect.
		/// </summary>
		public enum StatusFlags {Idle=0, Connect=1, Service=2, Poll=3, Discovery=4, PromptUser=5};
		private Gps gps = new Gps();
		/// <summary>
		/// Holds up to six fixes for one message. The first fix takes 30 bytes: a 17-byte header
		/// plus 13 bytes of position. Each later fix takes 14 bytes, so six fixes use (6-1)*14+30 =
		/// 100 bytes.
		/// </summary>
		private byte[] gpsbuffer = new byte[256];
		private SolneLor.Location.GpsDeviceState device;
		private SolneLor.Location.GpsPosition position;
		/// <summary>
		/// Number of fixes currently packed in gpsbuffer. When it is zero, the next CollectGPSFix
		/// writes a new header.
		/// </summary>
		private int gpsSendCounter;
		/// <summary>
		/// Counts GPSDataHandler samples since the last flush. It paces the geofence check to every
		/// tenth sample and forces a flush once it reaches 120.
		/// </summary>
		private int gpsSendTimer;
		/// <summary>
		/// Samples since the last recorded fix or motion change. The motion test waits until it
		/// exceeds 5, and a value of zero makes the heading and distance checks skip that sample.
		/// </summary>
		private int gpsStopCounter;
		/// <summary>
		/// Counts consecutive samples past a speed threshold, so a change between moving and
		/// stopped needs two samples in a row.
		/// </summary>
		private int gpsMoveCounter;
		public double lastOdometer;
		private int lastHeading;
		private int gpsIdleTimer;
		/// <summary>
		/// Sum of per-sample speeds converted to metres per second. FlushGPSData adds it to the
		/// stored GPSOdometer.
		/// </summary>
		private double odom;
		/// <summary>
		/// Seconds spent moving that have not yet been added to RunningSeconds.
		/// </summary>
		private int running;
		/// <summary>
		/// Byte length of each record in the tracker reply that SaveData walks through.
		/// </summary>
		private const int RECLEN = 45;
		/// <summary>
		/// Taken when GPSDataHandler replaces or adds the single LatNLong entry.
		/// </summary>
		private object lockObj = new Object();
		public DateTime lastTime=DateTime.MinValue;
		public bool GPSError = true;
		private TimeSpan lastErrorTime = TimeSpan.Zero;
		private TimeSpan lastRead = TimeSpan.Zero;
		private TimeSpan lastDiscovery = TimeSpan.Zero;
		private TimeSpan lastMovingTime = TimeSpan.Zero;
		/// <summary>
		/// Decimation counter: only every third built-in sample updates LatNLong.
		/// </summary>
		private int llCount;
		private bool useInternal;
		private bool internalGpsOpen;
		/// <summary>
		/// Starts true and is set again by AddError, so SaveData logs "online" and sets the client
		/// fix only on the first good batch after an error.
		/// </summary>
		private bool errFlag = true;
		/// <summary>
		/// Set by every handled sample and cleared by each GPSOnLineCheck. If it is still false at
		/// the next check, no sample arrived in between.
		/// </summary>
		private bool gpsWatchDog;
		private Control parentForm;
		private byte[] gpsData = new byte[0];
		private RemoteDevice remoteDevice;
		private byte[] m_buffer = new byte[500];
		public float lastLong;
		public float lastLat;
		public bool newData;
		/// <summary>
		/// Stop ids that were AtStop or marked completed when ClearGeoInfo ran. They let AddGeoInfo
		/// rebuild the list without repeating arrivals or re-adding finished stops.
		/// </summary>
		private List<int> lastGeoStopIds = new List<int>();
		private List<int> completeGeoStopIds = new List<int>();

		private Address addr;
		/// <summary>
		/// Time of the last stored fix. Both packers use it to compute the one-byte seconds delta,
		/// and SaveData also uses it for interval filtering. The early default lets the first
		/// tracker record pass the interval test.
		/// </summary>
		public DateTime lastDate = new DateTime(2000, 1, 1);
		/// <summary>
		/// On the built-in path this holds one entry that is overwritten in place. SaveData clears
		/// it and appends every fourth kept record.
		/// </summary>
		private TList<NorleRio.LatLong> _LatNLong = new TList<NorleRio.LatLong>();
		private PollGPS pollGPS;
		
		private Client	_client;
		public	bool	PromptUser;
		public	bool	movingFlag;
		public	bool	gpsOnline;
		private	bool	_RequestDiscovery;
		private Manager manager;
		private Network m_network;
		private RemoteService currentService;
		public GPSHandler.StatusFlags GPSStatus = GPSHandler.StatusFlags.Connect;
		/// <summary>
		/// Filled by SaveTrucks with the unit and address pairs that the user is prompted to choose
		/// from.
		/// </summary>
		public List<TruckInfo> truckInfo = new List<TruckInfo>();
		private	TList<GeoInfo>	geoInfo = new TList<GeoInfo>();

		// Events
		private event DiscoveryEventHandler discoveryComplete;
		private event DiscoveryErrorHandler discoveryError;

		/// <summary>
		/// These explicit accessors keep the delegates in private fields, so PollDevice can tell
		/// whether anyone is subscribed and fall back to DeviceDiscoveryCompleted when no one is.
		/// </summary>
		public event DiscoveryEventHandler DiscoveryComplete {
			add {
				discoveryComplete = (DiscoveryEventHandler)Delegate.Combine(discoveryComplete, value);
			}
			remove {
				discoveryComplete = (DiscoveryEventHandler)Delegate.Remove(discoveryComplete, value);
			}
		}

		public event DiscoveryErrorHandler DiscoveryError {
			add {
				discoveryError = (DiscoveryErrorHandler)Delegate.Combine(discoveryError, value);
			}
			remove {
				discoveryError = (DiscoveryErrorHandler)Delegate.Remove(discoveryError, value);
			}
		}

		/// <summary>
		/// Changing mode first closes the old setup without disposing the manager. In built-in mode
		/// the sample counters are reset, and the event handlers are attached only once, guarded by
		/// internalGpsOpen. The poller and network are created once in either mode. A failure to
		/// get the manager or its first network is rethrown as NotSupportedException.
		/// </summary>
		public void Open(bool UseInternal, Client client) {

			if (UseInternal != useInternal)
				Close(false);

			this._client = client;
			this.useInternal = UseInternal;
			
			if (UseInternal == true) {
				gpsOnline = false; 
				gpsSendCounter = 0;
				gpsSendTimer = 0;
				gpsIdleTimer = 0;
				gpsStopCounter=0;
				gpsMoveCounter=0;

				if (!internalGpsOpen) {
					internalGpsOpen = true;
					gps.DeviceStateChanged += new DeviceStateChangedEventHandler(gps_DeviceStateChanged);
					gps.LocationChanged += new LocationChangedEventHandler(gps_LocationChanged);
					gps.Open();

				}
				UserAppSettings.Default.BTAddress = String.Empty;
			} 
			if (pollGPS == null) {
				NorleRio.Global.IBT_On();
				License lic = new License();
				lic.LicenseKey = "YOUR-BLUETOOLS-LICENSE-KEY";
				// for the polling timer 
				lastRead = TimeSpan.FromTicks(DateTime.Now.Ticks);
				lastDiscovery = lastRead;
				try {
					if (manager == null)
						manager = Manager.GetManager();
					
					this.m_network = manager.Networks[0];
				} catch( Exception err ) {
					throw new NotSupportedException("Franson problem " + err.Message );
				}
				pollGPS = new PollGPS(this);
			} 
		}
		/// <summary>
		/// Stores the newest position and re-evaluates it. The device-state handler below does the
		/// same, so a state change also rechecks the current position.
		/// </summary>
		protected void gps_LocationChanged(object sender, LocationChangedEventArgs args) {

			position = args.Position;
			UpdateData();
		}

		protected void gps_DeviceStateChanged(object sender, DeviceStateChangedEventArgs args) {

            device = args.DeviceState;
			UpdateData();
        }

		/// <summary>
		/// Watchdog step meant to be called periodically. It marks the built-in GPS offline when no
		/// sample was handled since the previous call, and logs only on the change from online to
		/// offline.
		/// </summary>
		public void GPSOnLineCheck() {

			if (UserAppSettings.Default.LoggedIn && useInternal) {
				
				if (!gpsWatchDog) {
					if (gpsOnline) {
						NorleRio.Global.log.Add("GPS: Internal is OFFLINE!");
					}
					gpsOnline=false;
				}
				gpsWatchDog = false;
			}
		}

		/// <summary>
		/// The snapshot has to be taken before the list is cleared. Call this first, then
		/// AddGeoInfo for each stop, then SortGeoInfo.
		/// </summary>
		public void ClearGeoInfo() {

			lastGeoStopIds.Clear();
			completeGeoStopIds.Clear();

			foreach (GeoInfo gi in geoInfo) {
				if (gi.AtStop) 
					lastGeoStopIds.Add(gi.StopId);
				if (gi.MarkedCompleted) 
					completeGeoStopIds.Add(gi.StopId);
			}
			geoInfo.Clear();
		}

		/// <summary>
		/// Stops with a blank geofence and stops already completed are skipped; geofence must be
		/// non-null because it is trimmed. A stop that was AtStop before the clear comes back
		/// AtStop, so no second arriving notice is sent for it.
		/// </summary>
		public void AddGeoInfo(int stopId, int stopSeq, string code, string name, string geofence) {

			if (geofence.Trim().Length > 0)
				if (!completeGeoStopIds.Exists(delegate(int i) { return i == stopId; } ) )
					geoInfo.Add(new GeoInfo(stopId,stopSeq, code, name, geofence, lastGeoStopIds.Exists(delegate(int i){ return i == stopId;})));
		}

		/// <summary>
		/// Orders stops by ascending StopSeq.
		/// </summary>
		public void SortGeoInfo() {

			geoInfo.Sort(
				delegate(GeoInfo x, GeoInfo y) {
					return x.StopSeq.CompareTo(y.StopSeq);
					}
				);
		}

		/// <summary>
		/// Only the first matching stop is changed. The loop ends right after the sort, so it never
		/// continues over the reordered list.
		/// </summary>
		public void ReseqGeoInfo(int stopId, int stopSeq) {

			foreach (GeoInfo gi in geoInfo)
				if (gi.StopId == stopId) {
					gi.StopSeq = stopSeq;
					SortGeoInfo();
					break;
				}
		}

		/// <summary>
		/// Returns null when no stop has that id.
		/// </summary>
		public GeoInfo FindGeoInfo(int stopId) {
			GeoInfo ret = null;

			foreach (GeoInfo gi in geoInfo)
				if (gi.StopId == stopId) {
					ret = gi;
					break;
				}
			return ret;
		}

		/// <summary>
		/// Byte 0 is skipped, and the rest is read as tab-separated pairs of unit number then
		/// address, so "A\tB\tC\tD" gives two trucks. An odd token count throws on the last pair
		/// and ends in the catch, with the pairs already added left in truckInfo.
		/// </summary>
		public void SaveTrucks(byte[] bytedata) {

			try {
				string s = System.Text.Encoding.ASCII.GetString(bytedata, 1, bytedata.Length-1);
				string[] tokens = s.Split('\t');

				if (tokens.Length >= 2) {
					truckInfo.Clear();
					for (int i = 0; i < tokens.Length; i += 2)
						truckInfo.Add(new TruckInfo(tokens[i], tokens[i+1]));
					Global.log.Add("BT: Prompt for truck");
					GPSStatus = GPSHandler.StatusFlags.PromptUser;
					PromptUser = true;
					
				} else {
					Global.log.Add("BT: No matching trucks found");
					GPSStatus = GPSHandler.StatusFlags.Service;
				}

			} catch (Exception err) {
				AddError("BT: Save excp " + err.Message);
				GPSStatus = GPSHandler.StatusFlags.Service;
			}
		}

		/// <summary>
		/// Stores the chosen unit and points the poller at its address, which also resets the
		/// status to Connect. The message body is the 3-byte handheld header followed by the unit
		/// number in ASCII.
		/// </summary>
		public void SetNewTruck(TruckInfo truck) {
			
			NorleRio.Global.log.Add(String.Format("BT: Changed to {0} addr {1}", truck.UnitNum, truck.BTAddress));
			UserAppSettings.Default.TruckNumber = truck.UnitNum;
			SetAddress(truck.BTAddress);

			// tell the PD
			byte[] b = new byte[3 + truck.UnitNum.Length];
			Global.HandHeldToBytes(b, 0);
			FileUtil fileUtil = FileUtil.NewFileUtil(true);
			
			FileUtil.StringToBytes(b, 3, truck.UnitNum.Length, truck.UnitNum);
			fileUtil.Add('t', 11, b);
			fileUtil.Close(); // just send the message
		}

		/// <summary>
		/// Runs in two passes. First it checks stops already AtStop for departure or a missing
		/// arrival, then it checks the other stops for entry. A change needs more than
		/// GeoFenceTolerance consecutive samples on the new side; with a tolerance of 2, the third
		/// sample in a row triggers it. SampleCount goes back to 0 whenever a sample lands on the
		/// old side.
		/// </summary>
		private void CheckGeoFence(double lat, double lon) {
		
			List<GeoInfo> ignoreList = new List<GeoInfo>();

			// just cleared of stop, clean up there because we were at site but too far away
			// this was causing problems with overlapping geofences, this
			// prevents this 
			foreach (GeoInfo gi in geoInfo) {
				if (gi.AtStop) {
					if (!gi.PointInPolygon(lat, lon)) {  
						// Leaving clears AtStop for every stop with the same SiteCode, because
						// stops sharing a site share one fence.
						if (++gi.SampleCount > ProvisionSettings.Default.GeoFenceTolerance) {
							gi.SampleCount = 0;  
							Global.log.Add(String.Format("GEO: Clear at stop {0}", gi.StopId) );
	
							gi.AtStop = false;
							int stopId = gi.StopId;
							foreach (GeoInfo gi2 in geoInfo) {
								if (gi2.SiteCode == gi.SiteCode) {
									gi2.AtStop = false;
									// If the stop reported as completed is at this site, the
									// departure notice is sent under its id instead.
									if (gi2.StopId == Global._unplan.CompletedStop) 
										stopId = gi2.StopId; 
									// if who we just left didn't have a notification set
									// or we left an incomplete stop, add the notification
									// to the list, to ignore if we're entering another stop
									if (gi2.StopId == Global._unplan.CompletedStop || gi2.MarkedCompleted)
										ignoreList.Add(gi2);
								}
							}
							Client.SendNotification(stopId, NotificationEvents.Departing, 
								String.Format("Driver {0}, leaving: {1}", UserAppSettings.Default.DriverName, gi.SiteName));

							// in case arrived wasn't set
							if (!gi.MarkedCompleted) {
								Client.SendNotification(stopId, NotificationEvents.Skipped, 
									String.Format("Driver {0}, left incomplete: {1}", UserAppSettings.Default.DriverName, gi.SiteName));
							}
						}
					} else {
						// Inside the fence again, so the departure count restarts and the
						// no-arrival timeout is checked instead, measured from gi.arrivedSpan.
						gi.SampleCount = 0;
						if (ProvisionSettings.Default.NoArrivalTimeout > 0) {
							TimeSpan now = TimeSpan.FromTicks(DateTime.Now.Ticks);
							if (now.Subtract(gi.arrivedSpan).TotalMinutes > ProvisionSettings.Default.NoArrivalTimeout) {
								if (!gi.TimedOut) {
									// TimedOut is set on every stop at the site, so each site
									// sends at most one late-arrival notice.
									gi.TimedOut = true;
									
									// set all with same location code it's all the same customer
									foreach (GeoInfo gi2 in geoInfo) {
										if (!gi2.TimedOut)
											if (gi2.SiteCode == gi.SiteCode)
												gi2.TimedOut = true;
									}
									
									if (!gi.MarkedArrived) {
										Client.SendNotification(gi.StopId, NotificationEvents.Timeout, 
												String.Format("Driver {0}, late setting arrived: {1}", UserAppSettings.Default.DriverName, gi.SiteName));
									}
								}
							}
						}
					}
				}
			} // foreach

			// remove anything in the ignoreList from the collection because the
			// driver left and didn't mark it arrived or completed
			foreach (GeoInfo gi in ignoreList) {
				// Removal happens after the loop rather than inside it, so the collection is not
				// changed while it is being enumerated.
				if (geoInfo.Remove(gi))
					Global.log.Add(String.Format("GEO: Stop {0} Removed", gi.StopId));
				else
					Global.log.Add(String.Format("GEO: Failed to remove {0}!", gi.StopId));
			}

			// next look for any new coords we've entered
			foreach (GeoInfo gi in geoInfo) {
				if (!gi.AtStop) {

					// set at stop, if we're in the geoFence
					if (gi.PointInPolygon(lat, lon)) {
						// The assignment inside the condition is deliberate: AtStop becomes the
						// result of the tolerance test, and the branch runs only when it becomes
						// true.
						if (gi.AtStop = (++gi.SampleCount > ProvisionSettings.Default.GeoFenceTolerance)) {

							Global.log.Add(String.Format("GEO: Set at stop {0}", gi.StopId) );

							// once we're found at a stop, set everything in that fence
							// to the same status, so we can handle more than one stop inside
							// a single geoFence
							foreach (GeoInfo gi2 in geoInfo) {
								// Marking the other stops at the site as AtStop makes this loop
								// skip them later, so only one arriving notice is sent per fence
								// entry.
								if (!gi2.AtStop) 
								{
									if (gi2.SiteCode == gi.SiteCode) 
									{
										gi2.AtStop = true;
									}
								}
							}

							Client.SendNotification(gi.StopId, NotificationEvents.Arriving, 
								String.Format("Driver {0}, entering: {1}", UserAppSettings.Default.DriverName, gi.SiteName));
						}
					} else 
						gi.SampleCount = 0;
				}
			}
		}

		/// <summary>
		/// Runs for each valid built-in fix while logged in. It feeds the watchdog, odometer,
		/// LatNLong and geofence. It then records a fix with CollectGPSFix on a start or stop of
		/// motion, a turn, enough distance moved, or idle time. Each recording resets
		/// gpsStopCounter to 0, which makes the later checks skip that sample.
		/// </summary>
		private void GPSDataHandler() {
			gpsWatchDog = true;
			if (!gpsOnline) {
				gpsOnline = true;
				NorleRio.Global.log.Add("GPS: Internal is Online");
			}

			odom += position.Speed * 0.5144444444; // knots to meters/sec

			// The first sample seeds the last position and heading, so the distance and turn
			// checks do not compare against zero.
			if (lastLat == 0) {
				lastLat = (float)position.Latitude;
				lastLong = (float)position.Longitude;
				lastHeading = (int)position.Heading;
				lastTime = position.Time;
			}

			if (--llCount <=0) {
				llCount = 3;
			
				NorleRio.LatLong latlong = new NorleRio.LatLong(position.Latitude, position.Longitude, position.Time);

				lock(lockObj) {
					if (_LatNLong.Count > 0) 
						_LatNLong[0] = latlong;
					else
						_LatNLong.Add(latlong);
				}
				newData = true;
			}
			if ((gpsSendTimer % 10) == 0) 
				CheckGeoFence(position.Latitude, position.Longitude);

			gpsSendTimer++;
			// Speed is in knots. Moving starts after two consecutive samples above 7, and stopping
			// needs two consecutive samples at or below 3. The moving interval is added to running
			// when motion stops.
			if (gpsStopCounter > 5) {
				if (!movingFlag) {
					if (position.Speed > 7.0f) {
						if (gpsMoveCounter > 0) {
							lastMovingTime = TimeSpan.FromTicks(position.Time.Ticks);
							movingFlag = true;
							CollectGPSFix(true, false);
							gpsStopCounter = 0;
							gpsMoveCounter = 0;
						} else 
							gpsMoveCounter++;
					} else 
						gpsMoveCounter = 0;
				} else {
					if (position.Speed <= 3.0f) {
						if (gpsMoveCounter > 0) {
							TimeSpan stop = TimeSpan.FromTicks(position.Time.Ticks);
							double secs = stop.Subtract(lastMovingTime).TotalSeconds;
							running += (int)secs;
							movingFlag = false;
							CollectGPSFix(false, true);
							gpsStopCounter = 0;
							gpsMoveCounter = 0;
						} else 
							gpsMoveCounter++;
					} else 
						gpsMoveCounter = 0;
				}
			} else 
				gpsStopCounter++;
			
			// Bearing changed by more than the configured angle while moving,
			// probably a turn so send the GPS location. This helps with more accurate routelines.
			if ( gpsStopCounter > 0 && ProvisionSettings.Default.GPSAngle > 0 && position.Speed >= 3.0) {
				// The heading difference is folded into the range 0 to 180. For example, a last
				// heading of 350 and a current heading of 10 give 340, which becomes 20.
				int heading = lastHeading - (int)position.Heading;
				if (heading < 0) 
					heading = -heading;
				if (heading > 180)
					heading = 360 - heading;
				if (heading > ProvisionSettings.Default.GPSAngle) {
					CollectGPSFix(false, false);
					gpsStopCounter = 0;
				}
			}
			
			// if we didn't move far enough and we are using the idle counter, 
			// only send once the idle time has passed, otherwise send the info
			if (gpsStopCounter > 0) {
				// With no sample distance set, every sample past the motion gate is recorded.
				// Otherwise a sample is recorded once the distance from the last recorded fix
				// reaches the limit, or after GPSIdle samples without moving that far.
				if ( ProvisionSettings.Default.GPSSampleDistance > 0) {
					double dist = globe.distance(lastLat, lastLong, position.Latitude, position.Longitude);
					if (dist >= ProvisionSettings.Default.GPSSampleDistance) {
						CollectGPSFix(false, false);
						return;
					} else {
						if (ProvisionSettings.Default.GPSIdle > 0) {
							if (++gpsIdleTimer >= ProvisionSettings.Default.GPSIdle) {
								CollectGPSFix(false, false);
								return; // just leave
							}
						}
					}
				} else 
					CollectGPSFix(false, false);
			}
		}

		/// <summary>
		/// Copies the fix into gpsbuffer and makes it the new reference position. The first fix
		/// writes a header: handheld id and route id (7 bytes), time (6 bytes) and odometer (4
		/// bytes), so the position starts at byte 17. Later fixes start at 30+(n-1)*14 with a
		/// one-byte seconds delta since the previous fix.
		/// </summary>
		private void CollectGPSFix(bool moveBit, bool stopBit) {
			int	pos = 0;
			lastLat = (float)position.Latitude;
			lastLong = (float)position.Longitude;
			lastHeading = (int)position.Heading;
			lastTime = position.Time;
			gpsIdleTimer = 0;
			if (gpsSendCounter == 0) {
				Global.HandHeldToBytes(gpsbuffer, 0); // routeId | devId
				FileUtil.Int32ToBytes(gpsbuffer, 3, UserAppSettings.Default.RouteId);
				pos = 7;
				FileUtil.DateTimeToBytes(gpsbuffer, pos, position.Time);
				pos += 6;
				if (useInternal)
					FileUtil.FloatToBytes(gpsbuffer, pos, (float)(UserAppSettings.Default.GPSOdometer / 1000));
				else 
					FileUtil.FloatToBytes(gpsbuffer, pos, (float)lastOdometer);
				pos += 4;
			} else {
				TimeSpan current = TimeSpan.FromTicks(position.Time.Ticks);
				TimeSpan l =  TimeSpan.FromTicks(lastDate.Ticks);
				double secs = current.Subtract(l).TotalSeconds;
				pos = ((gpsSendCounter - 1) * 14) + 30;
				gpsbuffer[pos++] = (byte)secs;
			}
			lastDate = position.Time;

			FileUtil.FloatToBytes(gpsbuffer, pos, (float)position.Longitude);
			pos += 4;
			FileUtil.FloatToBytes(gpsbuffer, pos, (float)position.Latitude);
			pos += 4;
			FileUtil.FloatToBytes(gpsbuffer, pos, position.Heading);
			pos += 4;
			// Converts knots to miles per hour and truncates, so 50 knots becomes 57.
			int speed = (int)(position.Speed * 1.15077945);
			gpsbuffer[pos++] = (byte)speed;
			gpsSendCounter++;

			int currMax = UserAppSettings.Default.MaxSpeed;
			if (speed > currMax)
				UserAppSettings.Default.MaxSpeed = speed;

			// pack several fixes into one message, or send when the timer runs out
			if (gpsSendCounter >= 6 || gpsSendTimer >= 120) {
				FlushGPSData();
			}
		}

		/// <summary>
		/// Acts only in built-in mode with at least one buffered fix. Running time and odometer are
		/// committed to settings before sending. Resetting both counters makes the next fix start a
		/// new header and restarts the geofence and 120-sample pacing.
		/// </summary>
		public void FlushGPSData() {
			
			if (useInternal) {
				if (gpsSendCounter > 0) {
					if (running > 0) {
						UserAppSettings.Default.RunningSeconds += running;
						running = 0;
					}
					if (odom > 0) {
						UserAppSettings.Default.GPSOdometer += odom;
						odom = 0;
					}
					FileUtil fileUtil = FileUtil.NewFileUtil();
					fileUtil.Add('G', 6, gpsbuffer, ((gpsSendCounter - 1) * 14) + 30);
					fileUtil.Close();
					gpsSendCounter = 0;
					gpsSendTimer = 0;
				}
			} 
		}


		/// <summary>
		/// Events are ignored while the GPS is closed. A device or service state error clears the
		/// client fix through AddError. A complete fix (latitude, longitude, time and speed all
		/// valid) sets the client fix again even when not logged in, but only a logged-in session
		/// passes it on to GPSDataHandler.
		/// </summary>
		private void UpdateData() {
			
			if (gps.Opened == false)
				return;
			
			if (device != null) {
				if (device.DeviceState != GpsServiceState.On)
					AddError("GPS: Device state error: " + device.DeviceState);

				if  (device.ServiceState != GpsServiceState.On)
					AddError("GPS: Service state error: " + device.ServiceState);
			}

			if (position != null) {
				if (position.LatitudeValid && position.LongitudeValid && position.TimeValid && position.SpeedValid) {
					if (NorleRio.UserAppSettings.Default.LoggedIn)
						GPSDataHandler();
					// update client status 
					if (!_client.GPSFix) 
						_client.GPSFix = true;

				} else {
					if (_client.GPSFix)
						_client.GPSFix = false;
				}

			} else {
				if (_client.GPSFix)
					_client.GPSFix = false;
			}
		}

		public TList<NorleRio.LatLong> LatNLong {
			get { return _LatNLong; }
		}
		
		public bool UsingInternalGPS {
			get { return useInternal; }
		}

		/// <summary>
		/// The manager is disposed only when asked and only if a poller existed. The handlers are
		/// removed with new delegate instances, which works because delegates with the same target
		/// and method compare equal.
		/// </summary>
		public void Close(bool disposeManager) {
			
			if (pollGPS != null) {
				pollGPS.ShutDown();
				pollGPS = null;
				if (disposeManager)
					Manager.GetManager().Dispose();
			} 
			if (internalGpsOpen) {
				gps.Close();
				gps.DeviceStateChanged -= new DeviceStateChangedEventHandler(gps_DeviceStateChanged);
				gps.LocationChanged -= new LocationChangedEventHandler(gps_LocationChanged);
				internalGpsOpen = false;
			}

		}

		
		/// <summary>
		/// Expects at least 14 characters and takes six two-character pairs starting at index 2.
		/// For example, "0x001122334455" gives "(00:11:22:33:44:55)" for the Address and
		/// "00.11.22.33.44.55" for the settings. Dropping currentService forces PollDevice to
		/// reconnect the service.
		/// </summary>
		public void SetAddress(string s) {
			string bracketed = "(";
			string dotted = String.Empty;
			for (int i = 2; i < 14; i += 2) {
				if (i != 2)
					dotted += ".";
				dotted += s.Substring(i, 2);
				bracketed += s.Substring(i, 2);
				if (i < 12) {
					bracketed += ":";
				} else {
					bracketed += ")";
				}
			}

			addr = new Address(bracketed);
			UserAppSettings.Default.BTAddress = dotted;

			GPSStatus = GPSHandler.StatusFlags.Connect;
			currentService = null;
		}

		public Control ParentForm {
			get { return parentForm; }
			set { parentForm = value; }
		}

		/// <summary>
		/// Returns only the milliseconds part (0 to 999) of the elapsed time, not the total.
		/// </summary>
		private int CalcMilliseconds(TimeSpan ts) {
			TimeSpan now = new TimeSpan(System.DateTime.Now.Ticks);
			return now.Subtract(ts).Milliseconds;
		}

		/// <summary>
		/// Performs one step of the Bluetooth state machine per call. A failed connect or service
		/// step logs the error and keeps the same status, so the next call retries it.
		/// </summary>
		public void PollDevice() {

			switch(GPSStatus) {
				case StatusFlags.Connect: {
					Global.log.Add("BT: Conn to " + UserAppSettings.Default.BTAddress);
					try {
					 	remoteDevice = m_network.ConnectDevice(addr, "TRACKER");
						GPSStatus = GPSHandler.StatusFlags.Service;
						Global.GPSCheck = 2;
					} catch (Exception ex) {
						AddError("BT: Connect err: " + ex.Message);
					}
				}
				break;
				// look for MobileMapper 50H
				case StatusFlags.Service: {
					try {
						if (currentService == null) {
							currentService = remoteDevice.ConnectService(1, "Serial Port" );
							Global.log.Add("BT: RemoteService setup");
						}
						GPSStatus = GPSHandler.StatusFlags.Poll;
						Global.GPSCheck = 2;
					} catch (Exception ex) {
						AddError("BT: Service err: " + ex.Message);
					}
				}
				break;

				// Sends the request, then reads chunks until Read returns 0 or throws. Any
				// exception in the inner loop, including end of stream or a timeout, ends reading
				// and hands the collected bytes to SaveData. An empty read also returns to Service
				// and reaches SaveData with zero length.
				case GPSHandler.StatusFlags.Poll: {
					List<byte[]> bytes = new List<byte[]>();
   					int size = 0;

					try {
						ServiceStream stream = currentService.Stream;
						ASCIIEncoding enc = new ASCIIEncoding();
						byte[] buf = enc.GetBytes("TPG-RTPosition-175\0NS;dly=0;nr=120\0");
						
						stream.Write(buf, 0, buf.Length);
   						stream.Flush();

						bool stop = false;
						// read until the stream times out or the tracker hangs up
						while (!stop) {
							try {
								int i = stream.Read(m_buffer, 0, m_buffer.Length);
								if (i == 0)
									throw new EndOfStreamException();
								byte[] b = new byte[i];
								Array.Copy(m_buffer,b,i);
								size += i;
								bytes.Add(b);
							} catch {
								if (size == 0) {
									NorleRio.Global.log.Add("BT: No data read");
									GPSStatus = GPSHandler.StatusFlags.Service;
								} else 
									lastRead = TimeSpan.FromTicks(DateTime.Now.Ticks);
								
								int dst = 0;
								gpsData = new byte[size];
								foreach (byte[] b in bytes) {
									Array.Copy(b, 0, gpsData, dst, b.Length);
									dst += b.Length;
								}
								bytes.Clear();
								stream.Close();
								SaveData();
								stop = true; // done!
							}
						}
					} catch (Exception ex2) {
						// Reached when the stream itself fails. Discovery starts only when no good
						// read happened for more than BTRecoveryMin minutes, BTDiscoveryMin is
						// positive, and the last discovery is older than BTDiscoveryMin.
						if (_client.GPSFix)
							AddError("BT: Write err: " + ex2.Message);
						TimeSpan now = TimeSpan.FromTicks(DateTime.Now.Ticks);
						TimeSpan recovery = now.Subtract(lastRead);
						if (recovery.TotalMinutes > ProvisionSettings.Default.BTRecoveryMin) {
							// clean up and do discovery, in case BT turn off and turned back on...
							if (ProvisionSettings.Default.BTDiscoveryMin > 0) {
								TimeSpan current = TimeSpan.FromTicks(DateTime.Now.Ticks);
								if (current.Subtract(lastDiscovery).TotalMinutes > ProvisionSettings.Default.BTDiscoveryMin)
									GPSStatus = GPSHandler.StatusFlags.Discovery;
							}
						} 

					}
				} 
				break;

				case GPSHandler.StatusFlags.Discovery: {
					try {
						lastDiscovery = TimeSpan.FromTicks(DateTime.Now.Ticks);
						NorleRio.Global.log.Add("BT: Start Discover");
						m_network.DiscoverDevices();
						// With a parent form, subscribers run on its UI thread through
						// BeginInvoke; without one they run synchronously. Only the fallback with
						// no subscribers changes GPSStatus here, so with subscribers this method
						// leaves the status at Discovery.
						if (discoveryComplete != null) {
							if (ParentForm != null) {
								ParentForm.BeginInvoke(discoveryComplete, this, m_network.Devices);
							} else {
								discoveryComplete(this, m_network.Devices);
							}
						} else {
							DeviceDiscoveryCompleted(m_network.Devices);
						}
					} catch (Exception ex) {
						AddError("BT: DiscoverDevices err: " + ex.Message);
						if (discoveryError != null) {
							if (ParentForm != null) {
								ParentForm.BeginInvoke(discoveryError, this, ex.Message);
							} else {
								discoveryError(this, ex.Message);
							} 
						}
					}
				}
				break;

				case StatusFlags.PromptUser: {
					NorleRio.Global.log.Add("BT: Waiting for user");
				} 
				break;
			} //switch
		}

		/// <summary>
		/// Reads six bytes: years after 2000, month, day, hour, minute, second. ok is true only
		/// when the year byte, month and day are nonzero and the constructor accepts the values.
		/// Otherwise a default or partly valid date is returned with ok false.
		/// </summary>
		private DateTime GetDateFromBuf(byte[] buf, int pos, out bool ok) {
			int yr = buf[pos]+ 2000;
			ok = false;
			
			if (yr != 2000 && buf[pos+1] > 0 && buf[pos+2] > 0)
				ok = true;


			DateTime d = new DateTime();

			try {
				d = new DateTime(yr, buf[pos+1], buf[pos+2],
				buf[pos+3], buf[pos+4], buf[pos+5]);
			} catch {
				ok = false;
			}

			return d;
		}

		/// <summary>
		/// Besides logging, this clears the client fix and sets errFlag, so the next good SaveData
		/// logs the return to online.
		/// </summary>
		private void AddError(string mess) {
			if (_client.GPSFix)
				_client.GPSFix = false;
			errFlag = true;
			GPSError = true;
			NorleRio.Global.log.Add( mess );
		}
		/// <summary>
		/// Formats each byte as two hex digits followed by a space, so two bytes give "0A 1F ".
		/// </summary>
		private string ByteArrayToString(byte[] abData, int pos, int length) {
			StringBuilder sb = new StringBuilder(length * 3); // increment by 3 for each byte
			for (int i = 0; i < length; i++)
				sb.Append(String.Format("{0:X2} ", abData[pos++]));
			return sb.ToString();
		}

		
		/// <summary>
		/// Walks the reply in RECLEN-byte records; trailing bytes shorter than a record are
		/// ignored, and a record not starting with 'R','T' stops the walk. Records are dropped if
		/// their date is invalid, their longitude bytes are all zero, or they come less than
		/// GPSInterval seconds after the last kept one. The packet has a 7-byte header, a first
		/// record of 23 bytes (date, odometer, position, heading and speed), and 14 bytes per later
		/// record. Three kept records make 7+23+14+14 = 58 bytes.
		/// </summary>
		private void SaveData() {
			int pos = 0; // start of buffer
			int slen = 7;
			
			bool b;
			byte[] packet = new byte[slen];
			TimeSpan now = TimeSpan.FromTicks(DateTime.Now.Ticks);
			int i = 0;
			Global.HandHeldToBytes(packet, 0);
			FileUtil.Int32ToBytes(packet,3, UserAppSettings.Default.RouteId);
			int gpsInterval = ProvisionSettings.Default.GPSInterval;
			DateTime date;
			int interval;
			int llLimit=0, maxSpeed=0;
			_LatNLong.Clear();

			running = 0;

			while (pos + RECLEN <= gpsData.Length) {
			
				if (gpsData[pos] != 'R' || gpsData[pos+1] != 'T') {
					AddError("BT: Corrupt data from device");
					break;
				}

					date = GetDateFromBuf(gpsData, pos+34, out b);
					if (b) {
						if (gpsData[pos + 15] != 0 || gpsData[pos+16] != 0 || gpsData[pos+17] != 0 || gpsData[pos+18] != 0) {
							TimeSpan c1 = TimeSpan.FromTicks(date.Ticks);
							TimeSpan px = TimeSpan.FromTicks(lastDate.Ticks);
							double seconds = c1.Subtract(px).TotalSeconds; 
							interval = (int)seconds;
							if (interval >= gpsInterval) {
								lastDate = date;
								int len;
								// A packet still at header length means this is the first kept
								// record, so it gets the full date and odometer instead of a
								// seconds delta.
								if (packet.Length <= slen)
									len = 23;
								else
									len = 14;
								byte[] newpacket = new byte[len];
								int p2 = 0;

								if (packet.Length <= slen) {
									//datetime
									Array.Copy(gpsData, pos + 34, newpacket,0,p2+=6);
									
									// odometer
									float odo = BitConverter.ToSingle(gpsData, pos+23);
									// An odometer reading of 0.5 or less is replaced by
									// Global.LastOdometer. The first usable reading also sets
									// StartOdometer if none is stored yet.
									if (odo > 0.5f) { // otherwise the reading is not usable
										lastOdometer = odo;
										if (UserAppSettings.Default.StartOdometer < 0.5)
											UserAppSettings.Default.StartOdometer = lastOdometer;
									} else 
										odo = Global.LastOdometer;
									FileUtil.FloatToBytes(newpacket, p2, odo);

									p2 += 4;
								} else {
									newpacket[p2] = (byte)seconds;
									p2++;
								}
								// copy longitude/latitude/bearing
								try {
									lastLong = BitConverter.ToSingle(gpsData, pos + 15);
									lastLat = BitConverter.ToSingle(gpsData, pos + 19);
									lastTime = date;
									if (llLimit-- <= 0) {
										llLimit = 3;
										NorleRio.LatLong latLong = new LatLong(lastLat, lastLong, date );
										_LatNLong.Add(latLong);
									}
								} catch {}

 								Array.Copy(gpsData, pos + 15, newpacket, p2,8);
								p2 += 8;
								// copy heading
								Array.Copy(gpsData, pos + 27, newpacket, p2, 4);
								
								// add speed
								int mph = gpsData[pos+33];
								
								newpacket[p2+4] = (byte)mph;
								if (mph > maxSpeed)
									maxSpeed = mph;

								// Motion here is taken from the record's speed byte. A zero after
								// moving adds the moving interval, measured on record times, to
								// running.
								if (movingFlag) {
									if (mph == 0) {
										movingFlag = false;
										TimeSpan ts0 = TimeSpan.FromTicks(lastDate.Ticks);
										running += (int)ts0.Subtract(lastMovingTime).TotalSeconds;
									}
								} else
									if (mph > 0) {
										lastMovingTime = TimeSpan.FromTicks(lastDate.Ticks);
										movingFlag = true;
									}

								

								// The packet grows by reallocating and copying for every kept
								// record.
								byte[] last = (byte[])packet.Clone();
								packet = new byte[last.Length + newpacket.Length];
							
								Array.Copy(last, packet, last.Length);
						
								Array.Copy(newpacket, 0, packet, last.Length,len);
								
								i++;
							} // gps interval
						} // <> 0
					} //date
				pos += RECLEN;
			}

			// The batch is sent and the geofence and max speed updated only if at least one record
			// was kept; otherwise an invalid-data error is logged.
			if (i > 0) {				
				// clear error, we're online
				if (errFlag) {
					NorleRio.Global.log.Add("BT: GPS is online");
					_client.GPSFix = true;
					errFlag = false;
				}
						
				GPSError = false;
				FileUtil fileUtil = FileUtil.NewFileUtil();
				fileUtil.Add('G', 6, packet);
				fileUtil.Close();

				CheckGeoFence(lastLat, lastLong);

				int currMax = UserAppSettings.Default.MaxSpeed;
				if (maxSpeed > currMax)
					UserAppSettings.Default.MaxSpeed = maxSpeed;

				// Still moving at the end of the batch, so time up to the current UTC clock is
				// added now. lastMovingTime moves forward so the next batch does not count that
				// time again.
				if (movingFlag) {
					TimeSpan ts0 = TimeSpan.FromTicks(System.DateTime.UtcNow.Ticks);
					double sec = ts0.Subtract(lastMovingTime).TotalSeconds;
					running += (int)sec;
					lastMovingTime = ts0;
				}
				if (running > 0)
					UserAppSettings.Default.RunningSeconds += running;

				newData = true;
			} else {
				AddError(String.Format("BT: Invalid Data, Len {0}", gpsData.Length));
			}

			NorleRio.Global.GPSCheck = 60;
		}
		
		/// <summary>
		/// Collects the discovered devices whose address starts with the fixed prefix into a
		/// tab-separated list, and stops at the configured address. If that address is not found
		/// and the list is not empty, the list is sent as a priority 'N' message so another device
		/// can be chosen. The status returns to Service in every case.
		/// </summary>
		private void DeviceDiscoveryCompleted(Device[] devices) {
			bool foundMM50Serial = false;
			NorleRio.Global.GPSCheck = 60;
		
			GPSStatus = GPSHandler.StatusFlags.Service;
			
			string s = String.Empty;
			foreach (Device device in devices) {
				string s2 = Global.GetAsciiBTAddress(device);
				if (s2.StartsWith("0x00A096")) {
					// build a tab separated string of mobile mapper devices
					if (s != String.Empty)
						s += "\t";
					s += s2;
					if (device.Address.Equals(addr)) {
						foundMM50Serial = true;
						break;
					}
				}
			}
			
			if (!foundMM50Serial) {
				if (s != String.Empty) {
					NorleRio.Global.log.Add("BT: Discovered incorrect device");
					byte[] aB = new byte[3 + s.Length];
						
					Global.HandHeldToBytes(aB, 0);
					FileUtil.StringToBytes(aB, 3, s.Length, s);
					_client.PriorityMessage('N', aB);
					NorleRio.Global.log.Add( String.Format("BT: Sent List {0}", s) );
				} else 
					NorleRio.Global.log.Add("BT: No devices discovered");
			}
		}
	}
}
