/*
 * Sets up the device's local SQL Server Compact database when this splash form first appears. The
 * load handler runs a pre-init command file, shows the assembly version and the phone's imei
 * value, and starts a one-shot timer. The timer's tick then does all the work in one synchronous
 * pass: it creates the inbox folder, the database and its tables, runs column checks that extend
 * older tables, and imports tab-delimited lookup lists and optional comma-delimited inspection
 * lists through DbFunc. Each import is described by the parallel arrays held as fields. The pass
 * ends by running a post-init command file and closing the form, while UpdateLabels and ItemUpdate
 * report each step on screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TAPI;
using SolneLor;
using System.IO;
using System.Data.SqlServerCe;
using NorleRio;
using System.Reflection;
using System.Data.Common;

namespace SolneLor
{
	/// <summary>
	/// Each import below is described by four parallel arrays of equal length (column names, column
	/// indexes, maximum lengths and data types), and position i of every array describes the same
	/// column.
	/// </summary>
	public class frmSplash : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblMethod;
		private System.Windows.Forms.Timer tmrMain;
		private System.Windows.Forms.ListBox lstStatus;
		private System.Windows.Forms.Label lblList;
		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.Label lblProgress;
		private System.Windows.Forms.ProgressBar barProgress;
		/// <summary>
		/// prodtype and osd both load through these arrays. The one-element index array is
		/// zero-filled by C# to {0}, and the type array holds the DTypes value whose number is 0.
		/// </summary>
		private string[] prodFields = new string[] {"name"};
		private int[] prodColIndex = new int[1];
		private int[] prodMaxLengths = new int[] {30};
		private DbFunc.DTypes[] prodDTypes = new DbFunc.DTypes[1];
		/// <summary>
		/// Lengths follow the rescodes table: screenx is nchar(2) and name is nchar(30). The two
		/// bit columns carry 0, as every non-string entry in these arrays does.
		/// </summary>
		private string[] rescodeFields = new string[] {"screenx", "complete", "sigreq", "name"};
		private int[] rescodeColIndex = new int[] {0, 1, 2, 3};
		private int[] rescodeMaxLengths = new int[] {2, 0, 0, 30};
		private DbFunc.DTypes[] rescodeDTypes = new DbFunc.DTypes[] {DbFunc.DTypes.DbString, DbFunc.DTypes.DbBool, DbFunc.DTypes.DbBool, DbFunc.DTypes.DbString};
		private string[] toaddrFields = new string[] {"addr"};
		private int[] toaddrColIndex = new int[1];
		private int[] toaddrMaxLengths = new int[] {128};
		private DbFunc.DTypes[] toaddrDTypes = new DbFunc.DTypes[1];
		private string[] provinceFields = new string[] {"name"};
		private int[] provinceColIndex = new int[1];
		private int[] provinceMaxLengths = new int[] {30};
		private DbFunc.DTypes[] provinceDTypes = new DbFunc.DTypes[1];
		/// <summary>
		/// Both rtypes columns are nchar(40). The type array is left holding the enum's zero value
		/// for both entries.
		/// </summary>
		private string[] rtypeFields = new string[] {"return_type", "sub_type"};
		private int[] rtypeColIndex = new int[] {0, 1};
		private int[] rtypeMaxLengths = new int[] {40, 40};
		private DbFunc.DTypes[] rtypeDTypes = new DbFunc.DTypes[2];
		/// <summary>
		/// The names are listed in a different order from the bottles table (bpercase, price,
		/// descr), so index 0 pairs with price and index 1 with bpercase rather than following
		/// table order.
		/// </summary>
		private string[] bottleFields = new string[] {"price", "bpercase", "descr"};
		private int[] bottleColIndex = new int[] {0, 1, 2};
		private int[] bottleMaxLengths = new int[] {0, 0, 20};
		private DbFunc.DTypes[] bottleDTypes = new DbFunc.DTypes[] {DbFunc.DTypes.DbDouble, DbFunc.DTypes.DbInt, DbFunc.DTypes.DbString};
		/// <summary>
		/// Used for acclist, whose name column is nchar(25).
		/// </summary>
		private string[] billFields = new string[] {"name"};
		private int[] billColIndex = new int[1];
		private int[] billMaxLengths = new int[] {25};
		private DbFunc.DTypes[] billDTypes = new DbFunc.DTypes[1];
		/// <summary>
		/// Shared by destcities, ordercomm, ordermode and ordertype, each of which has a single
		/// nchar(35) name column.
		/// </summary>
		private string[] transxFields = new string[] {"name"};
		private int[] transxColIndex = new int[1];
		private int[] transxMaxLengths = new int[] {35};
		private DbFunc.DTypes[] transxDTypes = new DbFunc.DTypes[1];

		/// <summary>
		/// The length 9 matches the units table's nchar(9) name column.
		/// </summary>
		private string[] unitsFields = new string[] {"name"};
		private int[] unitsColIndex = new int[] {0};
		private int[] unitsMaxLengths = new int[] {9};
		private DbFunc.DTypes[] unitsDTypes = new DbFunc.DTypes[1];
		/// <summary>
		/// Matches the delay table: breakflag is a bit with length 0, and descr is nchar(40).
		/// </summary>
		private string[] delayFields = new string[] {"breakflag", "descr"};
		private int[] delayColIndex = new int[] {0, 1};
		private int[] delayMaxLengths = new int[] {0, 40};
		private DbFunc.DTypes[] delayDTypes = new DbFunc.DTypes[] {DbFunc.DTypes.DbBool, DbFunc.DTypes.DbString};

		/// <summary>
		/// The indexes skip positions, and name i pairs with index i. For example, phone takes
		/// index 7, latitude 13 and longitude 14, while indexes 6 and 8 through 12 are not mapped.
		/// </summary>
		private string[] custColNames = new string[] {"cust_code", "name", "address", "city", "prov", "postal", "phone", "latitude", "longitude"};
		private int[] custColIndex = new int[] {0, 1, 2, 3, 4, 5, 7, 13, 14};
		private int[] custMaxLengths = new int[] {20, 45, 45, 35, 15, 15, 20, 0, 0};
		private DbFunc.DTypes[] custDTypes = new DbFunc.DTypes[] {DbFunc.DTypes.DbString, DbFunc.DTypes.DbString, DbFunc.DTypes.DbString, DbFunc.DTypes.DbString, DbFunc.DTypes.DbString, DbFunc.DTypes.DbString, DbFunc.DTypes.DbString, DbFunc.DTypes.DbDouble, DbFunc.DTypes.DbDouble};
		private string[] routeColNames = new string[] {"route_num", "stop_num", "cust_code", "order_num", "weight1", "weight2", "comment", "", "sched_arr", "sched_dep" };
		private int[] routeColIndex = new int[] {0, 1, 2, 4, 5, 6, 8, 9, 10, 11};
		private int[] routeMaxLengths = new int[] {0, 0, 20, 20, 0, 0, 80, 0, 0, 0};
		private DbFunc.DTypes[] routeDTypes = new DbFunc.DTypes[] {DbFunc.DTypes.DbInt, DbFunc.DTypes.DbInt, DbFunc.DTypes.DbString, DbFunc.DTypes.DbString, DbFunc.DTypes.DbDouble, DbFunc.DTypes.DbDouble, DbFunc.DTypes.DbString, DbFunc.DTypes.DbDate, DbFunc.DTypes.DbTime, DbFunc.DTypes.DbTime};
		/// <summary>
		/// Used for both pretrip and posttrip, whose columns are name nchar(40), severity int and
		/// status int.
		/// </summary>
		private string[] inspFields = new string[] {"name", "severity", "status"};
		private int[] inspColIndex = new int[] {0, 1, 2};
		private int[] inspMaxLengths = new int[] {40, 0, 0};
		private DbFunc.DTypes[] inspDTypes = new DbFunc.DTypes[] { DbFunc.DTypes.DbString, DbFunc.DTypes.DbInt, DbFunc.DTypes.DbInt };
		private System.Windows.Forms.Label lblIMEI;
		private System.Windows.Forms.Label lblIMEINum;



		/// <summary>
		/// Only builds the controls; all database work waits for Load and then the timer.
		/// </summary>
		public frmSplash()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Runs before the form is shown. It does only quick setup and leaves the long work to
		/// tmrMain_Tick.
		/// </summary>
		private void Splash_Load(object sender, System.EventArgs e)
		{
			// The pre-init command file runs ahead of everything else, including the title, the
			// phone query and all database work.
			MyProcess.ExecuteCmdFile(@"PreInit.cmd");

			// Appends the four-part version of the executing assembly to the caption, which
			// replaces the designer's plain "Initializing...".
			Text = "Initializing...  v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();

			string manufacturer;
			string model;
			string revision;
			string imei;
			string subscriberId;

			// The call fills all five values through out parameters, but only imei is shown on the
			// form.
			TAPI.PhoneInfo.Get(out manufacturer, out model, out revision, out imei, out subscriberId);

			lblIMEINum.Text = imei;

			// Starting the 250 ms timer instead of working here lets Load return, so the form can
			// be painted before the blocking setup begins.
			tmrMain.Enabled = true;
		}

		/// <summary>
		/// Sets the three status labels, for example ("Creating", "Table:", "stops"), and repaints
		/// each one at once.
		/// </summary>
		private void UpdateLabels(string method, string typ, string filename)
		{
			lblMethod.Text = method;
			// Update forces an immediate repaint. The tick handler holds the UI thread until it
			// finishes, so without it the labels would not change on screen during setup.
			lblMethod.Update();
			lblFile.Text = typ;
			lblFile.Update();
			lblFileName.Text = filename;
			lblFileName.Update();
		}

		/// <summary>
		/// Appends a line to the output list and repaints it straight away, for the same reason as
		/// UpdateLabels.
		/// </summary>
		private void ItemUpdate(string item)
		{
			lstStatus.Items.Add(item);
			lstStatus.Update();
		}

		/// <summary>
		/// Does the whole initialization in one synchronous pass: tables, then column checks, then
		/// imports, then the post-init command file, then closing.
		/// </summary>
		private void tmrMain_Tick(object sender, System.EventArgs e)
		{
			// Disabled first so the timer fires only once and the setup never runs a second time.
			tmrMain.Enabled = false;
			
			// CreateDirectory creates any missing parent folders and does nothing if the folder
			// already exists, so repeated starts are harmless here.
			Directory.CreateDirectory(@"\program files\solnelor\inbox\");
		
			UpdateLabels("Creating", "Database:", "Alderex.sdf");
			// The later CreateTable, ColumnCheck and ImportDelim calls pass no database path, only
			// table names.
			DbFunc.CreateDatabase(@"\My Documents\Alderex.sdf", @"<password>");
			ItemUpdate("Created database Alderex.sdf");

			UpdateLabels("Creating", "Table:", "stops");
			// stops is created without reqsignature and allow_minutes. The column checks below add
			// those two columns whether the table is new or left over from an older install.
			DbFunc.CreateTable("stops", @"CREATE TABLE stops (id int identity(1, 1), route_num nchar(25), accept_flag bit, stop_num int, stop_id int, stop_type nchar(1), cust_code nchar(20), contact nchar(40), name nchar(40), address nchar(40), address2 nchar(40), city nchar(40), prov nchar(40), country nchar(40), postal nchar(20), phone nchar(24), latitude float, longitude float, open_time datetime, close_time datetime, sched_arr datetime, sched_dep datetime, comp_date datetime, status int, complete bit, sent bit, sig image, clarify nchar(35), comment nchar(100), damage nchar(40), rescode nchar(30), spaceleft nchar(20), trailer nchar(20), trailer2 nchar(20), inComment ntext, cod_flag bit, pay_method integer, cod_amount float, check_number nchar(30), pay_in_full bit, amt_received float, enroute_flag bit, summary_flag bit, any_danger bit, receivers nchar(200), geofence ntext)");
			ItemUpdate("Created table stops");

			UpdateLabels("Creating", "Table:", "images");
			DbFunc.CreateTable("images", @"CREATE TABLE images (ndx int identity(1, 1), stop_id int, order_id int, img image)");
			ItemUpdate("Created table images");

			UpdateLabels("Creating", "Table:", "orders");
			// orders is created without host_id, reqreturn, reqcube, ispalletsealed,
			// reqpalletsealed, reqdangerous and tobeweighed, which the column checks add
			// afterwards.
			DbFunc.CreateTable("orders", @"CREATE TABLE orders (ndx int identity(1,1), stop_id int, order_num nchar(30), pieces int, weight float, volume float, footage float, comment nchar(80), weight_uofm nchar(3), size_uofm nchar(3), decl_value float, st_code nchar(20), st_name nchar(40), st_contact nchar(40), st_address1 nchar(40), st_address2 nchar(40), st_city nchar(40), st_prov nchar(40), st_postal nchar(40), st_phone nchar(24), osdcomment nchar(100), damage nchar(40), custprosticky nchar(200), danger bit, cube_on_bill bit, commentx ntext, osdpieces int, osdprodcode nchar(25), skids int, commodity nchar(35), mode nchar(35), commtype nchar(35), floor_space int)");
			ItemUpdate("Created table orders");

			UpdateLabels("Creating", "Table:", "items");
			DbFunc.CreateTable("items", @"CREATE TABLE items (ndx int identity(1, 1), order_id int, item_type nchar(25), damage nchar(40), comments nchar(250), item_code nchar(25), pieces int, danger bit, osdpieces int, osdprodcode nchar(25))");
			ItemUpdate("Created table items");

			UpdateLabels("Creating", "Table:", "details");
			DbFunc.CreateTable("details", @"CREATE TABLE details (ndx int identity(1, 1), host_id int, order_id int, pallet int, pallet_floor float, pieces int, piece_type nchar(20), weight float, weight_type nchar(20), temperature float, temp_type nchar(20), misc float, misc_type nchar(20), commodity nchar(20), ref_id nchar(50))");
			ItemUpdate("Created table details");

			UpdateLabels("Creating", "Table:", "cube");
			DbFunc.CreateTable("cube", @"CREATE TABLE cube (ndx int identity(1, 1), order_id int, qty int, length float, width float, height float, cube float)");
			ItemUpdate("Created table cube");

			UpdateLabels("Creating", "Table:", "prodtype");
			DbFunc.CreateTable("prodtype", @"CREATE TABLE prodtype (ndx int identity(1, 1), name nchar(30))");
			ItemUpdate("Created table prodtype");

			UpdateLabels("Creating", "Table:", "osd");
			DbFunc.CreateTable("osd", @"CREATE TABLE osd (ndx int identity(1, 1), name nchar(30))");
			ItemUpdate("Created table osd");

			UpdateLabels("Creating", "Table:", "rescodes");
			DbFunc.CreateTable("rescodes", @"CREATE TABLE rescodes (ndx int identity(1, 1), screenx nchar(2), complete bit, sigreq bit, name nchar(30))");
			ItemUpdate("Created table rescodes");

			UpdateLabels("Creating", "Table:", "province");
			DbFunc.CreateTable("province", @"CREATE TABLE province (ndx int identity(1, 1), name nchar(30))");
			ItemUpdate("Created table province");

			UpdateLabels("Creating", "Table:", "toaddr");
			DbFunc.CreateTable("toaddr", @"CREATE TABLE toaddr (ndx int identity(1, 1), addr nchar(128))");
			ItemUpdate("Created table toaddr");

			UpdateLabels("Creating", "Table:", "bottles");
			// From bottles onward no ItemUpdate follows each table. As a result, the output list
			// names only the database and the eleven tables created above.
			DbFunc.CreateTable("bottles", @"CREATE TABLE bottles (ndx int identity(1, 1), bpercase int, price float, descr nchar(20))");

			UpdateLabels("Creating", "Table:", "acclist");
			DbFunc.CreateTable("acclist", @"CREATE TABLE acclist (ndx int identity(1, 1), name nchar(25))");

			UpdateLabels("Creating", "Table:", "destcities");
			DbFunc.CreateTable("destcities", @"CREATE TABLE destcities (ndx int identity(1, 1), name nchar(35))");

			UpdateLabels("Creating", "Table:", "ordercomm");
			DbFunc.CreateTable("ordercomm", @"CREATE TABLE ordercomm (ndx int identity(1, 1), name nchar(35))");

			UpdateLabels("Creating", "Table:", "ordertype");
			DbFunc.CreateTable("ordertype", @"CREATE TABLE ordertype (ndx int identity(1, 1), name nchar(35))");

			UpdateLabels("Creating", "Table:", "ordermode");
			DbFunc.CreateTable("ordermode", @"CREATE TABLE ordermode (ndx int identity(1, 1), name nchar(35))");

			UpdateLabels("Creating", "Table:", "units");
			DbFunc.CreateTable("units", @"CREATE TABLE units (ndx int identity(1, 1), name nchar(9))");

			UpdateLabels("Creating", "Table:", "delay");
			DbFunc.CreateTable("delay", @"CREATE TABLE delay (ndx int identity(1, 1), breakflag bit, descr nchar(40))");

			UpdateLabels("Creating", "Table:", "returns");
			// returns includes order_num here, and a column check further down also covers older
			// copies of the table that lack it.
			DbFunc.CreateTable("returns", @"CREATE TABLE returns (ndx int identity(1,1), stop_id int, order_num nchar(30), return_type nchar(40), sub_type nchar(40), quantity int)");

			UpdateLabels("Creating", "Table:", "rtypes");
			// rtypes has the same two nchar(40) columns that returns uses for return_type and
			// sub_type.
			DbFunc.CreateTable("rtypes", @"CREATE TABLE rtypes (ndx int identity(1,1), return_type nchar(40), sub_type nchar(40))");

			UpdateLabels("Creating", "Table:", "billitems");
			DbFunc.CreateTable("billitems", @"CREATE TABLE billitems (ndx int identity(1,1), order_id int, descr nchar(25))");

			UpdateLabels("Creating", "Table:", "pretrip");
			// pretrip and posttrip share one layout, so a single set of insp arrays serves both
			// imports.
			DbFunc.CreateTable("pretrip", @"CREATE TABLE pretrip (ndx int identity(1,1), name nchar(40), severity int, status int)");

			UpdateLabels("Creating", "Table:", "posttrip");
			DbFunc.CreateTable("posttrip", @"CREATE TABLE posttrip (ndx int identity(1,1), name nchar(40), severity int, status int)");

			UpdateLabels("Creating", "Table:", "btlist");
			DbFunc.CreateTable("btlist", @"CREATE TABLE btlist (ndx int identity(1,1), unit_num nchar(10), gps_id nchar(15))");
																		 
			//
			// Begin column checks for updates from old versions
			//
			DbFunc.ColumnCheck("stops", "open_time", "ALTER TABLE stops ADD open_time DATETIME;UPDATE stops SET open_time = 0");
			// Each check names a table, a column and the SQL that adds it, with statements
			// separated by semicolons. Where the SQL also runs an UPDATE, existing rows get a
			// value: 0 for close_time, 0 for allow_minutes, an empty string for receivers. Checks
			// with only an ALTER leave existing rows NULL in the new column.
			DbFunc.ColumnCheck("stops", "close_time", "ALTER TABLE stops ADD close_time DATETIME;UPDATE stops SET close_time = 0");
			DbFunc.ColumnCheck("stops", "enroute_flag", "ALTER TABLE stops ADD enroute_flag BIT;UPDATE stops SET enroute_flag = 0");
			DbFunc.ColumnCheck("orders", "commentx", "ALTER TABLE orders ADD commentx NTEXT");
			// summary_flag is the one flag backfilled to 1. enroute_flag and any_danger are
			// backfilled to 0.
			DbFunc.ColumnCheck("stops", "summary_flag", "ALTER TABLE stops ADD summary_flag BIT;UPDATE stops SET summary_flag = 1");
			DbFunc.ColumnCheck("stops", "any_danger", "ALTER TABLE stops ADD any_danger BIT;UPDATE stops SET any_danger = 0");
			DbFunc.ColumnCheck("stops", "receivers", "ALTER TABLE stops ADD receivers NCHAR(200);UPDATE stops SET receivers = ''");
			DbFunc.ColumnCheck("stops", "geofence", "ALTER TABLE stops ADD geofence NTEXT");
			DbFunc.ColumnCheck("stops", "trailer2", "ALTER TABLE stops ADD trailer2 NCHAR(20)");
			DbFunc.ColumnCheck("stops", "reqsignature", "ALTER TABLE stops ADD reqsignature BIT");
			DbFunc.ColumnCheck("stops", "allow_minutes", "ALTER TABLE stops ADD allow_minutes INT;UPDATE stops SET allow_minutes = 0");
			DbFunc.ColumnCheck("rescodes", "screenx", "ALTER TABLE rescodes ADD screenx NCHAR(2)");
			DbFunc.ColumnCheck("items", "osdpieces", "ALTER TABLE items ADD osdpieces INT");
			DbFunc.ColumnCheck("items", "osdprodcode", "ALTER TABLE items ADD osdprodcode NCHAR(25)");
			DbFunc.ColumnCheck("orders", "osdpieces", "ALTER TABLE orders ADD osdpieces INT");
			DbFunc.ColumnCheck("orders", "osdprodcode", "ALTER TABLE orders ADD osdprodcode NCHAR(25)");
			DbFunc.ColumnCheck("orders", "skids", "ALTER TABLE orders ADD skids INT");
			DbFunc.ColumnCheck("orders", "floor_space", "ALTER TABLE orders ADD floor_space INT");
			DbFunc.ColumnCheck("orders", "commodity", "ALTER TABLE orders ADD commodity NCHAR(35)");
			DbFunc.ColumnCheck("orders", "mode", "ALTER TABLE orders ADD mode NCHAR(35)");
			DbFunc.ColumnCheck("orders", "commtype", "ALTER TABLE orders ADD commtype NCHAR(35)");
			DbFunc.ColumnCheck("orders", "custprosticky", "ALTER TABLE orders ADD custprosticky NCHAR(200)");
			DbFunc.ColumnCheck("orders", "host_id", "ALTER TABLE orders ADD host_id INT");
			DbFunc.ColumnCheck("orders", "reqreturn", "ALTER TABLE orders ADD reqreturn BIT");
			DbFunc.ColumnCheck("orders", "reqcube", "ALTER TABLE orders ADD reqcube BIT");
			DbFunc.ColumnCheck("orders", "ispalletsealed", "ALTER TABLE orders ADD ispalletsealed BIT");
			DbFunc.ColumnCheck("orders", "reqpalletsealed", "ALTER TABLE orders ADD reqpalletsealed BIT");
			DbFunc.ColumnCheck("orders", "reqdangerous", "ALTER TABLE orders ADD reqdangerous BIT");
			DbFunc.ColumnCheck("orders", "tobeweighed", "ALTER TABLE orders ADD tobeweighed BIT");
			DbFunc.ColumnCheck("acclist", "name", "ALTER TABLE acclist ADD name NCHAR(25);UPDATE acclist SET name = descr");
			DbFunc.ColumnCheck("returns", "order_num", "ALTER TABLE returns ADD order_num NCHAR(30);UPDATE returns SET order_num = ''");

			//Light up the UI controls
			lblProgress.Visible = true;
			// The progress label is repainted at once; the bar becomes visible here and is handed
			// to each import below.
			lblProgress.Update();
			barProgress.Visible = true;

			UpdateLabels("Searching", "File:", "prodtype.txt");
			// The label shows "prodtype.txt", but this call passes only the table name, the tab
			// delimiter and the four prod arrays.
			DbFunc.ImportDelim(barProgress, "\t", "prodtype", prodFields, prodColIndex, prodMaxLengths, prodDTypes);

			UpdateLabels("Searching", "File:", "osd.txt");
			// osd reuses the prodtype arrays, so it loads the same single name column with a
			// 30-character limit.
			DbFunc.ImportDelim(barProgress, "\t", "osd", prodFields, prodColIndex, prodMaxLengths, prodDTypes);

			UpdateLabels("Searching", "File:", "rescodes.txt");
			DbFunc.ImportDelim(barProgress, "\t", "rescodes", rescodeFields, rescodeColIndex, rescodeMaxLengths, rescodeDTypes);

			UpdateLabels("Searching", "File:", "province.txt");
			DbFunc.ImportDelim(barProgress, "\t", "province", provinceFields, provinceColIndex, provinceMaxLengths, provinceDTypes);

			UpdateLabels("Searching", "File:", "toaddr.txt");
			DbFunc.ImportDelim(barProgress, "\t", "toaddr", toaddrFields, toaddrColIndex, toaddrMaxLengths, toaddrDTypes);

			UpdateLabels("Searching", "File:", "bottles.txt");
			DbFunc.ImportDelim(barProgress, "\t", "bottles", bottleFields, bottleColIndex, bottleMaxLengths, bottleDTypes);

			UpdateLabels("Searching", "File:", "acclist.txt");
			// acclist loads through the bill arrays, giving one name column of up to 25
			// characters.
			DbFunc.ImportDelim(barProgress, "\t", "acclist", billFields, billColIndex, billMaxLengths, billDTypes);

			UpdateLabels("Searching", "File:", "destcities.txt");
			// This and the next three imports share the transx arrays, because their tables have
			// the same single nchar(35) name column.
			DbFunc.ImportDelim(barProgress, "\t", "destcities", transxFields, transxColIndex, transxMaxLengths, transxDTypes);

			UpdateLabels("Searching", "File:", "ordercomm.txt");
			DbFunc.ImportDelim(barProgress, "\t", "ordercomm", transxFields, transxColIndex, transxMaxLengths, transxDTypes);

			UpdateLabels("Searching", "File:", "ordermode.txt");
			DbFunc.ImportDelim(barProgress, "\t", "ordermode", transxFields, transxColIndex, transxMaxLengths, transxDTypes);

			UpdateLabels("Searching", "File:", "ordertype.txt");
			DbFunc.ImportDelim(barProgress, "\t", "ordertype", transxFields, transxColIndex, transxMaxLengths, transxDTypes);

			UpdateLabels("Searching", "File:", "units.txt");
			DbFunc.ImportDelim(barProgress, "\t", "units", unitsFields, unitsColIndex, unitsMaxLengths, unitsDTypes);

			UpdateLabels("Searching", "File:", "rtypes.txt");
			// Two columns are mapped here, return_type from index 0 and sub_type from index 1,
			// each limited to 40 characters.
			DbFunc.ImportDelim(barProgress, "\t", "rtypes", rtypeFields, rtypeColIndex, rtypeMaxLengths, rtypeDTypes);

			UpdateLabels("Searching", "File:", "delay.txt");
			DbFunc.ImportDelim(barProgress, "\t", "delay", delayFields, delayColIndex, delayMaxLengths, delayDTypes);

			// Only an exact empty string skips the import. Any other setting value, including
			// null, reaches the call.
			if (ProvisionSettings.Default.PreTripInspection != string.Empty)
			{
				UpdateLabels("Searching", "File:", ProvisionSettings.Default.PreTripInspection);
				// Unlike the lookups, this overload takes the file name from the settings and
				// splits records on commas instead of tabs.
				DbFunc.ImportDelim(barProgress, ",", "pretrip", ProvisionSettings.Default.PreTripInspection, inspFields, inspColIndex, inspMaxLengths, inspDTypes);
			}

			if (ProvisionSettings.Default.PostTripInspection != string.Empty)
			{
				UpdateLabels("Searching", "File:", ProvisionSettings.Default.PostTripInspection);
				// Same as the pre-trip import but filling posttrip, with the same insp arrays and
				// the same comma delimiter.
				DbFunc.ImportDelim(barProgress, ",", "posttrip", ProvisionSettings.Default.PostTripInspection, inspFields, inspColIndex, inspMaxLengths, inspDTypes);
			}

			// The progress controls are hidden again once every import has run, and the labels
			// then show "Done" with the other two cleared.
			lblProgress.Visible = false;
			barProgress.Visible = false;
			UpdateLabels("Done", string.Empty, string.Empty);
			
			// The post-init command file runs only after every table, check and import is done,
			// and the form closes right after it.
			MyProcess.ExecuteCmdFile(@"PostInit.cmd");

			// Bye!
			this.Close();
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// With disposing true, releases the designer container that owns the timer. The base class
		/// is disposed in both cases.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblMethod = new System.Windows.Forms.Label();
			this.tmrMain = new System.Windows.Forms.Timer();
			this.lstStatus = new System.Windows.Forms.ListBox();
			this.lblList = new System.Windows.Forms.Label();
			this.lblFileName = new System.Windows.Forms.Label();
			this.lblFile = new System.Windows.Forms.Label();
			this.lblProgress = new System.Windows.Forms.Label();
			this.barProgress = new System.Windows.Forms.ProgressBar();
			this.lblIMEI = new System.Windows.Forms.Label();
			this.lblIMEINum = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblMethod
			// 
			this.lblMethod.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblMethod.Location = new System.Drawing.Point(12, 12);
			this.lblMethod.Name = "lblMethod";
			this.lblMethod.Size = new System.Drawing.Size(211, 22);
			this.lblMethod.Text = "Creating";
			// 
			// tmrMain
			// 
			this.tmrMain.Interval = 250;
			this.tmrMain.Tick += new System.EventHandler(this.tmrMain_Tick);
			// 
			// lstStatus
			// 
			this.lstStatus.Location = new System.Drawing.Point(12, 142);
			this.lstStatus.Name = "lstStatus";
			this.lstStatus.Size = new System.Drawing.Size(216, 114);
			this.lstStatus.TabIndex = 8;
			// 
			// lblList
			// 
			this.lblList.Location = new System.Drawing.Point(12, 126);
			this.lblList.Name = "lblList";
			this.lblList.Size = new System.Drawing.Size(100, 13);
			this.lblList.Text = "Output";
			// 
			// lblFileName
			// 
			this.lblFileName.Location = new System.Drawing.Point(78, 43);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Size = new System.Drawing.Size(145, 20);
			// 
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(17, 43);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(55, 20);
			this.lblFile.Text = "File:";
			// 
			// lblProgress
			// 
			this.lblProgress.Location = new System.Drawing.Point(17, 63);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(100, 18);
			this.lblProgress.Text = "Progress";
			this.lblProgress.Visible = false;
			// 
			// barProgress
			// 
			this.barProgress.Location = new System.Drawing.Point(16, 84);
			this.barProgress.Name = "barProgress";
			this.barProgress.Size = new System.Drawing.Size(207, 22);
			this.barProgress.Visible = false;
			// 
			// lblIMEI
			// 
			this.lblIMEI.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblIMEI.Location = new System.Drawing.Point(8, 264);
			this.lblIMEI.Name = "lblIMEI";
			this.lblIMEI.Size = new System.Drawing.Size(27, 20);
			this.lblIMEI.Text = "UA";
			// 
			// lblIMEINum
			// 
			this.lblIMEINum.Location = new System.Drawing.Point(41, 264);
			this.lblIMEINum.Name = "lblIMEINum";
			this.lblIMEINum.Size = new System.Drawing.Size(136, 20);
			// 
			// frmSplash
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.lblIMEINum);
			this.Controls.Add(this.lblIMEI);
			this.Controls.Add(this.lblFileName);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.lblProgress);
			this.Controls.Add(this.barProgress);
			this.Controls.Add(this.lblList);
			this.Controls.Add(this.lstStatus);
			this.Controls.Add(this.lblMethod);
			this.MinimizeBox = false;
			this.Name = "frmSplash";
			this.Text = "Initializing...";
			this.Load += new System.EventHandler(this.Splash_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
