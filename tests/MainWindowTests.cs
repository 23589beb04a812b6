/*
 * Drives the main window against one saved route of seven stops. The constructor feeds a route
 * frame through the client's ProcessStop and refreshes the list. Each test then switches tabs,
 * sets filters or invokes the form's handlers by name through Ui, and reads back the shown rows or
 * the queued outbox records. The route has a start and an end at the yard, three stops with
 * orders, and the lower-case 'p' and 'd' stops with none, so each tab and filter has rows to keep
 * and rows to drop. Ui.Answer gives the chosen result to the modal forms and message boxes a
 * handler opens, so the handler returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Intermec.DataCollection;
using NorleRio;
using Xunit;

namespace SolneLor.Tests
{
    /// <summary>
    /// The main window over a route saved by Client as dispatch sends it: manifest (J4), open a stop
    /// (J5), Enroute and Arrived (J12), consolidate (J13).
    /// </summary>
    public class MainWindowTests : TestBase
    {
        /// <summary>
        /// Indexes into tabMain's pages, passed to Tab.
        /// </summary>
        const int Delivery = 0, Pickup = 1, Consolidate = 4;
        /// <summary>
        /// One main window per test, built in the constructor and disposed in Dispose; xUnit
        /// creates a new instance of the class for each test.
        /// </summary>
        readonly FrmMain frm;

        public MainWindowTests()
        {
            // Set before the window is built; the trailer number is the one the drop stop shows,
            // since that stop's line names no trailer of its own.
            UserAppSettings.Default.RouteNumber = "R1";
            UserAppSettings.Default.TrailerNumber = "TR5";
            // Lets BarcodeRead on the main window act on scans, which the open and consolidate
            // tests send.
            ProvisionSettings.Default.ChangeKey("AllowBarCodeScanMain", true);
            frm = Ui.NewMain();
            // The frame is the letter R followed by the seven stop lines joined with newlines.
            // Stop numbers 1 to 5 set the order on the tabs; start and end both carry 0 and show
            // an empty number.
            Ui.Call(frm._client, "ProcessStop", Encoding.ASCII.GetBytes("R" + string.Join("\n",
                Stop("S", 1000, 0, "North Yard", 43.5101, -79.8832, "07:00", ""),
                Stop("D", 1001, 1, "Acme Hardware", 43.4452, -79.6677, "08:30", "", "ORD5001", "ORD5002"),
                Stop("P", 1002, 2, "Bolt Supply", 43.3255, -79.7990, "10:00", "", "PU6001"),
                Stop("p", 1003, 3, "Crate & Co", 43.2707, -79.8530, "11:15", "TR9"),
                Stop("d", 1004, 4, "Dairy Farms", 43.4870, -79.9870, "12:30", ""),
                Stop("D", 1005, 5, "Fresh Foods", 43.5170, -79.8770, "13:30", "", "ORD5003"),
                Stop("E", 1006, 0, "North Yard", 43.5101, -79.8832, "16:00", ""))), false);
            frm.RefreshList(null, null);   // what the route's arrival starts (Client.RefreshHandler)
        }

        public override void Dispose()
        {
            frm.Dispose();
            base.Dispose();
        }

        [Fact]
        public void ManifestListsEachTabsStopsInStopOrderWithTrailers()
        {
            Tab(Delivery);
            // Start and end rows have an empty number, hence the leading space; the pickups
            // numbered 2 and 3 are not on this tab.
            Assert.Equal(new[] { " North Yard", "1 Acme Hardware", "4 Dairy Farms", "5 Fresh Foods", " North Yard" }, Rows());
            // Row 2 is stop 1004, type 'd', whose line names no trailer.
            MyListViewItem drop = View().Items[2] as MyListViewItem;
            Assert.Equal(TrailerType.Drop, drop.TrailerFlag);
            Assert.Equal("TR5", drop.TrailerNum);     // the driver's trailer

            Tab(Pickup);
            Assert.Equal(new[] { " North Yard", "2 Bolt Supply", "3 Crate & Co", " North Yard" }, Rows());
            // Row 2 here is stop 1003, type 'p', whose line names trailer TR9.
            MyListViewItem pick = View().Items[2] as MyListViewItem;
            Assert.Equal(TrailerType.Pickup, pick.TrailerFlag);
            Assert.Equal("TR9", pick.TrailerNum);
        }

        [Fact]
        public void FiltersKeepIncompleteStopsOrThoseWithinTwoOrTenKm()
        {
            // Marks the first delivery done so the incomplete filter has a stop to drop.
            DbFunc.DoSQL("UPDATE stops SET complete = 1 WHERE stop_id = 1001");
            Global.LastLatitude = 43.5101F;     // at the yard
            Global.LastLongitude = -79.8832F;
            Tab(Delivery);
            // Before a filter is chosen, the completed stop is still listed: five rows.
            Assert.Equal(5, Rows().Length);
            // Filter 1 drops the completed stop.
            Filter(1);
            Assert.Equal(new[] { " North Yard", "4 Dairy Farms", "5 Fresh Foods", " North Yard" }, Rows());
            // Filter 2 keeps stops within 2 km. The last delivery is about 0.9 km away: 0.0069° of
            // latitude is 0.77 km and 0.0062° of longitude at 43.5° is 0.50 km. The yard rows are
            // at zero. Stop 4 lies about 8.8 km away.
            Filter(2);
            Assert.Equal(new[] { " North Yard", "5 Fresh Foods", " North Yard" }, Rows());
            // Filter 3, at 10 km, takes the 8.8 km stop back. The completed stop is about 19 km
            // away and stays out either way.
            Filter(3);
            Assert.Equal(new[] { " North Yard", "4 Dairy Farms", "5 Fresh Foods", " North Yard" }, Rows());
        }

        [Fact]
        public void DistanceCheckRefreshesWhenTheLastStopLeavesTheLimit()
        {
            // With the start stop done, the filtered list opens on the delivery rather than on the
            // yard start.
            DbFunc.DoSQL("UPDATE stops SET complete = 1 WHERE stop_id = 1000");
            Global.LastLatitude = 43.5230F;     // 1.8 km from the yard, 0.9 km from Fresh Foods
            Global.LastLongitude = -79.8700F;
            Tab(Delivery);
            Filter(2);
            // The completed start is left out, although the position is within 2 km of it.
            Assert.Equal(new[] { "5 Fresh Foods", " North Yard" }, Rows());
            Global.LastLatitude = 43.5260F;     // 2.25 km from the yard (the end stop, listed last)
            Global.LastLongitude = -79.8660F;
            // ViewDistanceCheck filters again against the moved position, with no tab or filter
            // change. The end stop is now 1.77 km north and 1.39 km east, about 2.25 km, so it
            // goes. The delivery, at about 1.3 km, stays.
            Ui.Call(frm, "ViewDistanceCheck");
            Assert.Equal(new[] { "5 Fresh Foods" }, Rows());
        }

        [Fact]
        public void ArrivalsWithinTheSetMinutesAreHighlightedUntilTheStopIsDone()
        {
            // A bare list, so the items' arrival times and completed flags are the only inputs.
            ListViewSP view = new ListViewSP(false);
            // Arrival times are clock strings. done differs from early only in being completed,
            // and none has no time.
            MyListViewItem early = Item("00:01", false), late = Item("23:59", false), none = Item("", false), done = Item("00:01", true);
            view.Items.AddRange(new[] { early, late, none, done });
            view.UpdateArrivalTimes();
            Assert.False(early.LateArrival);  // off by default (-1)

            // With 15, the window opens 15 minutes before the arrival. An arrival at 00:01 is
            // inside it at any hour; 23:59 is inside only from 23:44 on.
            ProvisionSettings.Default.ChangeKey("MinutesToHiLiteAppTime", 15);
            view.UpdateArrivalTimes();
            Assert.True(early.LateArrival);
            // The expected value follows the clock, so the check holds whatever time of day the
            // test runs.
            Assert.Equal(DateTime.Now.TimeOfDay >= new TimeSpan(23, 44, 0), late.LateArrival);
            // An empty arrival time is never flagged.
            Assert.False(none.LateArrival);
            Assert.True(done.LateArrival);
        }

        [Fact]
        public void OpenAndScanOpenTheFormForTheStopsType()
        {
            Tab(Delivery);
            // Row 3 is the last delivery. The form gets the local row id, not the dispatch number;
            // StopId looks up that local id.
            Assert.Equal(StopId(1005), ((frmDelivery)Open(3, "btnStop_Click")).StopId);
            // A double-click on the start row opens the start/end form instead.
            Assert.Equal("S", ((frmStartEnd)Open(0, "listView_DoubleClick")).StopType);
            Tab(Pickup);
            Assert.Equal("p", ((frmTrailer)Open(2, "btnStop_Click")).StopType);   // a trailer pick without orders

            // Scanning an order number finds its stop and opens the delivery form for it; only
            // that form is cancelled.
            using (Ui.Answer a = new Ui.Answer(f => f is frmDelivery, DialogResult.Cancel))
            {
                Ui.Call(frm, "BarcodeRead", null, new BarcodeReadEventArgs("ORD5003"));
                Assert.Equal(StopId(1005), ((frmDelivery)a.Seen).StopId);
            }
        }

        [Fact]
        public void EnrouteAndArrivedQueueTheirRecordsAndMarkTheStop()
        {
            Tab(Delivery);
            // Row 1 is the first delivery.
            View().SelectedIndex = 1;
            using (Ui.Answer a = new Ui.Answer(f => f is frmEnroute, DialogResult.OK))
                Ui.Invoke(frm, "btnEnRoute_Click");
            // The row's number gains an (E) mark, and the selection stays on the same row.
            Assert.Equal("1 (E) Acme Hardware", Rows()[1]);
            Assert.Equal(1, View().SelectedIndex);
            // Arrived asks for confirmation in a message box; Yes lets it go on.
            using (new Ui.Answer(Ui.Answer.IsMessageBox, DialogResult.Yes))
                Ui.Invoke(frm, "menuArrived_Click");
            Assert.Equal("1 (A) Acme Hardware", Rows()[1]);
            // Enroute queues an E record and Arrived a T record, each carrying the dispatch stop
            // id.
            Assert.Equal(new[] { "E1001", "T1001" }, Records());
        }

        [Fact]
        public void PreTripInspectionComesFirstAndOnlyOkLiftsIt()
        {
            Tab(Delivery);
            View().SelectedIndex = 1;
            // Set by hand, so the next Enroute or Arrived starts with the inspection.
            frm.PreTripFlag = true;
            using (Ui.Answer a = new Ui.Answer(f => f is frmTripInspection, DialogResult.Cancel))
            {
                Ui.Invoke(frm, "btnEnRoute_Click");
                Assert.True(((frmTripInspection)a.Seen).PreTrip);
            }
            // Cancel leaves the inspection pending.
            Assert.True(frm.PreTripFlag);
            using (new Ui.Answer(f => f is frmTripInspection, DialogResult.OK))
                Ui.Invoke(frm, "menuArrived_Click");
            // An OK inspection clears the flag but does not carry on with the press that opened
            // it: the stop still shows Open and nothing is queued.
            Assert.False(frm.PreTripFlag);
            Assert.Equal("Open", Ui.Field<Button>(frm, "btnStop").Text);
            Assert.Empty(Records());
        }

        [Fact]
        public void ConsolidatedStopsGoEnrouteArriveAndOpenTogether()
        {
            // The stops not yet grouped, and the group being built.
            ListViewCust all = Ui.Field<ListViewCust>(frm, "lstStopsAll"), cons = Ui.Field<ListViewCust>(frm, "lstStopsCons");
            Tab(Consolidate);
            // Only the three stops that carry orders are offered; the start, the end and the two
            // stops without orders are not.
            Assert.Equal(new[] { "Acme Hardware", "Bolt Supply", "Fresh Foods" }, all.Items.ConvertAll(i => i.CustName));
            all.SelectedIndex = 0;
            // A double-click moves the selected stop into the group.
            Ui.Invoke(frm, "lstStopsAll_DoubleClick");
            // A group keeps to one stop type: the pickup is left out.
            Assert.Equal(new[] { "Fresh Foods" }, all.Items.ConvertAll(i => i.CustName));
            Ui.Call(frm, "BarcodeRead", null, new BarcodeReadEventArgs("ORD5003"));   // scan, as on the device
            // The scanned order's stop joins the group, which leaves nothing to offer.
            Assert.Empty(all.Items);
            Assert.Equal(new[] { "Acme Hardware", "Fresh Foods" }, cons.Items.ConvertAll(i => i.CustName));

            // Selecting any member is enough: Enroute and Arrived act on the whole group.
            cons.SelectedIndex = 1;
            using (new Ui.Answer(f => f is frmEnroute, DialogResult.OK))
                Ui.Invoke(frm, "btnEnRoute_Click");
            using (new Ui.Answer(Ui.Answer.IsMessageBox, DialogResult.Yes))
                Ui.Invoke(frm, "menuArrived_Click");
            Assert.True(cons.Items.TrueForAll(i => i.EnrouteFlag && i.ArrivedFlag));
            // One record per member, all E records before any T, in group order.
            Assert.Equal(new[] { "E1001", "E1005", "T1001", "T1005" }, Records());

            Ui.Call(frm, "MoveFrom", 0);   // ungroup one: its marks go
            Assert.False(all.Items[0].EnrouteFlag || all.Items[0].ArrivedFlag);
            List<string> opened = null;
            // The predicate copies the names of the stops the form was given at the moment it
            // shows. The assignment inside it is never null, so it still matches every delivery
            // form.
            using (Ui.Answer a = new Ui.Answer(f => f is frmDelivery && (opened = ((frmDelivery)f).consStops.ConvertAll(i => i.CustName)) != null, DialogResult.Cancel))
            {
                Ui.Invoke(frm, "mnuConsOpen_Click");
                Assert.Equal(StopId(1005), ((frmDelivery)a.Seen).StopId);   // opened with -1, it works as the group's first stop
            }
            // Only the member left in the group goes to the form.
            Assert.Equal(new[] { "Fresh Foods" }, opened);
            Assert.Empty(cons.Items);   // the group is done with

            all.LeftColumn = 84;   // as the start sets the saved column
            // Setting the divider on one list saves it and moves the other list's divider to the
            // same column.
            Assert.Equal(84, UserAppSettings.Default.ConsColumn);
            Assert.Equal(84, cons.LeftColumn);
        }

        [Fact]
        public void ConsolidateListKeepsItsSelectionAndDividerInsideTheList()
        {
            ListViewCust all = Ui.Field<ListViewCust>(frm, "lstStopsAll");
            Tab(Consolidate);
            // The last row is selected.
            all.SelectedIndex = all.Items.Count - 1;
            Ui.Call(all, "OnKeyDown", new KeyEventArgs(Keys.Down));     // Down on the last row keeps it
            Assert.Equal(all.Items.Count - 1, all.SelectedIndex);

            // The press starts on the divider; the release happens outside the list.
            int column = all.LeftColumn;
            Ui.Call(all, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, column, 5, 0));
            Ui.Call(all, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, -4, 5, 0));   // released left of the list
            // The saved column is still the starting one.
            Assert.Equal(column, UserAppSettings.Default.ConsColumn);

            all.Height = 20;                                            // no room for a row: lays out, no throw
            all.Refresh();
        }

        /// <summary>One stop line of a route frame ('R') as Client.SaveStop reads it.</summary>
        static string Stop(string type, int id, int num, string name, double lat, double lon, string arrive, string trailer, params string[] orders)
        {
            StringBuilder s = new StringBuilder();
            // The type letter is written straight before the latitude, with no tab. The id fills
            // two fields, once bare and once after C, and the arrival time also fills two.
            // InvariantCulture keeps '.' as the decimal mark whatever the machine's culture. The
            // last field is the order count, and each order then adds its own tab-led block.
            s.AppendFormat(CultureInfo.InvariantCulture,
                "{0}{1}\t{2}\tN\t0\t{3}\t\t101\t{4}\t{5}\tC{4}\t\t{6}\t1 Main St\t\tMilton\tON\tL9T 1A1\t\t06:00\t20:00\t{7}\t{7}\t\t\tN\t0\t{8}",
                type, lat, lon, trailer, id, num, name, arrive, orders.Length);
            foreach (string o in orders)
                s.Append("\t" + o + "\t100\t1\t1" + new string('\t', 12) + "\t0\tN" + new string('\t', 6) + "\t0\tN\tN\tN\tN\tN\t0\t0");
            return s.ToString();
        }

        static MyListViewItem Item(string arrival, bool completed)
        {
            // Only the arrival time and the completed flag vary; every other argument is fixed.
            return new MyListViewItem(1, "D", TrailerType.None, "", System.Drawing.Color.White, "1", "N", "A", arrival, "", "", completed, false);
        }

        void Tab(int index)
        {
            TabControl tabs = Ui.Field<TabControl>(frm, "tabMain");
            if (tabs.Handle == IntPtr.Zero)   // a tab control raises its change event once it has a window
                return;
            // Selecting the page refills the shown list, so the tests call Tab before reading
            // rows.
            tabs.SelectedIndex = index;
        }

        void Filter(int index)
        {
            // Index 1 keeps incomplete stops; 2 and 3 keep stops within 2 and 10 km, as the filter
            // tests check.
            Ui.Field<ComboBox>(frm, "cboView").SelectedIndex = index;
        }

        ListViewSP View()
        {
            // GetListView returns the list of the current tab.
            return (ListViewSP)Ui.Call(frm, "GetListView");
        }

        string[] Rows()
        {
            List<string> rows = new List<string>();
            foreach (MyListViewItem i in View().Items)
                rows.Add(i.OrderPd + " " + i.Name);
            return rows.ToArray();
        }

        static int StopId(int dispatchId)
        {
            // Maps a dispatch id to the local row id the forms take.
            return new SqlStmt().ExecuteScalar("SELECT id FROM stops WHERE stop_id = {0}", dispatchId);
        }

        /// <summary>Selects row ix of the shown list and opens it as the driver does; returns the form.</summary>
        Form Open(int ix, string how)
        {
            View().SelectedIndex = ix;
            // Any modal form is cancelled as it opens, and Seen keeps it for the caller.
            using (Ui.Answer a = new Ui.Answer(f => f.Modal, DialogResult.Cancel))
            {
                // Handlers are called with a null sender.
                Ui.Call(frm, how, null, EventArgs.Empty);
                return a.Seen;
            }
        }

        /// <summary>The queued outbox records, as command letter and dispatch stop id.</summary>
        static string[] Records()
        {
            // Byte 2 holds the command letter and the four bytes from offset 7 hold the dispatch
            // stop id, so an Enroute for 1001 reads E1001.
            return Ui.Records().ConvertAll(b => (char)b[2] + BitConverter.ToInt32(b, 7).ToString()).ToArray();
        }
    }
}
