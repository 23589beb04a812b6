/*
 * Drives the main handheld screen for a delivery route: stops are read from the local stops and
 * orders tables into three filtered lists (Delivery, Pickup, Both), with optional Panic and
 * Consolidate tabs beside them. The constructor builds the lists and filter combos, and
 * FrmMain_Load takes a lock file, starts the timers and runs LogOutOfSystem, which shows the
 * login. After that a one-second tmrMain tick raises popups and copies GPS data into Global, with
 * _notiBits recording which popups are open so at most one of each kind shows. Driver actions
 * update the stops table, queue outgoing records through FileUtil, and then call RefreshList to
 * redraw the current tab.
 */
namespace SolneLor
{
	using System;
	using System.IO;
	using System.Text;
	using System.Drawing;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using NorleRio;
	using Intermec.DataCollection;

	public class FrmMain : System.Windows.Forms.Form
	{
		#region Global Variables
		#region Constants
		/// <summary>
		/// One bit per popup form; SetNotificationBits and ResetNotificationBits combine them in
		/// _notiBits, and ReactivatePopup checks them in this order, Notice first.
		/// </summary>
		public const int NtNotice   = 0x01;
		public const int NtMesg     = 0x02;
		public const int NtUnplan   = 0x04;
		public const int NtBT		= 0x08;
		#endregion

		#region Globals/Forms
		public GPSHandler gpsHandler;
		private frmNotice frmnotice = new frmNotice();
		public  frmMesg frmmesg = new frmMesg();
		private frmUnplanned frmunplanned = new frmUnplanned();
    private frmBTNotify frmbtnotify = new frmBTNotify();
    public List<string> newMessages = new List<string>();
		#endregion

		#region Globals/Data 
		/// <summary>
		/// Mask of popups now open; the tick raises a popup of a kind only while its bit is clear,
		/// and the bit is cleared when that popup raises Notify.
		/// </summary>
		private int _notiBits = 0;
		#endregion

		#region Globals/Timer
		/// <summary>
		/// Counted down once per tmrMain tick (1000 ms); the GPS pass runs when the value read is 0
		/// or less and resets it to 10, so from 10 it takes 11 ticks, about 11 seconds, between
		/// passes.
		/// </summary>
		private int gpsTick = 10;  // N seconds
		/// <summary>
		/// Counted down only inside the GPS pass; it first reads 0 on the 61st pass, which is when
		/// ViewDistanceCheck and the arrival-time update begin to run.
		/// </summary>
		private int viewTick = 60; // N seconds
		/// <summary>
		/// Starts true and is recomputed by RefreshList and mnuConsOpen_Click; LogOutOfSystem uses
		/// it to decide on the reason prompt, and RefreshList uses it to enable Log Off.
		/// </summary>
		bool AllStopsComplete = true;
    private System.Threading.TimerCallback timerDelegate;
		#endregion

		#region Globals/AdHoc
		private AdHoc adHoc;
		#endregion

		GetPickups getp = new GetPickups();
		public Client _client;

    #region Globals/stops
    /// <summary>
    /// Rebuilt by each RefreshList when a distance filter is chosen: one entry per incomplete stop,
    /// flagged with whether it was within range then; ViewDistanceCheck compares the current
    /// position against these flags.
    /// </summary>
    TList<LatLongFlag> latlongs = new TList<LatLongFlag>();
    #endregion

    #region Globals/RouteInfo
    /// <summary>
    /// A nonzero value requests a notice on the next tick: 1 gives "Stop Cancelled", any other
    /// nonzero value "Route Changed"; the tick sets it back to 0.
    /// </summary>
    public int RouteNotification;
		#endregion

		#region Globals/Others
    /// <summary>
    /// Held open for the life of the form so a second copy cannot lock the same file;
    /// FrmMain_Closed closes it.
    /// </summary>
    FileStream onceFs;
    CommChecker commChecker = new CommChecker();
    /// <summary>
    /// Runs commChecker.CommEvent every 100 ms on a thread-pool thread, not the UI thread;
    /// commChecker is also handed the timer itself.
    /// </summary>
    private System.Threading.Timer commTimer;
    private object timerState;    // Globals/Timer callback info
    BarCode bc = new BarCode();
    /// <summary>
    /// Backing field for PreTripFlag; set it through the property so the button texts follow the
    /// value.
    /// </summary>
    bool mPreTripFlag = false;
    #endregion

    #region Globals/ListViews
    private ListViewSP listViewDel;
    private ListViewSP listViewPick;
    private ListViewSP listViewBoth;
    #endregion

    #region Globals/Consolidate
    /// <summary>
    /// Point where the pointer went down in either consolidate list; the move handlers measure drag
    /// distance from its Y.
    /// </summary>
    private int custX;
    private int custY;
    /// <summary>
    /// draggingFrom and draggingTo mark a drag that began in lstStopsAll or lstStopsCons, and
    /// dragIndexFrom and dragIndexTo hold the item selected when it began.
    /// </summary>
    private bool draggingFrom;
    private bool draggingTo;
    private int dragIndexFrom;
    private int dragIndexTo;
    /// <summary>
    /// True once the Consolidate tab has built its lists; it stops later visits from rebuilding
    /// them and discarding a pending group.
    /// </summary>
    private bool OnConsolidateTab;
    /// <summary>
    /// Position of the Consolidate tab in tabMain with all five tabs present; FrmMain_Load lowers
    /// it by one for each tab removed ahead of it, e.g. no Panic and no Delivery tab gives 2, and
    /// tabMain_SelectedIndexChanged uses it to return to that tab.
    /// </summary>
    private int ConsolidateTabIndex = 4;
    #endregion
    #endregion

    #region Controls
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.Timer tmrMain;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem menuUnplannedStop;
    private System.Windows.Forms.MenuItem menuItem6;
    private System.Windows.Forms.Label lblTime;
    private System.Windows.Forms.Button btnStop;
    private System.Windows.Forms.Button btnStop2;
    private System.Windows.Forms.Button btnStop3;
    private System.Windows.Forms.Label lblView;
    private System.Windows.Forms.MenuItem menuRequestRoute;
    private System.Windows.Forms.MenuItem menuItem7;
    private System.Windows.Forms.TextBox lblRoute;
    private System.Windows.Forms.TextBox lblRoute2;
    private System.Windows.Forms.TextBox lblRoute3;
    private System.Windows.Forms.Label lblIMEI;
    private System.Windows.Forms.Label lblIMEI2;
    private System.Windows.Forms.Label lblIMEI3;
    private System.Windows.Forms.MenuItem menuPickup;
    private System.Windows.Forms.Panel pnlAdHoc;
    private System.Windows.Forms.Label lblPickupRequest;
    private System.Windows.Forms.Label lblAHWgt;
    private System.Windows.Forms.Label lblAHPhone;
    private System.Windows.Forms.Label lblAHCity;
    private System.Windows.Forms.Label lblAHAddress;
    private System.Windows.Forms.Label lblAHName;
    private System.Windows.Forms.Label lblAHCustomer;
    private System.Windows.Forms.Label lblAHVol;
    private System.Windows.Forms.Label lblAHPcs;
    private System.Windows.Forms.Button btnAHReject;
    private System.Windows.Forms.TextBox txtAHReason;
    private System.Windows.Forms.Label lblAHReas;
    private System.Windows.Forms.Button btnAHAccept;
    private System.Windows.Forms.Label lblAHVolume;
    private System.Windows.Forms.Label lblAHPieces;
    private System.Windows.Forms.Label lblAHWeight;
    private System.Windows.Forms.Label lblAHStatus;
    private System.Windows.Forms.TabControl tabMain;
    private System.Windows.Forms.TabPage tabDelivery;
    private System.Windows.Forms.TabPage tabPickup;
    private System.Windows.Forms.TabPage tabBoth;
    private System.Windows.Forms.Button btnEnRoute;
    private System.Windows.Forms.Button btnEnRoute1;
    private System.Windows.Forms.Button btnEnRoute2;
    private System.Windows.Forms.ContextMenu contextMenu;
    private System.Windows.Forms.MenuItem menuEnroute;
    private System.Windows.Forms.MenuItem menuLogOff;
    private System.Windows.Forms.MenuItem menuItem2;
    private OpenNETCF.Windows.Forms.StatusBarEx stsBar;
    private System.Windows.Forms.TabPage tabPanic;
    private System.Windows.Forms.TextBox txtPanicMessage;
    private System.Windows.Forms.Button btnPanic;
    private System.Windows.Forms.Label lblOptMessage;
    public System.Windows.Forms.Label lblTruck;
    public System.Windows.Forms.Label lblTruck2;
    public System.Windows.Forms.Label lblTruck3;
    private System.Windows.Forms.MenuItem menuArrived;
    private System.Windows.Forms.TabPage tabConsolidate;
    private NorleRio.ListViewCust lstStopsCons;
    private NorleRio.ListViewCust lstStopsAll;
    private System.Windows.Forms.ContextMenu mnuConsolidate;
    private System.Windows.Forms.MenuItem mnuConsOpen;
    private System.Windows.Forms.MenuItem mnuUnconsolidate;
    private System.Windows.Forms.MenuItem mnuUnconslidateSingle;
    private System.Windows.Forms.Label lblManifestP;
    private System.Windows.Forms.ComboBox cboViewP;
    private System.Windows.Forms.Label lblManifestB;
    private System.Windows.Forms.ComboBox cboViewB;
    private System.Windows.Forms.Label lblManifestD;
    private System.Windows.Forms.ComboBox cboView;
    private System.Windows.Forms.MenuItem mnuEnrouteCons;
    private System.Windows.Forms.MenuItem mnuArrivedCons;
    #endregion

		#region Init
		/// <summary>
		/// Builds the controls and the three stop lists; FrmMain_Load finishes startup once the
		/// form loads.
		/// </summary>
		public FrmMain()
		{
			// Must run first, since every control touched below, including stsBar, the tab pages
			// and the menus, is created here.
			InitializeComponent();
      try
      {
        // Any exception from this call is swallowed, so construction continues whatever it throws.
        NorleRio.Global.DisableGestures(IntPtr.Zero, NorleRio.Global.TGF_GID_ALL, NorleRio.Global.TGF_SCOPE_PROCESS);
      }
      catch
      {
      }
			// Loaded before the lists are built and applied to this form by FormClass.Populate as
			// the constructor's last step.
			NorleRio.Global.formClass = FormClass.Load();
      // Each popup's Notify clears that popup's bit in _notiBits, which lets the tick raise the
      // next popup of that kind.
      this.frmnotice.Notify += new EventHandler(NoticeProc);
      this.frmmesg.Notify += new EventHandler(MesgProc);
      this.frmbtnotify.Notify += new EventHandler(TruckChangeProc);
      this.frmunplanned.Notify += new EventHandler(UnplanProc);
      this.frmunplanned.frmMain = this;

			//
			// Make a panel to use as the status bar.
			//
			OpenNETCF.Windows.Forms.StatusBarPanel panel1 = new OpenNETCF.Windows.Forms.StatusBarPanel();
			// The first panel is 300 wide on a 640-pixel-high screen and 150 otherwise; the second
			// below is 200 or 100, so both double on the larger screen.
			this.stsBar.Panels.Add(panel1);

			// Change the width
			if (Screen.PrimaryScreen.Bounds.Height == 640)
				panel1.Width = 300;
			else
				panel1.Width = 150;

			panel1.Text = string.Empty;

			OpenNETCF.Windows.Forms.StatusBarPanel panel2 = new OpenNETCF.Windows.Forms.StatusBarPanel();
			this.stsBar.Panels.Add(panel2);
			if (Screen.PrimaryScreen.Bounds.Height == 640)
				panel2.Width = 200;
			else
				panel2.Width = 100;
			panel2.Text = string.Empty;

			// Zero means no GPS reading yet; menuPickup_Click treats TimeSpan.Zero as no recent
			// position and shows the pickup setup screen.
			NorleRio.Global.lastGPS = new TimeSpan(0L);

			// Start the ListView shenanigans
			SizeF sf = this.CurrentAutoScaleDimensions;
			// The 640-high layout uses about twice the offset and size of the other, e.g. 470 by
			// 302 against 235 by 151.
			bool vga = Screen.PrimaryScreen.Bounds.Height == 640;
			Rectangle rect;
			if (vga)
				rect = new Rectangle(6, 40, 470, 302);
			else
				rect = new Rectangle(3, 24, 235, 151);

			// All three lists share the same bounds, the same context menu and the same
			// double-click handler, which opens the selected stop as the Open button does.
			this.listViewDel = new ListViewSP(vga);
			this.listViewDel.Bounds = rect;
			this.listViewDel.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			this.listViewDel.ContextMenu = this.contextMenu;
			this.listViewDel.Initialize();
			this.tabDelivery.Controls.Add(this.listViewDel);

			this.listViewPick = new ListViewSP(vga);
			this.listViewPick.Bounds = rect;
			this.listViewPick.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			this.listViewPick.ContextMenu = this.contextMenu;
			this.listViewPick.Initialize();
			this.tabPickup.Controls.Add(this.listViewPick);

			this.listViewBoth = new ListViewSP(vga);
			this.listViewBoth.Bounds = rect;
			this.listViewBoth.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			this.listViewBoth.ContextMenu = this.contextMenu;
			this.listViewBoth.Initialize();
			this.tabBoth.Controls.Add(this.listViewBoth);
			// End ListView shenanigans
			btnEnRoute.Visible = NorleRio.ProvisionSettings.Default.ButtonEnrouteVisible;
			btnEnRoute1.Visible = NorleRio.ProvisionSettings.Default.ButtonEnrouteVisible;
			btnEnRoute2.Visible = NorleRio.ProvisionSettings.Default.ButtonEnrouteVisible;
      // When the Enroute button is hidden its menu entries are removed too, so no route to
      // btnEnRoute_Click is left; ShowArrived below does the same for Arrived.
      if (!NorleRio.ProvisionSettings.Default.ButtonEnrouteVisible)
      {
        this.mnuConsolidate.MenuItems.Remove(mnuEnrouteCons);
        this.contextMenu.MenuItems.Remove(this.menuEnroute);
      }
      if (!NorleRio.ProvisionSettings.Default.ShowArrived)
      {
        this.mnuConsolidate.MenuItems.Remove(mnuArrivedCons);
        this.contextMenu.MenuItems.Remove(this.menuArrived);
      }
			// All three combos get the same items in the same order, which lets the change
			// handlers copy one index to the others and lets RefreshList filter on cboViewP alone.
			LoadManifestCombo(cboView);
			LoadManifestCombo(cboViewP);
			LoadManifestCombo(cboViewB);
			FormClass.Populate(NorleRio.Global.formClass, this);
		}

    /// <summary>
    /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. A'B becomes
    /// A''B; null gives an empty string.
    /// </summary>
    private static string SqlQuote(string value)
    {
      return value == null ? string.Empty : value.Replace("'", "''");
    }

    /// <summary>
    /// Index 0 shows all stops, 1 incomplete ones, 2 and 3 incomplete stops within 2 or 10 km;
    /// RefreshList and ViewDistanceCheck test these indexes by number. With HideDistanceFilter only
    /// 0 and 1 exist, so DefaultManifestFilter must then be 0 or 1, since FrmMain_Load assigns it
    /// as SelectedIndex.
    /// </summary>
    private void LoadManifestCombo(ComboBox view)
    {
      view.Items.Clear();
      view.Items.Add("All Stops");
      view.Items.Add("Incomplete Stops");
      if (!ProvisionSettings.Default.HideDistanceFilter)
      {
        view.Items.Add("Stops within 2 km");
        view.Items.Add("Stops within 10 km");
      }
    }

    /// <summary>
    /// Handles a scan on the main screen: while a pre-trip inspection is pending the scan opens
    /// that inspection, on the Consolidate tab it moves the scanned order's stop into the group,
    /// and on the other tabs it opens the delivery screen for that order's stop.
    /// </summary>
    private void BarcodeRead(object sender, BarcodeReadEventArgs bre)
    {
      if (!NorleRio.ProvisionSettings.Default.AllowBarCodeScanMain)
        return;

      if (this.PreTripFlag == true)
      {
        using (frmTripInspection TI = new frmTripInspection())
        {
          TI.PreTrip = true;
          if (TI.ShowDialog() == DialogResult.OK)
          {
            this.PreTripFlag = false;
          }
        }
      }
      else
      {
        string orderNum = bre.strDataBuffer.Trim();
        bool success;
        // lstStopsAll is searched first and the first stop whose order numbers include the scan is
        // moved into the group. If the order is already in lstStopsCons nothing happens and no
        // message shows; a scan found in neither list is reported as not found.
        if (this.tabMain.TabPages[this.tabMain.SelectedIndex] == this.tabConsolidate)
        {
          success = false;
          for (int ix = 0; ix < this.lstStopsAll.Items.Count; ix++)
          {
            if (Array.IndexOf(this.lstStopsAll.Items[ix].OrderNums, orderNum) >= 0)
            {
              MoveTo(ix);
              success = true;
              break;
            }
          }
          if (!success)
          {
            for (int ix = 0; ix < this.lstStopsCons.Items.Count; ix++)
            {
              if (Array.IndexOf(this.lstStopsCons.Items[ix].OrderNums, orderNum) >= 0)
              {
                success = true;
                break;
              }
            }
            if (!success)
            {
              MessageBox.Show(String.Format("Order Number '{0}' not found", orderNum), "No Stop to Consolidate");
              return;
            }
          }
        }
        else
        {
          NorleRio.SqlStmt stmt = new NorleRio.SqlStmt();
          // Only the first orders row for this order number is used; its stop_id picks the stop.
          stmt.Execute("SELECT * FROM orders WHERE order_num = '" + SqlQuote(orderNum) + "'");
          if (stmt.Read())
          {
            int stopId = stmt.fetchInt("stop_id");
            int recId = -1;
            bool stopsFinished = true;
            // Restricted to the current route and that stop id, with pickup stops ('P' or 'p')
            // left out, so scanning a pickup order ends in "No matching Stops found".
            string sql = "SELECT * FROM stops WHERE route_num = '" + SqlQuote(UserAppSettings.Default.RouteNumber) + "' AND ";
            sql += "id = " + stopId.ToString() + " AND stop_type <> 'P' AND stop_type <> 'p'";
            stmt.Execute(sql + " ORDER BY stop_num");
            while (stmt.Read())
            {
              recId = stmt.fetchInt("id");
              // The loop ends at the first incomplete row; its coordinates are appended to
              // Global._unplan.latnlongs and recId keeps that row's id.
              if (!stmt.fetchBool("complete"))
              {
                stopsFinished = false;
                LatLong latlong = new LatLong(stmt.fetchDouble("latitude"), stmt.fetchDouble("longitude"));
                NorleRio.Global._unplan.latnlongs.Add(latlong);
                break;
              }
            }
            stmt.Close();
            // Three outcomes: a matching incomplete stop opens frmDelivery; a matching stop whose
            // rows are all complete shows "Stop already completed"; no row at all (recId still -1)
            // shows "No matching Stops found".
            if (recId > -1 && !stopsFinished)
            {
              using (frmDelivery frm = new frmDelivery())
              {
                frm.client = this._client;
                frm.StopId = recId;
                frm.ShowDialog();
              }
              // Redraws the current tab so colours and flags changed in the delivery screen show.
              this.RefreshList(null, null);
            }
            else
            {
              if (recId > -1)
              {
                if (stopsFinished)
                {
                  MessageBox.Show("Stop already completed", "No Stop to display");
                  return;
                }
              }
              MessageBox.Show("No matching Stops found", "No Stop to display");
            }
          }
          else
          {
            stmt.Close();
            MessageBox.Show(String.Format("Order Number '{0}' not found", orderNum), "No Stop to display");
          }
        }
      }
    }

    /// <summary>
    /// Adds lstStopsAll item ndx to the group. With an empty group RefreshConsStops rebuilds both
    /// lists with that stop alone in the group and only stops of its type left in lstStopsAll, so
    /// the first stop picked fixes the group's type; otherwise the item is moved across directly.
    /// </summary>
    private void MoveTo(int ndx)
    {
      if (this.lstStopsCons.Items.Count == 0)
      {
        this.RefreshConsStops(this.lstStopsAll.Items[ndx].StopType, this.lstStopsAll.Items[ndx].StopId);
      }
      else
      {
        this.lstStopsCons.Items.Add(this.lstStopsAll.Items[ndx]);
        this.lstStopsCons.Refresh();
        this.lstStopsAll.Items.RemoveAt(ndx);
        // Clears the selection, which still pointed at the removed position.
        this.lstStopsAll.SelectedIndex = -1;
        this.lstStopsAll.Refresh();
      }
    }

    /// <summary>
    /// Returns group item ndx to lstStopsAll. An item marked enroute or arrived loses both marks,
    /// its id leaves Global._unplan.ArrivedStops and its enroute_flag is reset in the stops table.
    /// If it is the group's last item, RefreshConsStops(All, -1) rebuilds the full list of all
    /// types with an empty group, so the next stop picked may be of any type.
    /// </summary>
    private void MoveFrom(int ndx)
    {
      if (this.lstStopsCons.Items[ndx].EnrouteFlag || this.lstStopsCons.Items[ndx].ArrivedFlag)
      {
        this.lstStopsCons.Items[ndx].ArrivedFlag = false;
        this.lstStopsCons.Items[ndx].EnrouteFlag = false;
        NorleRio.Global._unplan.ArrivedStops.Remove(this.lstStopsCons.Items[ndx].StopId);
        NorleRio.SqlStmt stmt = new NorleRio.SqlStmt();
        stmt.ExecuteNonQuery("UPDATE stops SET enroute_flag = 0 WHERE id = {0}", this.lstStopsCons.Items[ndx].StopId);
        stmt.Close();
      }
      if (this.lstStopsCons.Items.Count <= 1)
      {
        this.RefreshConsStops(ViewStopType.All, -1);
      }
      else
      {
        this.lstStopsAll.Items.Add(this.lstStopsCons.Items[ndx]);
        this.lstStopsAll.Refresh();
        this.lstStopsCons.Items.RemoveAt(ndx);
        this.lstStopsCons.SelectedIndex = -1;
        this.lstStopsCons.Refresh();
      }
    }

		/// <summary>
		/// The setter ORs the value into the mask, so it adds bits rather than replacing them: with
		/// NtNotice set, assigning NtMesg gives 0x03. It flags the client and makes the LED blink
		/// unless the value is exactly NtUnplan.
		/// </summary>
		public int SetNotificationBits 
		{
			get { return _notiBits; }
			set 
			{
				_notiBits |= value;
				_client.NotificationMsg = true;
				if (value != NtUnplan)
					Global.SetLedStatus = Global.LEDStatus.BLINK;
			}
		}

		/// <summary>
		/// The setter clears only the given bits; the client flag and LED go off once no bit is
		/// left, e.g. 0x03 with NtNotice cleared leaves 0x02 and the LED keeps blinking.
		/// </summary>
		public int ResetNotificationBits 
		{
			get { return _notiBits; }
			set 
			{
				_notiBits &= ~value;
				if (_notiBits == 0)
				{
					_client.NotificationMsg = false;
					Global.SetLedStatus = Global.LEDStatus.OFF;
				}
			}
		}

		/// <summary>
		/// Startup order matters: the client needs the status bar, adHoc, gpsHandler and this form,
		/// and commChecker needs the client before commTimer starts calling it.
		/// </summary>
		private void FrmMain_Load(object sender, System.EventArgs e)
		{
			adHoc       = new AdHoc(pnlAdHoc, tabMain);

			gpsHandler  = new GPSHandler();
			_client     = new Client(stsBar, getp, adHoc, gpsHandler, this);
			_client.RefreshHandler = new EventHandler(RefreshListGeo);
			commChecker.client = _client;

			bool startOK;
			try
			{
				// The lock file is opened with FileShare.None and locked (Mono enforces only the
				// lock between processes), and stays so until the form closes. A second copy of
				// the app fails to lock it and exits through the else branch.
				onceFs = new FileStream(@"\program files\solnelor\lock.txt", FileMode.Create, FileAccess.Write, FileShare.None);
				onceFs.Lock(0, 0);
				startOK = true; 
			}
			catch 
			{
				startOK = false;
			}

			if (startOK == true)
			{
				// Modal, so tmrMain and commTimer start only after the splash closes.
				using (frmSplash frmsplash = new frmSplash())
				{
					frmsplash.ShowDialog();
				}

				tmrMain.Enabled = true;
        this.timerDelegate = new System.Threading.TimerCallback(commChecker.CommEvent);
        // Both the first call and the period are 100 ms.
        this.commTimer = new System.Threading.Timer(this.timerDelegate, this.timerState, 100, 100);
        commChecker.timer = this.commTimer;

				// Both login flags are cleared and saved before LogOutOfSystem(false), which skips
				// the log-off summary steps and goes straight to the login dialog; if that login
				// is cancelled the application exit is started from there.
				NorleRio.UserAppSettings.Default.LoggedIn = false;
				NorleRio.UserAppSettings.Default.DriverLoggedIn = false;
        NorleRio.UserAppSettings.Default.Save();
				gpsHandler.FlushGPSData();
        LogOutOfSystem(false);

        if (NorleRio.ProvisionSettings.Default.AllowBarCodeScanMain)
        {
          // The reader is set up once here; FrmMain_Activated and FrmMain_Deactivate start and
          // stop reading as the form gains and loses focus.
          bc.InitReader(new BarcodeReadEventHandler(BarcodeRead));
        }
        if (!ProvisionSettings.Default.EnablePanicButton)
        {
          // Removing a tab shifts the tabs after it, so ConsolidateTabIndex drops by one for each
          // tab removed ahead of Consolidate; the same happens for Delivery and Pickup below.
          this.tabMain.Controls.Remove(this.tabPanic);
          ConsolidateTabIndex--;
        }
        if (!ProvisionSettings.Default.EnableConsolidateTab)
          this.tabMain.Controls.Remove(this.tabConsolidate);

        string manufacturer, model, revision, imei, subscriberId;
        // The IMEI is read from the phone and shown, prefixed "UA ", on all three list tabs.
        TAPI.PhoneInfo.Get(out manufacturer, out model, out revision, out imei, out subscriberId);

        lblIMEI.Visible = true;
        lblIMEI2.Visible = true;
        lblIMEI3.Visible = true;
        lblIMEI.Text = "UA " + imei;
        lblIMEI2.Text = "UA " + imei;
        lblIMEI3.Text = "UA " + imei;

				// Writes route and truck to the labels and refreshes the list, then RefreshListGeo
				// also refreshes geo data and the Consolidate lists.
				UpdateTruckNRoute();
				RefreshListGeo(null, null);
        // Restores the saved column width of the consolidate lists; lstStopsAll_ColumnWidthChanged
        // stores it back.
        this.lstStopsAll.LeftColumn = NorleRio.UserAppSettings.Default.ConsColumn;
        this.lstStopsCons.LeftColumn = NorleRio.UserAppSettings.Default.ConsColumn;
        // When Delivery is removed, SelectedIndex 0 moves to the next tab and cboView is left
        // unset. Setting cboViewP or cboViewB fires its handler, which copies the index into
        // cboView, whose handler refreshes the list.
        if (NorleRio.ProvisionSettings.Default.HideDeliveryTab)
				{
					this.tabMain.Controls.Remove(tabDelivery);
					ConsolidateTabIndex--;
					this.tabMain.SelectedIndex = 0;
				}
				else
				{
					cboView.SelectedIndex = NorleRio.ProvisionSettings.Default.DefaultManifestFilter;
				}
				if (NorleRio.ProvisionSettings.Default.HidePickupTab)
				{
					this.tabMain.Controls.Remove(tabPickup);
					ConsolidateTabIndex--;
					this.tabMain.SelectedIndex = 0;
				}
				else
				{
					cboViewP.SelectedIndex = NorleRio.ProvisionSettings.Default.DefaultManifestFilter;
				}
				cboViewB.SelectedIndex = NorleRio.ProvisionSettings.Default.DefaultManifestFilter;
			}
			else
			{
				// Reached when the lock file could not be opened or locked.
				gpsHandler.Close(true);
				Environment.Exit(0);
			}
		}

		/// <summary>
		/// Each list tab carries its own route and truck labels, so all are set from the settings;
		/// RefreshList then redraws the current tab.
		/// </summary>
		void UpdateTruckNRoute()
		{
			this.lblRoute.Text = "ROUTE " + NorleRio.UserAppSettings.Default.RouteNumber;
			this.lblTruck.Text = "TRUCK "  + NorleRio.UserAppSettings.Default.TruckNumber;
			this.lblRoute2.Text = this.lblRoute.Text;
			this.lblRoute3.Text = this.lblRoute.Text;
			this.lblTruck2.Text = this.lblTruck.Text;
			this.lblTruck3.Text = this.lblTruck.Text;
			RefreshList(null, null);
		}
		#endregion
			
		#region Mail
		/// <summary>
		/// Returns true when the oldest 'M' record in the outgoing store is more than 30 seconds
		/// old, e.g. a record from 12:00:00 checked at 12:00:45 gives 45 seconds. While
		/// Global.MailCheckFlag is set it returns false at once; the tick sets that flag after
		/// showing the failure notice. Records are read only when an out*.txt file exists in the
		/// messages folder.
		/// </summary>
		bool MailError()
		{
			bool ret = false;
			if (NorleRio.Global.MailCheckFlag == false)
			{
				string fileNameIP = "out*.txt";
				string outboxPath = NorleRio.FileUtil.ApplicationPath()+"\\messages\\";
				ArrayList ipFiles = NorleRio.Global.GetItemList(outboxPath, fileNameIP, true, 0);
				if (ipFiles.Count > 0)
				{
					NorleRio.FileUtil fu_ip = NorleRio.FileUtil.NewFileUtil();
					// Starts at MaxValue so the loop keeps the earliest time; if no 'M' record is
					// found it stays MaxValue and the result is false.
					DateTime dt = DateTime.MaxValue;
					int length;
					byte[] mail;
					while(fu_ip.NextRecordTrunc(out mail, out length, false))
					{
						// Byte 2 of each record is tested for 'M', and the time is read from
						// offset 7.
						if (mail[2] == (byte)'M')
						{
							DateTime lastDt = NorleRio.FileUtil.GetDateTime(mail, 7);
							if (lastDt < dt)
								dt = lastDt;
						}
					}
					fu_ip.Close();
					if (dt != DateTime.MaxValue)
					{
						// The record time is measured against DateTime.UtcNow, so it is compared
						// as a UTC value.
						TimeSpan dtNow = new TimeSpan(DateTime.UtcNow.Ticks);
						if ((dtNow.Subtract(new TimeSpan(dt.Ticks)).TotalSeconds) > 30)
							ret = true;
					}
				}
				ipFiles.Clear();
			}
			return ret;
		}
		#endregion

  		/// <summary>
  		/// Queues the log-off record. Bytes 0 to 2 are filled by HandHeldToBytes, byte 3 is 'Y'
  		/// when a reason is given and 'N' otherwise, and the reason text starts at byte 4; e.g.
  		/// reason "LATE" gives an 8-byte message with 'Y', and an empty reason gives 4 bytes with
  		/// 'N'.
  		/// </summary>
  		public void SendLogOff(string reasonCode)
		{
			byte[] msg = new byte[4 + reasonCode.Length];
			Global.HandHeldToBytes(msg, 0);
			// Init File Utilities
			NorleRio.FileUtil fu = NorleRio.FileUtil.NewFileUtil(true);
			if (reasonCode.Length > 0)
				msg[3] = (byte)'Y';
			else
				msg[3] = (byte)'N';
			NorleRio.FileUtil.StringToBytes(msg, 4, reasonCode.Length, reasonCode);
			fu.Add('l', 11, msg);
			fu.Close();
			Global.log.Add("Log off");
		}

		/// <summary>
		/// SummaryFlag is true for a driver log-off (Log Off or Home menu) and false at startup.
		/// The true path runs PreLogout.cmd, clears RouteLoggedIn, may run the post-trip
		/// inspection, then queues the log-off record, runs PostLogout.cmd and may show the
		/// summary; both paths end in the login dialog. Callers disable tmrMain first, and each
		/// path that leaves the app running turns it back on.
		/// </summary>
		public void LogOutOfSystem(bool SummaryFlag)
		{
			Global.SetLedStatus = Global.LEDStatus.OFF;
			if (SummaryFlag == true)
			{
				NorleRio.MyProcess.ExecuteCmdFile("PreLogout.cmd");
			}
      string Reason = string.Empty;
      // With stops left and AllowIncompleteLogOut set to 2, the driver must give a reason, cut to
      // 250 characters; cancelling leaves everything logged in and returns. With 0, RefreshList
      // keeps Log Off disabled until all stops are complete.
      if (!this.AllStopsComplete && ProvisionSettings.Default.AllowIncompleteLogOut == 2)
      {
        DialogResult dlgRet;

        using (frmLogReason frmReason = new frmLogReason())
        {
          dlgRet = frmReason.ShowDialog();
          Reason = Global.MaxLength(frmReason.txtReason.Text, 250);
        }
        if (dlgRet == DialogResult.Cancel)
        {
					tmrMain.Enabled = true;
					return;
        }
      }

			// The flags are saved before the post-trip inspection. If that inspection is
			// cancelled, the driver is marked logged in again and the method returns with no
			// log-off message queued and no login shown.
			NorleRio.UserAppSettings.Default.DriverLoggedIn = false;
			NorleRio.UserAppSettings.Default.LoggedIn = false;
			if (SummaryFlag == true)
				NorleRio.UserAppSettings.Default.RouteLoggedIn = false;
			NorleRio.UserAppSettings.Default.Save();
			gpsHandler.FlushGPSData();

			if (SummaryFlag == true)
			{
				if (NorleRio.ProvisionSettings.Default.PostTripInspection != string.Empty)
        {
          DialogResult dlgRet;
          using (frmTripInspection TI = new frmTripInspection())
          {
            TI.PreTrip = false;
            dlgRet = TI.ShowDialog();
          }
          if (dlgRet == DialogResult.Cancel)
						{
							NorleRio.UserAppSettings.Default.LoggedIn = NorleRio.UserAppSettings.Default.RouteLoggedIn = true;
							NorleRio.UserAppSettings.Default.Save();
							tmrMain.Enabled = true;
							return;
						}
        }

        // Carries the reason collected above; when no reason prompt was shown it is empty and the
        // record carries 'N'.
        SendLogOff(Reason);
				NorleRio.MyProcess.ExecuteCmdFile("PostLogout.cmd");

        if (NorleRio.ProvisionSettings.Default.DriverSummary)
        {
          using (frmSummary frmsummary = new frmSummary())
          {
            frmsummary.gpsHandler = gpsHandler;
            frmsummary.ShowDialog();
          }
        }
			}

			// While login is up, client status messages go to the login form's status bar and
			// route updates to its RefreshRouteInfo; stsBar is restored once the dialog closes
			// either way.
			using (frmLogin frmlogin = new frmLogin())
			{
			  frmlogin.client				= _client;
				frmlogin.client.RouteHandler = new EventHandler(frmlogin.RefreshRouteInfo);
				_client.theStatusBar = frmlogin.statusBar;
				frmlogin.tmrCleanup.Enabled = true;

				// Cancelling login ends the application: GPS is closed and Application.Exit is
				// called.
				if (frmlogin.ShowDialog() == DialogResult.Cancel)
				{
					_client.theStatusBar = stsBar;
					gpsHandler.Close(true);
					NorleRio.Global.log.Add("Application exit");
					Application.Exit();
				}
				else
				{
          // Any configured pre-trip inspection text turns the Open buttons into Pre-Trip until the
          // inspection is passed.
          this.PreTripFlag = NorleRio.ProvisionSettings.Default.PreTripInspection != string.Empty;
					_client.theStatusBar = stsBar;
					tmrMain.Enabled = true;

					UpdateTruckNRoute();
				}
			}
		}

		/// <summary>
		/// Brings an open popup to the front when the status bar is tapped. Only the first set bit
		/// counts, in the order notice, message, unplanned, truck choice; the window is found by
		/// the popup's caption, and nothing happens when no bit is set or no window has that
		/// caption.
		/// </summary>
		public void ReactivatePopup()
		{
			System.Windows.Forms.Form popup = null;
			if ((_notiBits & NtNotice) != 0)
			{
				popup = frmnotice;
			}
			else if ((_notiBits & NtMesg) != 0)
			{
				popup = frmmesg;
			}
			else if ((_notiBits & NtUnplan) != 0)
			{
				popup = frmunplanned;
			}
      else if ((_notiBits & NtBT) != 0)
      {
        popup = frmbtnotify;
      }
      if (popup != null)
      {
        IntPtr hWnd = NorleRio.DbFunc.FindWindow(null, popup.Text);
        if (hWnd != IntPtr.Zero)
        {
          NorleRio.PROCESSENTRY32.SetForegroundWindow(hWnd);
        }
      }
		}

    /// <summary>
    /// While true, Open, Enroute, Arrived, the Pickup menu and barcode scans each open the pre-trip
    /// inspection instead of their normal action; an OK result clears it. The setter relabels all
    /// three Open buttons to match.
    /// </summary>
    public bool PreTripFlag
    {
      get { return mPreTripFlag; }
      set
      {
        if (value == true)
        {
          this.btnStop.Text = "Pre-Trip";
          this.btnStop2.Text = "Pre-Trip";
          this.btnStop3.Text = "Pre-Trip";
        }
        else
        {
          this.btnStop.Text = "Open";
          this.btnStop2.Text = "Open";
          this.btnStop3.Text = "Open";
        }
        mPreTripFlag = value;
      }
    }

    /// <summary>
    /// Refreshes the list when a distance filter is active and a stop has crossed the range limit
    /// since the last refresh. A stop flagged in range that is now beyond the limit, or one flagged
    /// out of range that is now within it, counts as a change; e.g. with the 2 km filter a stop
    /// flagged in range now 2.4 km away triggers a refresh. The first change ends the scan.
    /// </summary>
    void ViewDistanceCheck()
    {
      bool change = false;
      double distM = 0;
      if (cboViewP.SelectedIndex == 2)
        distM = 2;
      else if (cboViewP.SelectedIndex == 3)
        distM = 10;
      if (distM != 0)
      {
        for (int ix = 0; ix < latlongs.Count; ix++)
        {
          LatLongFlag latlong = latlongs[ix];
          // The distance is divided by 1000 to compare against the km limits from the filter
          // combo.
          double dist = NorleRio.globe.distance(Global.LastLatitude, Global.LastLongitude, latlong.lat, latlong.lon) / 1000.0;
          if (latlong.flag)
            change = dist > distM;
          else
            change = dist <= distM;
          if (change)
            break;
        }
      }
      if (change)
        this.RefreshList(null, null);
    }

		/// <summary>
		/// Returns the list of the selected tab, or null on the Panic and Consolidate tabs; callers
		/// use null to take their non-list path.
		/// </summary>
		ListViewSP GetListView()
		{
			ListViewSP view = null;
			if (this.tabMain.TabPages[this.tabMain.SelectedIndex] == this.tabDelivery)
				view = listViewDel;
			else if (this.tabMain.TabPages[this.tabMain.SelectedIndex] == this.tabPickup)
				view = listViewPick;
			else if (this.tabMain.TabPages[this.tabMain.SelectedIndex] == this.tabBoth)
				view = listViewBoth;
			return view;
		}

		/// <summary>
		/// Maps a display-time setting to a stops column by its first letter: D gives sched_dep, O
		/// open_time, C close_time, and anything else sched_arr. The match is case-sensitive, and
		/// the setting needs at least one character for Substring(0, 1).
		/// </summary>
		string GetTimeField(string timeType)
		{
			string fieldName = "sched_arr";
			switch(timeType.Substring(0, 1))
			{
				case "D":
					fieldName = "sched_dep";
					break;
				case "O":
					fieldName = "open_time";
					break;
				case "C":
					fieldName = "close_time";
					break;
			}
			return fieldName;
		}

    /// <summary>
    /// Used at startup and as the client's RefreshHandler. After the geo data and list refresh, the
    /// Consolidate lists are rebuilt keeping a pending group (-2, by the type of its first item)
    /// or, with no group, from scratch with all stop types.
    /// </summary>
    public void RefreshListGeo(object sender, EventArgs args)
    {
      _client.RefreshGeoInfo();
      RefreshList(null, null);
      if (NorleRio.ProvisionSettings.Default.EnableConsolidateTab)
      {
        if (this.lstStopsCons.Items.Count > 0)
        {
          RefreshConsStops(this.lstStopsCons.Items[0].StopType, -2);
        }
        else
        {
          RefreshConsStops(NorleRio.ViewStopType.All, -1);
        }
      }
    }

		#region RefreshList
		/// <summary>
		/// Rebuilds the selected tab's list from the stops table for the current route. Row
		/// coordinates go to Global._unplan.latnlongs before filtering, and latlongs is refilled
		/// for ViewDistanceCheck. Each row's colour and suffix come from its state, the two time
		/// columns come from the display settings, and the Log Off menu is then enabled by
		/// AllowIncompleteLogOut.
		/// </summary>
		public void RefreshList(object sender, EventArgs args)
		{
			NorleRio.SqlStmt stmt;
      AllStopsComplete = Global.CheckStopsComplete(false);
      ListViewSP view = GetListView();

      // On the Panic and Consolidate tabs the only effect is clearing the panic message text;
      // AllStopsComplete has already been updated.
      if (view == null)  // UnPlan Stop screen is on the tab
      {
        this.txtPanicMessage.Text = string.Empty;
        return;
      }

			view.Items.Clear();
			stmt = new NorleRio.SqlStmt();
      latlongs.Clear();
      NorleRio.Global._unplan.latnlongs.Clear();
			string sql = "SELECT * FROM stops WHERE route_num = '" + SqlQuote(NorleRio.UserAppSettings.Default.RouteNumber) + "' and ";
			// Delivery shows every non-pickup stop; Pickup shows accepted pickups ('P' or 'p' with
			// accept_flag 1) plus start and end stops; Both shows every accepted stop.
			if (this.tabMain.TabPages[this.tabMain.SelectedIndex] == this.tabDelivery)
				sql += "stop_type <> 'P' and stop_type <> 'p'";
			else if (this.tabMain.TabPages[this.tabMain.SelectedIndex] == this.tabPickup)
				sql += "(((stop_type = 'P' or stop_type = 'p') and accept_flag = 1) or stop_type = 'S' or stop_type = 'E')";
			else if (this.tabMain.TabPages[this.tabMain.SelectedIndex] == this.tabBoth)
        sql += "accept_flag = 1";
			stmt.Execute(sql + " ORDER BY stop_num");
			while (stmt.Read())
			{
				LatLong latlong = new LatLong(stmt.fetchDouble("latitude"), stmt.fetchDouble("longitude"));
        NorleRio.Global._unplan.latnlongs.Add(latlong);
				bool addToList = true;
				// The filter is read from cboViewP whichever tab is shown; the combo handlers keep
				// all three on the same index.
				switch (cboViewP.SelectedIndex)
				{
					case 1:
						addToList = !stmt.fetchBool("complete");
            // With DeliverableOption, a stop carrying a rescode counts as done for the incomplete
            // filter and is hidden; the distance filters do not check it.
            if (NorleRio.ProvisionSettings.Default.DeliverableOption && stmt.fetch("rescode").Length > 0)
              addToList = false;
						break;
					case 2:
          case 3:
            {
              double distM;
              if (cboViewP.SelectedIndex == 2)
                distM = 2.0;
              else
                distM = 10.0;
              // Completed stops are dropped before the distance test, so latlongs only gets
              // incomplete stops, each flagged with whether it passed.
              addToList = !stmt.fetchBool("complete");
              if (addToList)
              {
                addToList = (globe.distance(Global.LastLatitude, Global.LastLongitude, latlong.lat, latlong.lon) / 1000.0) <= distM;
                latlongs.Add(new LatLongFlag(latlong, addToList));
              }
            }
						break;
				}
				if (addToList == false)
					continue;

				bool completed = false;
				int seq = stmt.fetchInt("stop_num");
				string s;
				// Stop numbers 0 and 9999999 show a blank order column.
				if (seq == 0 || seq == 9999999)
					s = String.Empty;
				else
					s = seq.ToString().TrimEnd((char[])null);
				string stopType = stmt.fetch("stop_type");
				Color color;
				// The first matching case sets the colour: complete, then rescode with
				// DeliverableOption (both yellow, only the first counts as completed), then
				// arrived (light blue, " (A)"), then enroute (green-yellow, " (E)"), then pickup
				// by either case of P, then the form's own background.
				if (stmt.fetchBool("complete"))
				{
					color = Color.Yellow;
					completed = true;
				}
        else if (NorleRio.ProvisionSettings.Default.DeliverableOption && stmt.fetch("rescode").Length > 0)
				{
					color = Color.Yellow;
				}
				else if (Global._unplan.ArrivedStops.IndexOf(stmt.fetchInt("id")) != -1)
				{
					s = s + " (A)";
					color = Color.LightBlue;
				}
				else if (stmt.fetchBool("enroute_flag"))
				{
					s = s +" (E)";
					color = Color.GreenYellow;
				}
				else if (stopType.ToUpper() == "P")
					color = Color.BlanchedAlmond;
				else
					color = this.BackColor;

				// Any trailer number makes it a trailer row; stop type 'p' or 'd' overrides that
				// with Pickup or Drop.
				TrailerType listType = stmt.fetch("trailer").Length > 0 ? TrailerType.YesTrl : TrailerType.NoTrl;
				if (stopType == "p")
					listType = TrailerType.Pickup;
				else if (stopType == "d")
					listType = TrailerType.Drop;

				DateTime time1 = stmt.fetchDateTime(GetTimeField(ProvisionSettings.Default.DisplayTime1));
				string strTime1;
				// A stored time of 00:00 is shown as blank; any other is converted to local time
				// first, so the blank test looks at the stored value and not the local one.
				if (time1.ToString("HH:mm") == "00:00")
					strTime1 = string.Empty;
				else
					strTime1 = stmt.fetchDateTime(GetTimeField(ProvisionSettings.Default.DisplayTime1)).ToLocalTime().ToString("HH:mm");

				DateTime time2 = stmt.fetchDateTime(GetTimeField(ProvisionSettings.Default.DisplayTime2));
				string strTime2;
				if (time2.ToString("HH:mm") == "00:00")
					strTime2 = string.Empty;
				else
					strTime2 = stmt.fetchDateTime(GetTimeField(ProvisionSettings.Default.DisplayTime2)).ToLocalTime().ToString("HH:mm");


				// Both trailer numbers are joined with a comma; a drop with none shows the
				// driver's current trailer from the settings.
				string strLabel = stmt.fetch("trailer");
				string strLabel2 = stmt.fetch("trailer2");
				if (strLabel2.Length > 0)
					strLabel += "," + strLabel2;
				if (listType == TrailerType.Drop && UserAppSettings.Default.TrailerNumber != string.Empty && strLabel == string.Empty)
					strLabel = UserAppSettings.Default.TrailerNumber;
				view.Items.Add(new MyListViewItem(stmt.fetchInt("id"), stmt.fetch("stop_type"), listType, strLabel, color, s, 
					 stmt.fetch("name"), stmt.fetch("address"), strTime1, strTime2, 
					 stmt.fetch("city") + " " + stmt.fetch("postal"), completed, stmt.fetchBool("any_danger")));
			}
      // Called after every item has been added.
      view.UpdateArrivalTimes();
			stmt.Close();

			view.Bounds = new Rectangle(view.Left, view.Top, view.Width, view.Height);
			view.SelectedIndex = -1;
			view.Refresh();

      // AllowIncompleteLogOut 0 keeps Log Off disabled until every stop is complete; any other
      // value leaves it enabled, and 2 asks for a reason in LogOutOfSystem.
      if (NorleRio.ProvisionSettings.Default.AllowIncompleteLogOut == 0)
        this.menuLogOff.Enabled = AllStopsComplete;
      else
        this.menuLogOff.Enabled = true;
		}
		#endregion

    #region Timers
    private void menuItem2_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Runs every 1000 ms. The timer is off while the tick runs and the finally block turns it
		/// back on, so modal popups opened here cannot start a second tick; any exception is logged
		/// and the next tick runs normally.
		/// </summary>
		private void tmrMain_Tick(object sender, System.EventArgs e)
		{
			try
			{
				this.tmrMain.Enabled = false;
				// A route notice waits while a message box is open. Once tested here,
				// RouteNotification is cleared even if the notice could not be shown because a
				// notice is already open or popups are not allowed.
				if (RouteNotification != 0 && !MessageBox.InMessageBox)
				{
					if ((_notiBits & NtNotice) == 0)
					{
            if (NorleRio.Global.OkToPopup)
            {
              this.SetNotificationBits = NtNotice;
              if (RouteNotification == 1)
                frmnotice.lblHeading.Text = "Stop Cancelled";
              else
                frmnotice.lblHeading.Text = "Route Changed";
              frmnotice.txtMessage.Text = "Please check route for specific changes.";
              frmnotice.Show();
              this.frmnotice.Activate();
            }
					}
					RouteNotification = 0;
				}
				// Ad hoc handling runs on every tick while logged in; everything below it waits
				// for the GPS pass.
				if (NorleRio.UserAppSettings.Default.LoggedIn == true)
					adHoc.Execute();
        if (gpsTick-- <= 0)
        {
          gpsTick = 10;
          if (viewTick-- <= 0)
					{
            ViewDistanceCheck();
						ListViewSP view = GetListView();
						if (view != null)
							GetListView().UpdateArrivalTimes();
					}
          // Shown once per failure: setting MailCheckFlag makes MailError return false while the
          // flag stays set.
          if (this.MailError() && ((_notiBits & NtNotice) == 0))
          {
            if (NorleRio.Global.OkToPopup)
            {
              this.SetNotificationBits = NtNotice;
              frmnotice.lblHeading.Text = "Send Mail Failure!";
              frmnotice.txtMessage.Text = "Possible connection problems";
              frmnotice.Show();
              this.frmnotice.Activate();
              Global.MailCheckFlag = true;
            }
          }
          // Messages, truck choice, wait time and GPS copying all need a logged-in driver.
          if (NorleRio.UserAppSettings.Default.LoggedIn == true)
          {
            // New messages are shown one at a time, oldest first; the name is taken off the list
            // under a lock on this form. If RefreshMesg returns false, the bit is cleared at once
            // so the next queued message can show on a later pass.
            if (this.newMessages.Count > 0 && ((_notiBits & NtMesg) == 0))
            {
              if (Global.OkToPopup)
              {
                this.SetNotificationBits = NtMesg;
                frmmesg.btnSilence.Visible = true;
                frmmesg.AlarmFlag = true;
                lock (this)
                {
                  this.frmmesg.FileName = this.newMessages[0];
                  this.newMessages.RemoveAt(0);
                }
                frmmesg.ModalLess = true;
                if (this.frmmesg.RefreshMesg())
                {
                  this.frmmesg.Show();
                  this.frmmesg.Activate();
                }
                else
                  this.ResetNotificationBits = NtMesg;
              }
            }
            // The prompt request is consumed even when no popup can be shown. With a single truck
            // it is chosen without asking, through TruckChangeProc with AutoChange set, and NtBT
            // is never set; with more, the driver picks in frmbtnotify and NtBT stays set until it
            // notifies.
            if (this.gpsHandler.PromptUser == true)
            {
              this.gpsHandler.PromptUser = false;
              if (((this._notiBits & NtBT) == 0) && Global.OkToPopup)
              {
                this.frmbtnotify.gpsHandler = this.gpsHandler;
                this.frmbtnotify.lstTrucks.Items.Clear();
                foreach (TruckInfo ti in this.gpsHandler.truckInfo)
                  this.frmbtnotify.lstTrucks.Items.Add(ti);
                if (this.gpsHandler.truckInfo.Count == 1)
                {
                  this.frmbtnotify.SelectedTruck = this.gpsHandler.truckInfo[0];
                  this.frmbtnotify.AutoChange = true;
                  this.TruckChangeProc(null, null);
                }
                else
                {
                  this.frmbtnotify.Show();
                  this.frmbtnotify.Activate();
                  this.SetNotificationBits = NtBT;
                }
              }
            }
            Global._unplan.HandleWaitTime();
            this.gpsHandler.GPSOnLineCheck();
            // A new GPS reading is copied into Global, the odometer only when it changed; lastGPS
            // records when, which menuPickup_Click compares against a 10-minute limit.
            // Global._unplan.Stopped may queue unplanned-stop entries.
            if (this.gpsHandler.newData == true)
            {
              this.gpsHandler.newData = false;
              Global.LastLatitude = this.gpsHandler.lastLat;
              Global.LastLongitude = this.gpsHandler.lastLong;
              Global.LastGPSDate = this.gpsHandler.lastTime;
              if ((float)this.gpsHandler.lastOdometer != Global.LastOdometer)
                Global.LastOdometer = (float)this.gpsHandler.lastOdometer;
              Global.lastGPS = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
              Global._unplan.Stopped(this.gpsHandler.LatNLong);
              // Only the oldest queued entry is shown, and it is removed once its popup is up; the
              // rest wait until NtUnplan clears.
              if (Global._unplan.unplanData.Count > 0 && ((this._notiBits & NtUnplan) == 0))
              {
                if (Global.OkToPopup)
                {
                  this.frmunplanned.cboReason.SelectedIndex = -1;
                  this.frmunplanned.txtComments.Text = String.Empty;
                  this.frmunplanned.ModalLess = true;
                  this.frmunplanned.btnCancel.Enabled = false;
                  this.frmunplanned.stopDate = Global._unplan.unplanData[0].StopDate;
                  this.frmunplanned.lblStopTimed.Text = Global._unplan.unplanData[0].LastUnplanStart.ToLocalTime().ToString("HH:mm:ss");
                  this.frmunplanned.lastStopMinutes = Global._unplan.unplanData[0].LastStopMinutes;
                  // Minutes become h:mm:ss, e.g. 75.5 minutes shows 1:15:30.
                  TimeSpan ts = TimeSpan.FromMinutes(this.frmunplanned.lastStopMinutes);
                  this.frmunplanned.lblTimeAtStop.Text = ts.Hours.ToString("#0") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
                  this.frmunplanned.RefreshUnplanned();
                  this.frmunplanned.Show();
                  this.frmunplanned.Activate();
                  Global._unplan.unplanData.RemoveAt(0);
                  this.SetNotificationBits = NtUnplan;
                }
              }
            }
          }
        }
			}
			catch (Exception except)
			{
				NorleRio.Global.log.Add("mainTimer Excp: " + except.Message);
			}
			finally
			{
				this.tmrMain.Enabled = true;
			}
		
		}
    #endregion
 		#region MenuEvents
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Opens the selected stop on the three list tabs; the three Open buttons and each list's
		/// double-click all come here. The screen is chosen by stop type: 'P' pickup, 'S' or 'E'
		/// start/end, 'p' or 'd' trailer screens, anything else delivery. The list is redrawn
		/// afterwards.
		/// </summary>
		private void btnStop_Click(object sender, System.EventArgs e)
		{
      if (this.PreTripFlag == true)
      {
        using (frmTripInspection TI = new frmTripInspection())
        {
          TI.PreTrip = true;
          if (TI.ShowDialog() == DialogResult.OK)
          {
            this.PreTripFlag = false;
          }
        }
      }
      else
      {
        ListViewSP view = GetListView();
        // The Open buttons sit only on the list tabs, so GetListView returns a list here.
        if (view.SelectedIndex >= 0 && view.Items.Count > 0)
        {
          Cursor.Current = Cursors.WaitCursor;
          MyListViewItem item = (MyListViewItem)view.Items[view.SelectedIndex];
          switch (item.StopType)
          {
            case "P":
              ShowPickupScreen(item.RecId, false);
              break;
            case "S":
            case "E":
              using (frmStartEnd frm = new frmStartEnd())
              {
                frm.client = this._client;
                frm.StopId = item.RecId;
                frm.StopType = item.StopType;
                frm.ShowDialog();
              }
              break;
            case "p":
            case "d":
              NorleRio.SqlStmt checkPickup = new SqlStmt();
              checkPickup.Execute(String.Format("SELECT * FROM orders WHERE stop_id = {0}", item.RecId));
              bool orders = checkPickup.Read();
              checkPickup.Close();
              // A trailer stop with orders opens the pickup screen for 'p' or the delivery screen
              // in trailer-drop mode for 'd'; with no orders it opens frmTrailer.
              if (orders)
              {
                if (item.StopType == "p")
                {
                  ShowPickupScreen(item.RecId, true);
                }
                else
                {
                  using (frmDelivery frm = new frmDelivery())
                  {
                    frm.client = this._client;
                    frm.TrailerDrop = true;
                    frm.StopId = item.RecId;
                    frm.ShowDialog();
                  }
                }
              }
              else
              {
                using (frmTrailer frm = new frmTrailer())
                {
                  frm.client = this._client;
                  frm.StopId = item.RecId;
                  frm.StopType = item.StopType;
                  frm.ShowDialog();
                }
              }
              break;
            default:
              using (frmDelivery frm = new frmDelivery())
              {
                frm.client = this._client;
                frm.StopId = item.RecId;
                frm.ShowDialog();
              }
              break;
          }
          this.RefreshList(null, null);
          return;
        }
        MessageBox.Show("Please select a stop first", "No stop to display");
      }
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{

		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			
		}

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			// Same as pressing the show button		
			btnStop_Click(sender, e);
		}

		/// <summary>
		/// Asks for the route again: bytes 0 to 2 come from HandHeldToBytes and the trimmed route
		/// number follows, e.g. route "12  " becomes "12" in a 5-byte buffer, sent as a priority
		/// 'R' message.
		/// </summary>
		private void RoutePoll()
		{
			string s = NorleRio.UserAppSettings.Default.RouteNumber;
			s = s.TrimEnd((char[])null);
			byte[] buffer = new byte[3 + s.Length];
			NorleRio.Global.HandHeldToBytes(buffer, 0);
			NorleRio.FileUtil.StringToBytes(buffer, 3, s.Length, s);
			_client.PriorityMessage('R', buffer);
		}
		#endregion

		private void tmrCheck_Tick(object sender, System.EventArgs e)
		{
		
		}

		private void menuLogoff_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Opens its own modal frmUnplanned, separate from the shared popup, stamped with the
		/// current local time; OK logs it and sets RealStopFlag.
		/// </summary>
		private void menuUnplannedStop_Click(object sender, System.EventArgs e)
		{
      using (frmUnplanned frmunplanned = new frmUnplanned())
      {
        frmunplanned.frmMain = this;
        frmunplanned.lblStopTimed.Text = DateTime.Now.ToString("HH:mm:ss");
        frmunplanned.ShowDialog();
        if (frmunplanned.DialogResult == DialogResult.OK)
        {
          Global.log.Add("Driver initiated Unplan stop");
          Global._unplan.RealStopFlag = true;
        }
      }
		}

		private void cboView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		private void menuItem6_Click_1(object sender, System.EventArgs e)
		{
      using (frmMail frmemail = new frmMail())
      {
        frmemail.ShowDialog();
      }
		}

		private void menuRequestRoute_Click(object sender, System.EventArgs e)
		{
			RoutePoll();		
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
      using (frmViewLog frmLogView = new frmViewLog())
      {
        frmLogView.ShowDialog();
      }
		}

		/// <summary>
		/// Releases the single-instance lock file.
		/// </summary>
		private void FrmMain_Closed(object sender, System.EventArgs e)
		{
      if (this.onceFs != null)
        this.onceFs.Close();
		}

    /// <summary>
    /// The three popup Notify handlers below clear only their own bit; the LED goes off when the
    /// last bit is cleared.
    /// </summary>
    private void NoticeProc(object sender, EventArgs e)
    {
      this.ResetNotificationBits = FrmMain.NtNotice;
    }

    private void UnplanProc(object sender, EventArgs e)
    {
      this.ResetNotificationBits = FrmMain.NtUnplan;
    }

    private void MesgProc(object sender, EventArgs e)
    {
      this.ResetNotificationBits = FrmMain.NtMesg;
    }

    /// <summary>
    /// A StopId of -2 opens the screen for the whole consolidated group, and -1 opens it with no
    /// stop. The simple layout takes priority over the advanced one; with neither set, the pickup
    /// screen (frmPickup, the same screen as frmPickupAdv) opens.
    /// </summary>
    private void ShowPickupScreen(int StopId, bool trailerPick)
    {
      Cursor.Current = Cursors.WaitCursor;

      if (NorleRio.ProvisionSettings.Default.ShowSimplePickup)
      {
        using (frmPickupSimple frmpickup = new frmPickupSimple())
        {
          // Only the group case (-2) hands over lstStopsCons.Items; the three branches otherwise
          // set the same fields before showing the screen modally.
          if (StopId == -2)
          {
            frmpickup.Consolidated = true;
            frmpickup.consStops = this.lstStopsCons.Items;
          }
          frmpickup.TrailerPick = trailerPick;
          frmpickup.StopId = StopId;
          frmpickup.CloseTag = -1;
          frmpickup.getp = getp;
          frmpickup.client = this._client;
          frmpickup.ShowDialog();
        }
      }
      else if (NorleRio.ProvisionSettings.Default.ShowAdvancedPickup)
      {
        using (frmPickupAdv frmpickup = new frmPickupAdv())
        {
          if (StopId == -2)
          {
            frmpickup.Consolidated = true;
            frmpickup.consStops = this.lstStopsCons.Items;
          }
          frmpickup.TrailerPick = trailerPick;
          frmpickup.StopId = StopId;
          frmpickup.CloseTag = -1;
          frmpickup.getp = getp;
          frmpickup.client = this._client;
          frmpickup.ShowDialog();
        }
      }
      else
      {
        using (frmPickupAdv frmpickup = new frmPickupAdv())
        {
          if (StopId == -2)
          {
            frmpickup.Consolidated = true;
            frmpickup.consStops = this.lstStopsCons.Items;
          }
          frmpickup.TrailerPick = trailerPick;
          frmpickup.StopId = StopId;
          frmpickup.CloseTag = -1;
          frmpickup.getp = getp;
          frmpickup.client = this._client;
          frmpickup.ShowDialog();
        }
      }
    }

    /// <summary>
    /// Goes straight to the pick list when a GPS reading arrived less than 10 minutes ago, e.g. 4
    /// minutes ago gives 4.0 and skips setup; with no reading since startup, or an older one, the
    /// pickup screen opens with StopId -1. A negative difference, from a clock set back, also skips
    /// setup.
    /// </summary>
    private void menuPickup_Click(object sender, System.EventArgs e)
    {
      bool skipSetup = false;
      if (Global.lastGPS != TimeSpan.Zero)
      {
        TimeSpan ts = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
        double tdiff = ts.Subtract(Global.lastGPS).TotalMinutes;
        if (tdiff < 0.0 || tdiff < 10.0)
          skipSetup = true;
      }
      if (this.PreTripFlag == true)
      {
        using (frmTripInspection TI = new frmTripInspection())
        {
          TI.PreTrip = true;
          if (TI.ShowDialog() == DialogResult.OK)
          {
            this.PreTripFlag = false;
          }
        }
      }
      else
      {
        if (skipSetup)
        {
          using (frmPickList frmpicklist = new frmPickList())
          {
            frmpicklist.getp = this.getp;
            frmpicklist.client = this._client;
            frmpicklist.ShowDialog();
          }
        }
        else
        {
          ShowPickupScreen(-1, false);
        }
        RefreshList(null, null);
      }
    }

    private void btnAHAccept_Click(object sender, System.EventArgs e)
    {
      adHoc.Accept();
    }

    private void btnAHReject_Click(object sender, System.EventArgs e)
    {
    	adHoc.Reject();
    }

    /// <summary>
    /// Case-sensitive map from the stop_type column; any value not listed, including 'D', counts as
    /// Delivery.
    /// </summary>
    private ViewStopType GetStopType(string stopType)
    {
      ViewStopType ret = ViewStopType.Delivery;
      switch (stopType)
      {
        case "P":
          ret = ViewStopType.Pickup;
          break;
        case "p":
          ret = NorleRio.ViewStopType.TrailerPick;
          break;
        case "d":
          ret = NorleRio.ViewStopType.TrailerDrop;
          break;
        case "S":
          ret = ViewStopType.Start;
          break;
        case "E":
          ret = ViewStopType.End;
          break;
      }
      return ret;
    }

    /// <summary>
    /// Rebuilds the Consolidate lists from incomplete stops of the route in stop order. moveStopId
    /// -2 keeps the current group and leaves its stops out of lstStopsAll; -1 starts with an empty
    /// group; any other id puts that stop alone in the group. Only stops of viewStopType (or every
    /// type with All) that have at least one order are listed.
    /// </summary>
    private void RefreshConsStops(ViewStopType viewStopType, int moveStopId)
    {
      SqlStmt stmt = new SqlStmt();
      SqlStmt stmt2 = new SqlStmt();
      bool keepGroup = moveStopId == -2;
      string sql = string.Format("SELECT id, name, stop_type, stop_num, enroute_flag FROM stops WHERE route_num = '{0}' AND complete = 0 ORDER BY stop_num", SqlQuote(UserAppSettings.Default.RouteNumber));
      stmt.Execute(sql);
      List<string> orderNums = new List<string>();
      this.lstStopsAll.Items.Clear();
      if (!keepGroup)
      {
        this.lstStopsCons.Items.Clear();
      }
      // stmt2 runs once per stop while stmt is still being read, which is why two statements are
      // open.
      while (stmt.Read())
      {
        string custName;
        int stopId, stopSeq;
        bool enrouteFlag;

        ViewStopType vst = GetStopType(stmt.fetch("stop_type"));
        if (vst == viewStopType || viewStopType == ViewStopType.All)
        {
          custName = stmt.fetch("name");
          stopId = stmt.fetchInt("id");
          stopSeq = stmt.fetchInt("stop_num");
          enrouteFlag = stmt.fetchBool("enroute_flag");
          stmt2.Execute("SELECT * FROM orders WHERE stop_id = {0} ORDER BY ndx", stopId);
          while (stmt2.Read())
            orderNums.Add(stmt2.fetch("order_num"));
          if (orderNums.Count > 0)
          {
            ListViewItemCust item = new ListViewItemCust(stopId, stopSeq, custName, vst, enrouteFlag, Global._unplan.ArrivedStops.IndexOf(stopId) != -1, orderNums.ToArray());
            // With keepGroup, group items are not rebuilt: their objects, and their enroute and
            // arrived marks, stay as they were.
            if (keepGroup)
            {
              bool dontMove = true;
              foreach (ListViewItemCust curItem in this.lstStopsCons.Items)
              {
                if (curItem.StopId == stopId)
                {
                  dontMove = false;
                  break;
                }
              }
              if (dontMove)
                this.lstStopsAll.Items.Add(item);
            }
            else
            {
              if (stopId == moveStopId)
                this.lstStopsCons.Items.Add(item);
              else
                this.lstStopsAll.Items.Add(item);
            }
            // The list is reused across rows, so it is emptied after each stop is added.
            orderNums.Clear();
          }
        }
      }
      stmt.Close();
      stmt2.Close();
      this.lstStopsAll.Refresh();
      this.lstStopsCons.Refresh();
    }

    /// <summary>
    /// Refreshes the new tab's list. Entering Consolidate builds its lists only on the first visit.
    /// Leaving it with a pending group asks first: No returns to ConsolidateTabIndex, which
    /// re-enters this handler but keeps the group since OnConsolidateTab is still true; Yes clears
    /// OnConsolidateTab so the next visit rebuilds and the group is lost.
    /// </summary>
    private void tabMain_SelectedIndexChanged(object sender, EventArgs e)
    {
      RefreshList(null, null);
      ListViewSP view = GetListView();
      if (view != null)
        view.UpdateArrivalTimes();
      if (this.tabMain.TabPages[this.tabMain.SelectedIndex] == this.tabConsolidate)
      {
        if (!this.OnConsolidateTab)
        {
          this.OnConsolidateTab = true;
          RefreshConsStops(ViewStopType.All, -1);
        }
      }
      else
      {
        if (this.OnConsolidateTab && this.lstStopsCons.Items.Count > 0)
        {
          if (MessageBox.Show(
            "There is a pending consolidation\r\nAre you sure?", "Clearing Consolidation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
            == DialogResult.No)
          {
            this.tabMain.SelectedIndex = ConsolidateTabIndex;
            return;
          }
          else
          {
            this.OnConsolidateTab = false;
          }
        }
      }
    }

    private void menuHOS_Click(object sender, EventArgs e)
    {
      using (frmHOS hos = new frmHOS())
      {
        hos.ShowDialog();
      }
    }

    /// <summary>
    /// Queues an enroute record for one stop and sets its enroute_flag. The record holds 'E', 6,
    /// the next block count, the handheld name, the stop's stop_id column (not the local id), the
    /// sequence and the UTC time. The caller owns stmt and closes it. A yard notification goes out
    /// when that setting is on and the customer code contains SiteSearchString, ignoring case.
    /// </summary>
    private void SetOneEnroute(NorleRio.SqlStmt stmt, int recId, int stopSeq)
    {
      NorleRio.FileUtil fu = NorleRio.FileUtil.NewFileUtil();
      fu.Add((byte)'E');
      fu.Add((byte)6);
      fu.Add(NorleRio.Global.blkCountIP++);
      fu.Add((short)UserAppSettings.Default.HandheldName);
      stmt.Execute("SELECT name, cust_code, stop_id FROM stops WHERE id = {0}", recId);
      stmt.Read();
      string cust_code = stmt.fetch("cust_code");
      string name = stmt.fetch("name");
      int stopNum = stmt.fetchInt("stop_id");
      fu.Add(stopNum);
      NorleRio.Global.log.Add("Driver enroute to {0}", stopNum);
      fu.Add(stopSeq);
      fu.Add(DateTime.UtcNow);
      fu.Append(fu.byteArray);
      fu.Close();
      stmt.ExecuteNonQuery("UPDATE stops SET enroute_flag = 1 WHERE id = {0}", recId);
      if ( ProvisionSettings.Default.SiteSearchString != string.Empty && 
        ProvisionSettings.Default.NOTI_EnrouteToYard && 
        cust_code.IndexOf(ProvisionSettings.Default.SiteSearchString, StringComparison.CurrentCultureIgnoreCase) != -1)
      {
        Client.SendNotification(stopNum, (int)NotiType.Enroute, String.Format("Driver {0}, Enroute to yard, Customer {1}", UserAppSettings.Default.DriverName, name));
      }
    }

    /// <summary>
    /// Confirms with frmEnroute, showing the selected group stop or recId. On OK every stop's
    /// enroute_flag is cleared first, so only this stop or group stays enroute, then each is set
    /// through SetOneEnroute. Callers pass lstStopsCons.Items as stopList, which is only tested for
    /// null. Returns true only when confirmed.
    /// </summary>
    private bool SetEnroute(List<ListViewItemCust> stopList, int recId, int stopSeq)
    {
      bool done = false;
      using (frmEnroute frm = new frmEnroute())
      {
        if (stopList != null)
          frm.RecordId = this.lstStopsCons.Items[this.lstStopsCons.SelectedIndex].StopId;
        else
          frm.RecordId = recId;
        if (frm.ShowDialog() == DialogResult.OK)
        {
          SqlStmt stmt = new SqlStmt();
          stmt.ExecuteNonQuery("UPDATE stops SET enroute_flag = 0");
          if (stopList != null)
          {
            foreach (ListViewItemCust item in this.lstStopsCons.Items)
            {
              SetOneEnroute(stmt, item.StopId, item.StopSeq);
            }
          }
          else
            SetOneEnroute(stmt, recId, stopSeq);
          stmt.Close();
          done = true;
        }
      }
      return done;
    }

    /// <summary>
    /// Shared by the three Enroute buttons and both Enroute menu entries. On the Consolidate tab it
    /// acts on the whole group and mirrors the database change in the item flags; on a list tab it
    /// refuses completed stops and stops already arrived, and restores the selection after the
    /// refresh.
    /// </summary>
    private void btnEnRoute_Click(object sender, System.EventArgs e)
    {
      if (this.PreTripFlag == true)
      {
        using (frmTripInspection TI = new frmTripInspection())
        {
          TI.PreTrip = true;
          if (TI.ShowDialog() == DialogResult.OK)
          {
            this.PreTripFlag = false;
          }
        }
      }
      else
      {
        ListViewSP view = GetListView();
        if (view == null)
        {
          if (this.lstStopsCons.SelectedIndex >= 0)
          {
            if (SetEnroute(this.lstStopsCons.Items, -1, 0))
            {
              foreach (ListViewItemCust item in this.lstStopsCons.Items)
              {
                item.EnrouteFlag = true;
              }
              foreach (ListViewItemCust item in this.lstStopsAll.Items)
                item.EnrouteFlag = false;
              this.lstStopsAll.Refresh();
              this.lstStopsCons.Refresh();
            }
          }
          else
            MessageBox.Show("Please select a stop first", "No stop selected");
          return;
        }
        if (view.SelectedIndex >= 0 && view.Items.Count > 0)
        {
          MyListViewItem item = (MyListViewItem)view.Items[view.SelectedIndex];
          if (!item.Completed)
          {
            int selected = view.SelectedIndex;
            if (Global._unplan.ArrivedStops.IndexOf(item.RecId) != -1)
            {
              MessageBox.Show("Enroute ignored.  Arrived has already been set.", "Already Arrived at Stop");
            }
            else
            {
              // The Order column text, the shown stop number, is parsed back with atoi to give the
              // sequence.
              if (SetEnroute(null, item.RecId, Global.atoi(item.Order)))
              {
                RefreshList(null, null);
                view.SelectedIndex = selected;
                view.EnsureVisible(selected);
              }
            }
          }
          else
            MessageBox.Show("Stop is completed, enroute ignored", "Stop Already Complete");
        }
        else
          MessageBox.Show("Please select a stop first", "No stop selected");
      }
    }

    /// <summary>
    /// Queues an arrival record: 'T', 8, the next block count, the handheld name, the stop_id
    /// column, last latitude and longitude, and the UTC time. "Forced", taken from
    /// _unplan.StoppedFlag, only changes the log text. A matching GeoInfo is marked arrived, and
    /// when it says the truck is not at the stop while GPS is online a fast-arrival notification is
    /// sent.
    /// </summary>
    private void SetOneArrived(NorleRio.SqlStmt stmt, int recId)
    {
      bool forced = false;
      if (Global._unplan.StoppedFlag)
        forced = true;
      NorleRio.FileUtil fu = NorleRio.FileUtil.NewFileUtil();
      fu.Add((byte)'T');
      fu.Add((byte)8);
      fu.Add(NorleRio.Global.blkCountIP++);
      fu.Add((short)UserAppSettings.Default.HandheldName);
      stmt.Execute(string.Format("SELECT stop_id FROM stops WHERE id = {0}", recId));
      stmt.Read();
      int stopNum = stmt.fetchInt("stop_id");
      fu.Add(stopNum);
      if (forced)
        NorleRio.Global.log.Add("Driver arrival (forced) at {0}", stopNum);
      else
        NorleRio.Global.log.Add("Driver arrival (unforced) at {0}", stopNum);
      fu.Add(NorleRio.Global.LastLatitude);
      fu.Add(NorleRio.Global.LastLongitude);
      fu.Add(DateTime.UtcNow);
      fu.Append(fu.byteArray);
      fu.Close();
      GeoInfo gi = _client.FindGeoInfo(stopNum);
      if (gi != null)
      {
        gi.MarkedArrived = true;
        if (!gi.AtStop && this.gpsHandler.gpsOnline)
          Client.SendNotification(gi.StopId, (int)NotiType.FastArrival, String.Format("Driver {0}, not actually at: {1}", UserAppSettings.Default.DriverName, gi.SiteName));
      }
    }

    /// <summary>
    /// Marks one stop or a whole group as arrived. With RequireDriverEnroute any stop whose
    /// enroute_flag is off blocks it. After the driver confirms, the orders' weight is summed, e.g.
    /// group ids 12 and 15 give "12,15" in the IN list, and ArrivedStops is replaced by these ids
    /// alone so earlier arrivals lose their mark.
    /// </summary>
    private void SetArrived(List<ListViewItemCust> stopList, int recId, string name)
    {
      bool allow = true;
      string[] recIds = null;
      if (stopList != null)
      {
        recIds = new string[stopList.Count];
        int ix = 0;
        foreach (ListViewItemCust item in stopList)
          recIds[ix++] = item.StopId.ToString();
      }

      if (ProvisionSettings.Default.RequireDriverEnroute)
      {
        SqlStmt stmt = new SqlStmt();
        if (stopList != null)
          stmt.Execute(String.Format("SELECT enroute_flag FROM stops WHERE id in ({0})", String.Join(",", recIds)));
        else
          stmt.Execute(String.Format("SELECT enroute_flag FROM stops WHERE id = {0}", recId));
        bool bEnrouted = true;
        while (stmt.Read())
        {
          if (!stmt.fetchBool("enroute_flag"))
          {
            bEnrouted = false;
            break;
          }
        }
        if (!bEnrouted)
        {
          MessageBox.Show("Enroute not completed. Please complete Enroute before Arrival", "Enroute Incomplete", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
          allow = false;
        }
        stmt.Close();
      }

      if (allow)
      {
        if (MessageBox.Show(String.Format("Confirm arrival at: {0}?", name), "Arrival Confirmation",
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
          == DialogResult.Yes)
        {
          SqlStmt stmt = new NorleRio.SqlStmt();
          if (stopList != null)
          {
            recId = stopList[0].StopId;
            stmt.Execute(String.Format("SELECT SUM(WEIGHT) AS wgt FROM orders WHERE stop_id in ({0})", String.Join(",", recIds)));
          }
          else
            stmt.Execute(String.Format("SELECT SUM(WEIGHT) AS wgt FROM orders WHERE stop_id = {0}", recId));
          stmt.Read();
          Global._unplan.ArrivedWeight = stmt.fetchDouble("wgt");

          Global._unplan.CompletedStop = -1;
          Global._unplan.ArrivedStops.Clear();
          if (stopList != null)
          {
            foreach (ListViewItemCust item in stopList)
            {
              Global._unplan.ArrivedStops.Add(item.StopId);
            }
          }
          else
            Global._unplan.ArrivedStops.Add(recId);
          Global._unplan.ArrivedName = name;
          Global._unplan.ArrivedFlag = true;
          if (stopList != null)
          {
            foreach (ListViewItemCust item in stopList)
            {
              SetOneArrived(stmt, item.StopId);
              item.ArrivedFlag = true;
            }
          }
          else
            SetOneArrived(stmt, recId);
          stmt.Close();
        }
      }
    }

    /// <summary>
    /// Shared by both Arrived menus. On Consolidate, lstStopsAll items lose their arrived marks
    /// because SetArrived replaces ArrivedStops with the group; on a list tab completed stops are
    /// refused and the selection is restored after the refresh.
    /// </summary>
    private void menuArrived_Click(object sender, System.EventArgs e)
    {
      if (this.PreTripFlag == true)
      {
        using (frmTripInspection TI = new frmTripInspection())
        {
          TI.PreTrip = true;
          if (TI.ShowDialog() == DialogResult.OK)
          {
            this.PreTripFlag = false;
          }
        }
      }
      else
      {
        ListViewSP view = GetListView();
        if (view == null)
        {
          if (this.lstStopsCons.SelectedIndex >= 0)
          {
            int selected = this.lstStopsCons.SelectedIndex;
            ListViewItemCust item = this.lstStopsCons.Items[this.lstStopsCons.SelectedIndex];
            foreach (ListViewItemCust itemclr in this.lstStopsAll.Items)
              itemclr.ArrivedFlag = false;

            SetArrived(this.lstStopsCons.Items, item.StopId, item.CustName);

            this.lstStopsAll.Refresh();
            this.lstStopsCons.Refresh();
            this.lstStopsCons.SelectedIndex = selected;
            this.lstStopsCons.EnsureVisible(selected);
          }
          else
            MessageBox.Show("Please select a stop first", "No stop selected");
          return;
        }
        if (view.SelectedIndex >= 0 && view.Items.Count > 0)
        {
          int selected = view.SelectedIndex;
          MyListViewItem item = (MyListViewItem)view.Items[view.SelectedIndex];
          if (!item.Completed)
          {
            SetArrived(null, item.RecId, item.Name);
            RefreshList(null, null);
            view.SelectedIndex = selected;
            view.EnsureVisible(selected);
          }
          else
            MessageBox.Show("Stop is completed, arrived ignored", "Stop Already Complete");


        }
        else
          MessageBox.Show("Please select a stop first", "No stop selected");
      }
    }

    private void contextMenu_Popup(object sender, EventArgs e)
    {
      ListViewSP lsv = (ListViewSP)((ContextMenu)sender).SourceControl;
      // Sends the tap position, in the list's own coordinates, to SelectItem, so the item under
      // the tap becomes selected before the menu acts on it.
      lsv.SelectItem(lsv.PointToClient(Control.MousePosition).Y);
    }

    private void pnlAdHoc_GotFocus(object sender, System.EventArgs e)
    {

    }

    /// <summary>
    /// tmrMain stays off while LogOutOfSystem shows its dialogs; that method turns it back on where
    /// the app carries on.
    /// </summary>
    private void menuLogOff_Click_1(object sender, System.EventArgs e)
    {
      if (MessageBox.Show("Are you sure you want to log off?", "Log Out", 
        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) 
        == DialogResult.Yes)
      {
        this.tmrMain.Enabled = false;
        this.LogOutOfSystem(true);
      }
    }

    /// <summary>
    /// Home menu: a Cancel result from frmMenu starts a full driver log-off.
    /// </summary>
    private void menuItem2_Click_1(object sender, System.EventArgs e)
    {
      using (frmMenu frmmenu = new frmMenu())
      {
        frmmenu._frmMain = this;
        DialogResult result = frmmenu.ShowDialog();
        if (result == DialogResult.Cancel)
        {
          this.tmrMain.Enabled = false;
          this.LogOutOfSystem(true);
        }
      }
    }

    private void menuExitApp_Click(object sender, System.EventArgs e)
    {
      this.tmrMain.Enabled = false;
      this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Detaches the popup handlers, shuts the reader down when it was set up, and empties the
    /// lists.
    /// </summary>
    private void FrmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      this.frmnotice.Notify -= new EventHandler(NoticeProc);
      this.frmmesg.Notify -= new EventHandler(MesgProc);
      this.frmunplanned.Notify -= new EventHandler(UnplanProc);
      if (NorleRio.ProvisionSettings.Default.AllowBarCodeScanMain)
      {
        bc.ShutDown();
      }
      listViewBoth.Items.Clear();
      listViewDel.Items.Clear();
      listViewPick.Items.Clear();
      latlongs.Clear();
    }

    private void txtPanicMessage_KeyPress(object sender, KeyPressEventArgs e)
    {
      Global.AutoUpper(e);
    }

    /// <summary>
    /// Sends a panic alert two ways: a tab-separated text file (truck, alert marker, title, body,
    /// driver) in the messages folder named from the UTC time, and an 'M' record. The body gives
    /// the last position with its time in local time, or the current time when no GPS time is set.
    /// </summary>
    private void btnPanic_Click(object sender, EventArgs e)
    {
			StringBuilder panicString = new StringBuilder();
			panicString.Append(NorleRio.UserAppSettings.Default.TruckNumber);
			panicString.Append('\t');
			panicString.Append("*ALERT_911*");
			panicString.Append('\t');
			panicString.Append("Panic Alert");
			panicString.Append('\t');
      DateTime dt;
      if (NorleRio.Global.LastGPSDate == DateTime.MinValue)
        dt = DateTime.Now;
      else
        dt = TimeZone.CurrentTimeZone.ToLocalTime(NorleRio.Global.LastGPSDate);
			string panicMesg = String.Format("Panic Alert Message!!\r\n\r\nLast known Latitude, Longitude, Date/Time\r\n{0}, {1}, {2}\r\n\r\n",
				NorleRio.Global.LastLatitude, NorleRio.Global.LastLongitude, dt.ToString("yyyy-MM-dd HH:mm:ss"));
			panicMesg += this.txtPanicMessage.Text;
			panicString.Append(panicMesg);
			panicString.Append('\t');
			panicString.Append(NorleRio.UserAppSettings.Default.DriverName);
			string panicText = panicString.ToString();
			DateTime UtcNow = DateTime.UtcNow;
			string panicname = UtcNow.ToString("yyMMdd_HHmmss") + ".txt";
      string outboxPath = FileUtil.ApplicationPath() + "\\messages\\";
      // Creates the folder when it is missing; the out prefix matches the out*.txt pattern that
      // MailError counts.
      System.IO.Directory.CreateDirectory(outboxPath);
			StreamWriter sw = new StreamWriter(outboxPath + "out" + panicname);
			sw.Write(panicText);
			sw.Close();

      // Bytes 0 to 2 from HandHeldToBytes, the UTC time from byte 3, route id from byte 9, text
      // from byte 13; e.g. 100 characters of text give a 113-byte message.
      byte[] msg = new byte[13 + panicText.Length];
      Global.HandHeldToBytes(msg, 0);
      NorleRio.FileUtil.DateTimeToBytes(msg, 3, UtcNow);
      NorleRio.FileUtil.Int32ToBytes(msg, 9, NorleRio.UserAppSettings.Default.RouteId);
      NorleRio.FileUtil.StringToBytes(msg, 13, panicText.Length, panicText);
      NorleRio.FileUtil fu = NorleRio.FileUtil.NewFileUtil(true);
			fu.Add('M', 5, msg);
      fu.Close();
      MessageBox.Show("Panic Alert Sent!");
      this.txtPanicMessage.Text = string.Empty;
    }

    /// <summary>
    /// Reading runs only while this form is active, so scans made while another form is in front do
    /// not reach BarcodeRead.
    /// </summary>
    private void FrmMain_Activated(object sender, System.EventArgs e)
    {
      if (NorleRio.ProvisionSettings.Default.AllowBarCodeScanMain)
      {
        bc.StartRead(new BarcodeReadEventHandler(BarcodeRead));
      }
    }

    private void FrmMain_Deactivate(object sender, System.EventArgs e)
    {
      if (NorleRio.ProvisionSettings.Default.AllowBarCodeScanMain)
      {
        bc.StopRead();
      }
    }

    /// <summary>
    /// Applies the truck chosen in frmbtnotify; with none chosen the labels stay as they are. The
    /// labels reread TruckNumber from the settings. NtBT is cleared only when the driver chose,
    /// since the automatic single-truck path never sets it.
    /// </summary>
    private void TruckChangeProc(object sender, EventArgs e)
    {
      if (this.frmbtnotify.SelectedTruck != null)
      {
        this.gpsHandler.SetNewTruck(this.frmbtnotify.SelectedTruck);
        this.lblTruck.Text = "TRUCK " + NorleRio.UserAppSettings.Default.TruckNumber;
        this.lblTruck2.Text = this.lblTruck.Text;
        this.lblTruck3.Text = this.lblTruck.Text;
      }
      if (!this.frmbtnotify.AutoChange)
        this.ResetNotificationBits = NtBT;
    }

    private void stsBar_Click(object sender, EventArgs e)
    {
      ReactivatePopup();
    }

    #region Consolidate Code
    /// <summary>
    /// Shared by both consolidate lists.
    /// </summary>
    private void lstStopsAll_MouseDown(object sender, MouseEventArgs e)
    {
      custX = e.X;
      custY = e.Y;
    }

    /// <summary>
    /// A drag begins once a button is down and the pointer has moved more than 5 pixels vertically;
    /// the item selected at that moment is the one that will move.
    /// </summary>
    private void lstStopsAll_MouseMove(object sender, MouseEventArgs e)
    {
      if (!draggingFrom && e.Button != MouseButtons.None && Math.Abs(e.Y - custY) > 5)
      {
        this.lstStopsAll.Refresh();
        dragIndexFrom = this.lstStopsAll.SelectedIndex;
        draggingFrom = true;
      }
    }

    private void lstStopsAll_MouseUp(object sender, MouseEventArgs e)
    {
      if (draggingFrom && this.lstStopsAll.SelectedIndex != -1)
      {
        // e.Y is relative to lstStopsAll; adding its top (0) gives tab coordinates, e.g. a release
        // at 150 falls in lstStopsCons at 140 to 222 and moves the item. X needs no offset since
        // both lists start at 0.
        int y = e.Y + this.lstStopsAll.Location.Y;
        if (this.lstStopsCons.Bounds.Contains(new Point(e.X, y)))
          MoveTo(dragIndexFrom);
      }
      draggingFrom = false;
    }

    private void lstStopsCons_MouseMove(object sender, MouseEventArgs e)
    {
      if (!draggingTo && e.Button != MouseButtons.None && Math.Abs(custY - e.Y) > 5)
      {
        this.lstStopsCons.Refresh();
        dragIndexTo = this.lstStopsCons.SelectedIndex;
        draggingTo = true;
      }
    }

    private void lstStopsCons_MouseUp(object sender, MouseEventArgs e)
    {
      if (draggingTo && this.lstStopsCons.SelectedIndex != -1)
      {
        // lstStopsAll sits above, so a drop there has negative Y; e.g. -30 plus the top of 140
        // gives 110, inside lstStopsAll, and the item returns.
        if (e.Y < 0)
        {
          int x = e.X;
          int y = this.lstStopsCons.Location.Y + e.Y;
          if (this.lstStopsAll.Bounds.Contains(new Point(x, y)))
            MoveFrom(dragIndexTo);
        }
      }
      draggingTo = false;
    }

    private void mnuUnconsolidate_Click(object sender, EventArgs e)
    {
      if (this.lstStopsCons.Items.Count > 0)
      {
        if (MessageBox.Show("Are you sure you want to un-consolidate ALL the stops?", "Un-consolidate",
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) 
          == DialogResult.Yes)
        {
          RefreshConsStops(ViewStopType.All, -1);
        }
      }
    }

    private void mnuUnconslidateSingle_Click(object sender, EventArgs e)
    {
      if (this.lstStopsCons.SelectedIndex >= 0)
      {
        MoveFrom(this.lstStopsCons.SelectedIndex);
      }
    }

    private void lstStopsAll_DoubleClick(object sender, EventArgs e)
    {
      if (this.lstStopsAll.SelectedIndex >= 0)
      {
        MoveTo(this.lstStopsAll.SelectedIndex);
      }
    }

    /// <summary>
    /// Opens the group as one stop by the first item's type: delivery and trailer drop use
    /// frmDelivery with StopId -1 and the group, pickup and trailer pick use ShowPickupScreen(-2).
    /// Other types open nothing, but in every case completion is recomputed and the group is
    /// cleared.
    /// </summary>
    private void mnuConsOpen_Click(object sender, EventArgs e)
    {
      if (this.lstStopsCons.Items.Count > 0)
      {
        ViewStopType vst = this.lstStopsCons.Items[0].StopType;
        switch (vst)
        {
          case NorleRio.ViewStopType.Delivery:
          case NorleRio.ViewStopType.TrailerDrop:
            Cursor.Current = Cursors.WaitCursor;
            using (frmDelivery frm = new frmDelivery())
            {
              frm.client = this._client;
              frm.TrailerDrop = (vst == NorleRio.ViewStopType.TrailerDrop);
              frm.StopId = -1;
              frm.consStops = this.lstStopsCons.Items;
              frm.ShowDialog();
            }
            break;
          case NorleRio.ViewStopType.TrailerPick:
          case NorleRio.ViewStopType.Pickup:
            bool trailerPick = vst == NorleRio.ViewStopType.TrailerPick;
            ShowPickupScreen(-2, trailerPick);
            break;
        }
        this.AllStopsComplete = Global.CheckStopsComplete(false);
        RefreshConsStops(ViewStopType.All, -1);
      }
    }

    /// <summary>
    /// The width is stored in the settings object for FrmMain_Load to restore, and mirrored to
    /// lstStopsCons.
    /// </summary>
    private void lstStopsAll_ColumnWidthChanged(object sender, EventArgs e)
    {
      UserAppSettings.Default.ConsColumn = this.lstStopsAll.LeftColumn;
      this.lstStopsCons.LeftColumn = this.lstStopsAll.LeftColumn;
    }

		#endregion


		/// <summary>
		/// Copies the index to the combos not on the current tab; their handlers copy it back to
		/// cboView, and since that index is unchanged no further change event follows. The list
		/// then refreshes once here.
		/// </summary>
		private void cboView_SelectedIndexChanged_1(object sender, System.EventArgs e)
		{
			if (this.tabMain.TabPages[this.tabMain.SelectedIndex] != this.tabBoth)
				this.cboViewB.SelectedIndex = this.cboView.SelectedIndex;
			if (this.tabMain.TabPages[this.tabMain.SelectedIndex] != this.tabPickup)
				this.cboViewP.SelectedIndex = this.cboView.SelectedIndex;
			this.RefreshList(null, null);
		}

		/// <summary>
		/// cboViewP and cboViewB only pass their index on; the refresh happens in cboView's
		/// handler.
		/// </summary>
		private void cboViewP_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.cboView.SelectedIndex = this.cboViewP.SelectedIndex;
		}

		private void cboViewB_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.cboView.SelectedIndex = this.cboViewB.SelectedIndex;
		}

    private void mnuConsolidate_Popup(object sender, EventArgs e)
    {
      NorleRio.ListViewCust lsv = (NorleRio.ListViewCust)((ContextMenu)sender).SourceControl;
      // Same as contextMenu_Popup.
      lsv.SelectItem(lsv.PointToClient(Control.MousePosition).Y);
    }

        /// <summary>
        /// The route text boxes act as labels: every key is marked handled, so nothing typed
        /// reaches them.
        /// </summary>
        private void lblRoute_KeyPress(object sender, KeyPressEventArgs e)
        {
          e.Handled = true;    // eat all keystrokes...
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// tmrMain's 1000 ms interval set here is the unit behind gpsTick and viewTick, and each
		/// list tab carries its own copy of the Open and Enroute buttons and the labels, wired to
		/// shared handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuPickup = new System.Windows.Forms.MenuItem();
			this.menuRequestRoute = new System.Windows.Forms.MenuItem();
			this.menuUnplannedStop = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuLogOff = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.tmrMain = new System.Windows.Forms.Timer();
			this.lblTime = new System.Windows.Forms.Label();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnStop2 = new System.Windows.Forms.Button();
			this.btnStop3 = new System.Windows.Forms.Button();
			this.lblView = new System.Windows.Forms.Label();
			this.pnlAdHoc = new System.Windows.Forms.Panel();
			this.lblAHStatus = new System.Windows.Forms.Label();
			this.btnAHReject = new System.Windows.Forms.Button();
			this.txtAHReason = new System.Windows.Forms.TextBox();
			this.lblAHReas = new System.Windows.Forms.Label();
			this.btnAHAccept = new System.Windows.Forms.Button();
			this.lblAHVolume = new System.Windows.Forms.Label();
			this.lblAHPieces = new System.Windows.Forms.Label();
			this.lblAHWeight = new System.Windows.Forms.Label();
			this.lblAHVol = new System.Windows.Forms.Label();
			this.lblAHPcs = new System.Windows.Forms.Label();
			this.lblAHWgt = new System.Windows.Forms.Label();
			this.lblAHPhone = new System.Windows.Forms.Label();
			this.lblAHCity = new System.Windows.Forms.Label();
			this.lblAHAddress = new System.Windows.Forms.Label();
			this.lblAHName = new System.Windows.Forms.Label();
			this.lblAHCustomer = new System.Windows.Forms.Label();
			this.lblPickupRequest = new System.Windows.Forms.Label();
			this.lblRoute = new System.Windows.Forms.TextBox();
			this.lblRoute2 = new System.Windows.Forms.TextBox();
			this.lblRoute3 = new System.Windows.Forms.TextBox();
			this.lblTruck = new System.Windows.Forms.Label();
			this.lblTruck2 = new System.Windows.Forms.Label();
			this.lblTruck3 = new System.Windows.Forms.Label();
			this.lblIMEI = new System.Windows.Forms.Label();
			this.lblIMEI2 = new System.Windows.Forms.Label();
			this.lblIMEI3 = new System.Windows.Forms.Label();
			this.tabMain = new System.Windows.Forms.TabControl();
			this.tabDelivery = new System.Windows.Forms.TabPage();
			this.lblManifestD = new System.Windows.Forms.Label();
			this.cboView = new System.Windows.Forms.ComboBox();
			this.btnEnRoute = new System.Windows.Forms.Button();
			this.tabPickup = new System.Windows.Forms.TabPage();
			this.lblManifestP = new System.Windows.Forms.Label();
			this.cboViewP = new System.Windows.Forms.ComboBox();
			this.btnEnRoute1 = new System.Windows.Forms.Button();
			this.tabBoth = new System.Windows.Forms.TabPage();
			this.lblManifestB = new System.Windows.Forms.Label();
			this.cboViewB = new System.Windows.Forms.ComboBox();
			this.btnEnRoute2 = new System.Windows.Forms.Button();
			this.tabPanic = new System.Windows.Forms.TabPage();
			this.lblOptMessage = new System.Windows.Forms.Label();
			this.txtPanicMessage = new System.Windows.Forms.TextBox();
			this.btnPanic = new System.Windows.Forms.Button();
			this.tabConsolidate = new System.Windows.Forms.TabPage();
			this.mnuConsolidate = new System.Windows.Forms.ContextMenu();
			this.mnuConsOpen = new System.Windows.Forms.MenuItem();
			this.mnuUnconsolidate = new System.Windows.Forms.MenuItem();
			this.mnuUnconslidateSingle = new System.Windows.Forms.MenuItem();
			this.mnuEnrouteCons = new System.Windows.Forms.MenuItem();
			this.mnuArrivedCons = new System.Windows.Forms.MenuItem();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuEnroute = new System.Windows.Forms.MenuItem();
			this.menuArrived = new System.Windows.Forms.MenuItem();
			this.stsBar = new OpenNETCF.Windows.Forms.StatusBarEx();
			this.lstStopsCons = new NorleRio.ListViewCust();
			this.lstStopsAll = new NorleRio.ListViewCust();
			this.pnlAdHoc.SuspendLayout();
			this.tabMain.SuspendLayout();
			this.tabDelivery.SuspendLayout();
			this.tabPickup.SuspendLayout();
			this.tabBoth.SuspendLayout();
			this.tabPanic.SuspendLayout();
			this.tabConsolidate.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.MenuItems.Add(this.menuItem6);
			this.menuItem1.MenuItems.Add(this.menuPickup);
			this.menuItem1.MenuItems.Add(this.menuRequestRoute);
			this.menuItem1.MenuItems.Add(this.menuUnplannedStop);
			this.menuItem1.MenuItems.Add(this.menuItem7);
			this.menuItem1.MenuItems.Add(this.menuLogOff);
			this.menuItem1.Text = "Menu";
			// 
			// menuItem6
			// 
			this.menuItem6.Text = "Messages";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click_1);
			// 
			// menuPickup
			// 
			this.menuPickup.Text = "Pickup";
			this.menuPickup.Click += new System.EventHandler(this.menuPickup_Click);
			// 
			// menuRequestRoute
			// 
			this.menuRequestRoute.Text = "Request Route";
			this.menuRequestRoute.Click += new System.EventHandler(this.menuRequestRoute_Click);
			// 
			// menuUnplannedStop
			// 
			this.menuUnplannedStop.Text = "Unplanned Delay";
			this.menuUnplannedStop.Click += new System.EventHandler(this.menuUnplannedStop_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Text = "View Logs";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuLogOff
			// 
			this.menuLogOff.Text = "Log Off";
			this.menuLogOff.Click += new System.EventHandler(this.menuLogOff_Click_1);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Home";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click_1);
			// 
			// tmrMain
			// 
			this.tmrMain.Interval = 1000;
			this.tmrMain.Tick += new System.EventHandler(this.tmrMain_Tick);
			// 
			// lblTime
			// 
			this.lblTime.Location = new System.Drawing.Point(116, 0);
			this.lblTime.Name = "lblTime";
			this.lblTime.Size = new System.Drawing.Size(81, 16);
			// 
			// btnStop
			// 
			this.btnStop.Location = new System.Drawing.Point(173, 202);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(64, 16);
			this.btnStop.TabIndex = 3;
			this.btnStop.Text = "Open";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// btnStop2
			// 
			this.btnStop2.Location = new System.Drawing.Point(173, 202);
			this.btnStop2.Name = "btnStop2";
			this.btnStop2.Size = new System.Drawing.Size(64, 16);
			this.btnStop2.TabIndex = 3;
			this.btnStop2.Text = "Open";
			this.btnStop2.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// btnStop3
			// 
			this.btnStop3.Location = new System.Drawing.Point(173, 202);
			this.btnStop3.Name = "btnStop3";
			this.btnStop3.Size = new System.Drawing.Size(64, 16);
			this.btnStop3.TabIndex = 3;
			this.btnStop3.Text = "Open";
			this.btnStop3.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// lblView
			// 
			this.lblView.Location = new System.Drawing.Point(0, 0);
			this.lblView.Name = "lblView";
			this.lblView.Size = new System.Drawing.Size(100, 20);
			// 
			// pnlAdHoc
			// 
			this.pnlAdHoc.Controls.Add(this.lblAHStatus);
			this.pnlAdHoc.Controls.Add(this.btnAHReject);
			this.pnlAdHoc.Controls.Add(this.txtAHReason);
			this.pnlAdHoc.Controls.Add(this.lblAHReas);
			this.pnlAdHoc.Controls.Add(this.btnAHAccept);
			this.pnlAdHoc.Controls.Add(this.lblAHVolume);
			this.pnlAdHoc.Controls.Add(this.lblAHPieces);
			this.pnlAdHoc.Controls.Add(this.lblAHWeight);
			this.pnlAdHoc.Controls.Add(this.lblAHVol);
			this.pnlAdHoc.Controls.Add(this.lblAHPcs);
			this.pnlAdHoc.Controls.Add(this.lblAHWgt);
			this.pnlAdHoc.Controls.Add(this.lblAHPhone);
			this.pnlAdHoc.Controls.Add(this.lblAHCity);
			this.pnlAdHoc.Controls.Add(this.lblAHAddress);
			this.pnlAdHoc.Controls.Add(this.lblAHName);
			this.pnlAdHoc.Controls.Add(this.lblAHCustomer);
			this.pnlAdHoc.Controls.Add(this.lblPickupRequest);
			this.pnlAdHoc.Location = new System.Drawing.Point(0, 0);
			this.pnlAdHoc.Name = "pnlAdHoc";
			this.pnlAdHoc.Size = new System.Drawing.Size(240, 244);
			this.pnlAdHoc.Visible = false;
			this.pnlAdHoc.GotFocus += new System.EventHandler(this.pnlAdHoc_GotFocus);
			// 
			// lblAHStatus
			// 
			this.lblAHStatus.ForeColor = System.Drawing.SystemColors.Highlight;
			this.lblAHStatus.Location = new System.Drawing.Point(64, 164);
			this.lblAHStatus.Name = "lblAHStatus";
			this.lblAHStatus.Size = new System.Drawing.Size(168, 16);
			// 
			// btnAHReject
			// 
			this.btnAHReject.Location = new System.Drawing.Point(160, 220);
			this.btnAHReject.Name = "btnAHReject";
			this.btnAHReject.Size = new System.Drawing.Size(72, 20);
			this.btnAHReject.TabIndex = 26;
			this.btnAHReject.Text = "Reject";
			this.btnAHReject.Click += new System.EventHandler(this.btnAHReject_Click);
			// 
			// txtAHReason
			// 
			this.txtAHReason.Location = new System.Drawing.Point(4, 180);
			this.txtAHReason.MaxLength = 40;
			this.txtAHReason.Multiline = true;
			this.txtAHReason.Name = "txtAHReason";
			this.txtAHReason.Size = new System.Drawing.Size(228, 36);
			this.txtAHReason.TabIndex = 25;
			// 
			// lblAHReas
			// 
			this.lblAHReas.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblAHReas.Location = new System.Drawing.Point(4, 164);
			this.lblAHReas.Name = "lblAHReas";
			this.lblAHReas.Size = new System.Drawing.Size(56, 16);
			this.lblAHReas.Text = "Reason";
			// 
			// btnAHAccept
			// 
			this.btnAHAccept.Location = new System.Drawing.Point(76, 220);
			this.btnAHAccept.Name = "btnAHAccept";
			this.btnAHAccept.Size = new System.Drawing.Size(72, 20);
			this.btnAHAccept.TabIndex = 22;
			this.btnAHAccept.Text = "Accept";
			this.btnAHAccept.Click += new System.EventHandler(this.btnAHAccept_Click);
			// 
			// lblAHVolume
			// 
			this.lblAHVolume.Location = new System.Drawing.Point(72, 130);
			this.lblAHVolume.Name = "lblAHVolume";
			this.lblAHVolume.Size = new System.Drawing.Size(136, 15);
			// 
			// lblAHPieces
			// 
			this.lblAHPieces.Location = new System.Drawing.Point(72, 145);
			this.lblAHPieces.Name = "lblAHPieces";
			this.lblAHPieces.Size = new System.Drawing.Size(136, 15);
			// 
			// lblAHWeight
			// 
			this.lblAHWeight.Location = new System.Drawing.Point(72, 115);
			this.lblAHWeight.Name = "lblAHWeight";
			this.lblAHWeight.Size = new System.Drawing.Size(136, 15);
			// 
			// lblAHVol
			// 
			this.lblAHVol.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblAHVol.Location = new System.Drawing.Point(4, 130);
			this.lblAHVol.Name = "lblAHVol";
			this.lblAHVol.Size = new System.Drawing.Size(64, 15);
			this.lblAHVol.Text = "Volume";
			// 
			// lblAHPcs
			// 
			this.lblAHPcs.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblAHPcs.Location = new System.Drawing.Point(4, 145);
			this.lblAHPcs.Name = "lblAHPcs";
			this.lblAHPcs.Size = new System.Drawing.Size(64, 15);
			this.lblAHPcs.Text = "Pieces";
			// 
			// lblAHWgt
			// 
			this.lblAHWgt.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblAHWgt.Location = new System.Drawing.Point(4, 115);
			this.lblAHWgt.Name = "lblAHWgt";
			this.lblAHWgt.Size = new System.Drawing.Size(64, 15);
			this.lblAHWgt.Text = "Weight";
			// 
			// lblAHPhone
			// 
			this.lblAHPhone.Location = new System.Drawing.Point(12, 100);
			this.lblAHPhone.Name = "lblAHPhone";
			this.lblAHPhone.Size = new System.Drawing.Size(205, 13);
			this.lblAHPhone.Text = "phone";
			// 
			// lblAHCity
			// 
			this.lblAHCity.Location = new System.Drawing.Point(12, 84);
			this.lblAHCity.Name = "lblAHCity";
			this.lblAHCity.Size = new System.Drawing.Size(205, 13);
			this.lblAHCity.Text = "city";
			// 
			// lblAHAddress
			// 
			this.lblAHAddress.Location = new System.Drawing.Point(12, 68);
			this.lblAHAddress.Name = "lblAHAddress";
			this.lblAHAddress.Size = new System.Drawing.Size(205, 13);
			this.lblAHAddress.Text = "address";
			// 
			// lblAHName
			// 
			this.lblAHName.Location = new System.Drawing.Point(12, 52);
			this.lblAHName.Name = "lblAHName";
			this.lblAHName.Size = new System.Drawing.Size(205, 12);
			this.lblAHName.Text = "name";
			// 
			// lblAHCustomer
			// 
			this.lblAHCustomer.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblAHCustomer.Location = new System.Drawing.Point(4, 32);
			this.lblAHCustomer.Name = "lblAHCustomer";
			this.lblAHCustomer.Size = new System.Drawing.Size(103, 17);
			this.lblAHCustomer.Text = "Customer Info";
			// 
			// lblPickupRequest
			// 
			this.lblPickupRequest.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblPickupRequest.Location = new System.Drawing.Point(8, 8);
			this.lblPickupRequest.Name = "lblPickupRequest";
			this.lblPickupRequest.Size = new System.Drawing.Size(144, 20);
			this.lblPickupRequest.Text = "Pickup Request";
			// 
			// lblRoute
			// 
			this.lblRoute.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblRoute.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lblRoute.Location = new System.Drawing.Point(2, 208);
			this.lblRoute.Name = "lblRoute";
			this.lblRoute.Size = new System.Drawing.Size(168, 19);
			this.lblRoute.TabIndex = 18;
			this.lblRoute.WordWrap = false;
			this.lblRoute.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lblRoute_KeyPress);
			// 
			// lblRoute2
			// 
			this.lblRoute2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblRoute2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lblRoute2.Location = new System.Drawing.Point(2, 208);
			this.lblRoute2.Name = "lblRoute2";
			this.lblRoute2.ReadOnly = true;
			this.lblRoute2.Size = new System.Drawing.Size(164, 19);
			this.lblRoute2.TabIndex = 14;
			this.lblRoute2.WordWrap = false;
			this.lblRoute2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lblRoute_KeyPress);
			// 
			// lblRoute3
			// 
			this.lblRoute3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblRoute3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lblRoute3.Location = new System.Drawing.Point(2, 208);
			this.lblRoute3.Name = "lblRoute3";
			this.lblRoute3.Size = new System.Drawing.Size(164, 19);
			this.lblRoute3.TabIndex = 16;
			this.lblRoute3.WordWrap = false;
			this.lblRoute3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lblRoute_KeyPress);
			// 
			// lblTruck
			// 
			this.lblTruck.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lblTruck.Location = new System.Drawing.Point(0, 196);
			this.lblTruck.Name = "lblTruck";
			this.lblTruck.Size = new System.Drawing.Size(168, 12);
			// 
			// lblTruck2
			// 
			this.lblTruck2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lblTruck2.Location = new System.Drawing.Point(0, 196);
			this.lblTruck2.Name = "lblTruck2";
			this.lblTruck2.Size = new System.Drawing.Size(164, 12);
			// 
			// lblTruck3
			// 
			this.lblTruck3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lblTruck3.Location = new System.Drawing.Point(0, 196);
			this.lblTruck3.Name = "lblTruck3";
			this.lblTruck3.Size = new System.Drawing.Size(164, 12);
			// 
			// lblIMEI
			// 
			this.lblIMEI.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lblIMEI.Location = new System.Drawing.Point(0, 184);
			this.lblIMEI.Name = "lblIMEI";
			this.lblIMEI.Size = new System.Drawing.Size(164, 12);
			// 
			// lblIMEI2
			// 
			this.lblIMEI2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lblIMEI2.Location = new System.Drawing.Point(0, 184);
			this.lblIMEI2.Name = "lblIMEI2";
			this.lblIMEI2.Size = new System.Drawing.Size(164, 12);
			// 
			// lblIMEI3
			// 
			this.lblIMEI3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lblIMEI3.Location = new System.Drawing.Point(0, 184);
			this.lblIMEI3.Name = "lblIMEI3";
			this.lblIMEI3.Size = new System.Drawing.Size(164, 12);
			// 
			// tabMain
			// 
			this.tabMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tabMain.Controls.Add(this.tabDelivery);
			this.tabMain.Controls.Add(this.tabPickup);
			this.tabMain.Controls.Add(this.tabBoth);
			this.tabMain.Controls.Add(this.tabPanic);
			this.tabMain.Controls.Add(this.tabConsolidate);
			this.tabMain.Dock = System.Windows.Forms.DockStyle.None;
			this.tabMain.Location = new System.Drawing.Point(0, 3);
			this.tabMain.Name = "tabMain";
			this.tabMain.SelectedIndex = 0;
			this.tabMain.Size = new System.Drawing.Size(240, 245);
			this.tabMain.TabIndex = 9;
			this.tabMain.SelectedIndexChanged += new System.EventHandler(this.tabMain_SelectedIndexChanged);
			// 
			// tabDelivery
			// 
			this.tabDelivery.Controls.Add(this.lblManifestD);
			this.tabDelivery.Controls.Add(this.cboView);
			this.tabDelivery.Controls.Add(this.btnEnRoute);
			this.tabDelivery.Controls.Add(this.btnStop);
			this.tabDelivery.Controls.Add(this.lblRoute);
			this.tabDelivery.Controls.Add(this.lblTruck);
			this.tabDelivery.Controls.Add(this.lblIMEI);
			this.tabDelivery.Location = new System.Drawing.Point(0, 0);
			this.tabDelivery.Name = "tabDelivery";
			this.tabDelivery.Size = new System.Drawing.Size(240, 222);
			this.tabDelivery.Text = "Delivery";
			// 
			// lblManifestD
			// 
			this.lblManifestD.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblManifestD.Location = new System.Drawing.Point(3, 0);
			this.lblManifestD.Name = "lblManifestD";
			this.lblManifestD.Size = new System.Drawing.Size(93, 20);
			this.lblManifestD.Text = "Manifest";
			// 
			// cboView
			// 
			this.cboView.Location = new System.Drawing.Point(101, 0);
			this.cboView.Name = "cboView";
			this.cboView.Size = new System.Drawing.Size(136, 22);
			this.cboView.TabIndex = 17;
			this.cboView.SelectedIndexChanged += new System.EventHandler(this.cboView_SelectedIndexChanged_1);
			// 
			// btnEnRoute
			// 
			this.btnEnRoute.Location = new System.Drawing.Point(173, 182);
			this.btnEnRoute.Name = "btnEnRoute";
			this.btnEnRoute.Size = new System.Drawing.Size(64, 16);
			this.btnEnRoute.TabIndex = 7;
			this.btnEnRoute.Text = "Enroute";
			this.btnEnRoute.Click += new System.EventHandler(this.btnEnRoute_Click);
			// 
			// tabPickup
			// 
			this.tabPickup.Controls.Add(this.lblManifestP);
			this.tabPickup.Controls.Add(this.cboViewP);
			this.tabPickup.Controls.Add(this.btnEnRoute1);
			this.tabPickup.Controls.Add(this.btnStop2);
			this.tabPickup.Controls.Add(this.lblRoute2);
			this.tabPickup.Controls.Add(this.lblTruck2);
			this.tabPickup.Controls.Add(this.lblIMEI2);
			this.tabPickup.Location = new System.Drawing.Point(0, 0);
			this.tabPickup.Name = "tabPickup";
			this.tabPickup.Size = new System.Drawing.Size(240, 222);
			this.tabPickup.Text = "Pickup";
			// 
			// lblManifestP
			// 
			this.lblManifestP.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblManifestP.Location = new System.Drawing.Point(3, 0);
			this.lblManifestP.Name = "lblManifestP";
			this.lblManifestP.Size = new System.Drawing.Size(93, 20);
			this.lblManifestP.Text = "Manifest";
			// 
			// cboViewP
			// 
			this.cboViewP.Location = new System.Drawing.Point(101, 0);
			this.cboViewP.Name = "cboViewP";
			this.cboViewP.Size = new System.Drawing.Size(136, 22);
			this.cboViewP.TabIndex = 13;
			this.cboViewP.SelectedIndexChanged += new System.EventHandler(this.cboViewP_SelectedIndexChanged);
			// 
			// btnEnRoute1
			// 
			this.btnEnRoute1.Location = new System.Drawing.Point(173, 182);
			this.btnEnRoute1.Name = "btnEnRoute1";
			this.btnEnRoute1.Size = new System.Drawing.Size(64, 16);
			this.btnEnRoute1.TabIndex = 8;
			this.btnEnRoute1.Text = "Enroute";
			this.btnEnRoute1.Click += new System.EventHandler(this.btnEnRoute_Click);
			// 
			// tabBoth
			// 
			this.tabBoth.Controls.Add(this.lblManifestB);
			this.tabBoth.Controls.Add(this.cboViewB);
			this.tabBoth.Controls.Add(this.btnEnRoute2);
			this.tabBoth.Controls.Add(this.btnStop3);
			this.tabBoth.Controls.Add(this.lblRoute3);
			this.tabBoth.Controls.Add(this.lblTruck3);
			this.tabBoth.Controls.Add(this.lblIMEI3);
			this.tabBoth.Location = new System.Drawing.Point(0, 0);
			this.tabBoth.Name = "tabBoth";
			this.tabBoth.Size = new System.Drawing.Size(240, 222);
			this.tabBoth.Text = "Both";
			// 
			// lblManifestB
			// 
			this.lblManifestB.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblManifestB.Location = new System.Drawing.Point(3, 0);
			this.lblManifestB.Name = "lblManifestB";
			this.lblManifestB.Size = new System.Drawing.Size(93, 20);
			this.lblManifestB.Text = "Manifest";
			// 
			// cboViewB
			// 
			this.cboViewB.Location = new System.Drawing.Point(101, 0);
			this.cboViewB.Name = "cboViewB";
			this.cboViewB.Size = new System.Drawing.Size(136, 22);
			this.cboViewB.TabIndex = 15;
			this.cboViewB.SelectedIndexChanged += new System.EventHandler(this.cboViewB_SelectedIndexChanged);
			// 
			// btnEnRoute2
			// 
			this.btnEnRoute2.Location = new System.Drawing.Point(173, 182);
			this.btnEnRoute2.Name = "btnEnRoute2";
			this.btnEnRoute2.Size = new System.Drawing.Size(64, 16);
			this.btnEnRoute2.TabIndex = 8;
			this.btnEnRoute2.Text = "Enroute";
			this.btnEnRoute2.Click += new System.EventHandler(this.btnEnRoute_Click);
			// 
			// tabPanic
			// 
			this.tabPanic.Controls.Add(this.lblOptMessage);
			this.tabPanic.Controls.Add(this.txtPanicMessage);
			this.tabPanic.Controls.Add(this.btnPanic);
			this.tabPanic.Location = new System.Drawing.Point(0, 0);
			this.tabPanic.Name = "tabPanic";
			this.tabPanic.Size = new System.Drawing.Size(232, 219);
			this.tabPanic.Text = "Panic";
			// 
			// lblOptMessage
			// 
			this.lblOptMessage.Location = new System.Drawing.Point(19, 41);
			this.lblOptMessage.Name = "lblOptMessage";
			this.lblOptMessage.Size = new System.Drawing.Size(137, 20);
			this.lblOptMessage.Text = "Optional Message";
			// 
			// txtPanicMessage
			// 
			this.txtPanicMessage.Location = new System.Drawing.Point(19, 64);
			this.txtPanicMessage.Multiline = true;
			this.txtPanicMessage.Name = "txtPanicMessage";
			this.txtPanicMessage.Size = new System.Drawing.Size(198, 105);
			this.txtPanicMessage.TabIndex = 1;
			this.txtPanicMessage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPanicMessage_KeyPress);
			// 
			// btnPanic
			// 
			this.btnPanic.ForeColor = System.Drawing.Color.Red;
			this.btnPanic.Location = new System.Drawing.Point(54, 180);
			this.btnPanic.Name = "btnPanic";
			this.btnPanic.Size = new System.Drawing.Size(125, 32);
			this.btnPanic.TabIndex = 0;
			this.btnPanic.Text = "Panic!";
			this.btnPanic.Click += new System.EventHandler(this.btnPanic_Click);
			// 
			// tabConsolidate
			// 
			this.tabConsolidate.Controls.Add(this.lstStopsCons);
			this.tabConsolidate.Controls.Add(this.lstStopsAll);
			this.tabConsolidate.Location = new System.Drawing.Point(0, 0);
			this.tabConsolidate.Name = "tabConsolidate";
			this.tabConsolidate.Size = new System.Drawing.Size(232, 219);
			this.tabConsolidate.Text = "Consolidate";
			// 
			// mnuConsolidate
			// 
			this.mnuConsolidate.MenuItems.Add(this.mnuConsOpen);
			this.mnuConsolidate.MenuItems.Add(this.mnuUnconsolidate);
			this.mnuConsolidate.MenuItems.Add(this.mnuUnconslidateSingle);
			this.mnuConsolidate.MenuItems.Add(this.mnuEnrouteCons);
			this.mnuConsolidate.MenuItems.Add(this.mnuArrivedCons);
			this.mnuConsolidate.Popup += new System.EventHandler(this.mnuConsolidate_Popup);
			// 
			// mnuConsOpen
			// 
			this.mnuConsOpen.Text = "Open";
			this.mnuConsOpen.Click += new System.EventHandler(this.mnuConsOpen_Click);
			// 
			// mnuUnconsolidate
			// 
			this.mnuUnconsolidate.Text = "Un-Consolidate All";
			this.mnuUnconsolidate.Click += new System.EventHandler(this.mnuUnconsolidate_Click);
			// 
			// mnuUnconslidateSingle
			// 
			this.mnuUnconslidateSingle.Text = "Un-Consolidate Single";
			this.mnuUnconslidateSingle.Click += new System.EventHandler(this.mnuUnconslidateSingle_Click);
			// 
			// mnuEnrouteCons
			// 
			this.mnuEnrouteCons.Text = "Enroute";
			this.mnuEnrouteCons.Click += new System.EventHandler(this.btnEnRoute_Click);
			// 
			// mnuArrivedCons
			// 
			this.mnuArrivedCons.Text = "Arrived";
			this.mnuArrivedCons.Click += new System.EventHandler(this.menuArrived_Click);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.Add(this.menuEnroute);
			this.contextMenu.MenuItems.Add(this.menuArrived);
			this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
			// 
			// menuEnroute
			// 
			this.menuEnroute.Text = "Enroute";
			this.menuEnroute.Click += new System.EventHandler(this.btnEnRoute_Click);
			// 
			// menuArrived
			// 
			this.menuArrived.Text = "Arrived";
			this.menuArrived.Click += new System.EventHandler(this.menuArrived_Click);
			// 
			// stsBar
			// 
			this.stsBar.BackColor = System.Drawing.SystemColors.Control;
			this.stsBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.stsBar.Location = new System.Drawing.Point(0, 248);
			this.stsBar.Name = "stsBar";
			this.stsBar.ShowPanels = true;
			this.stsBar.Size = new System.Drawing.Size(240, 20);
			this.stsBar.TabIndex = 14;
			this.stsBar.Click += new System.EventHandler(this.stsBar_Click);
			// 
			// lstStopsCons
			// 
			this.lstStopsCons.ContextMenu = this.mnuConsolidate;
			this.lstStopsCons.Location = new System.Drawing.Point(0, 140);
			this.lstStopsCons.Name = "lstStopsCons";
			this.lstStopsCons.Size = new System.Drawing.Size(240, 82);
			this.lstStopsCons.TabIndex = 7;
			this.lstStopsCons.Text = "Cust;Pro#";
			this.lstStopsCons.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstStopsCons_MouseMove);
			this.lstStopsCons.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstStopsAll_MouseDown);
			this.lstStopsCons.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstStopsCons_MouseUp);
			this.lstStopsCons.DoubleClick += new System.EventHandler(this.mnuConsOpen_Click);
			// 
			// lstStopsAll
			// 
			this.lstStopsAll.Location = new System.Drawing.Point(0, 0);
			this.lstStopsAll.Name = "lstStopsAll";
			this.lstStopsAll.Size = new System.Drawing.Size(240, 139);
			this.lstStopsAll.TabIndex = 6;
			this.lstStopsAll.Text = "Cust;Pro#";
			this.lstStopsAll.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstStopsAll_MouseMove);
			this.lstStopsAll.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstStopsAll_MouseDown);
			this.lstStopsAll.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstStopsAll_MouseUp);
			this.lstStopsAll.ColumnWidthChanged += new System.EventHandler(this.lstStopsAll_ColumnWidthChanged);
			this.lstStopsAll.DoubleClick += new System.EventHandler(this.lstStopsAll_DoubleClick);
			// 
			// FrmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.stsBar);
			this.Controls.Add(this.tabMain);
			this.Controls.Add(this.lblView);
			this.Controls.Add(this.pnlAdHoc);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "FrmMain";
			this.Text = "SolneLor";
			this.Deactivate += new System.EventHandler(this.FrmMain_Deactivate);
			this.Load += new System.EventHandler(this.FrmMain_Load);
			this.Closed += new System.EventHandler(this.FrmMain_Closed);
			this.Activated += new System.EventHandler(this.FrmMain_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmMain_Closing);
			this.pnlAdHoc.ResumeLayout(false);
			this.tabMain.ResumeLayout(false);
			this.tabDelivery.ResumeLayout(false);
			this.tabPickup.ResumeLayout(false);
			this.tabBoth.ResumeLayout(false);
			this.tabPanic.ResumeLayout(false);
			this.tabConsolidate.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

	}
}
