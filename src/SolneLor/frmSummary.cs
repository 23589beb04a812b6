/*
 * Builds an end-of-shift driver summary and sends it once the driver signs. The Load handler
 * gathers login times, driving and break time, stop, piece and probill counts from the local
 * stops, orders and items tables, and GPS or odometer distances. It stores them in the form's
 * fields and shows them as text. SendData later packs those same fields, the comment and the
 * signature into one record, so it relies on Load having run first. Accepting also marks the user
 * logged out and flags the route's completed stops.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
    public partial class frmSummary : Form
    {
        /// <summary>
        /// Placed over the hidden areaSignature panel with that panel's location and size; SendData
        /// checks its Lines before writing and attaches its SignatureBits to the record.
        /// </summary>
        SignatureControl _signature;

        public frmSummary()
        {
            InitializeComponent();
            _signature = new SignatureControl(false, false);
            _signature.Location = areaSignature.Location;
            _signature.Size = areaSignature.Size;
            this.tabFinal.Controls.Add(_signature);
        }

        /// <summary>
        /// Must be assigned by whoever opens the form, because Load reads UsingInternalGPS from it.
        /// </summary>
        public GPSHandler gpsHandler;
        /// <summary>
        /// Filled by frmSummary_Load and read back by SendData; speeds are whole numbers, distances
        /// and odometers floats.
        /// </summary>
        int maxSpeedKm;
        int avgSpeedKm;
        float travelledKm;
        int maxSpeedMi;
        int avgSpeedMi;
        float travelledMi;
        int breakTime;
        int drivingTime;
        int stopCnt;
        int pieces;
        int probills;
        float startOdometerMi;
        float endOdometerMi;
        float endOdometerKm;
        DateTime startDate;
        DateTime endDate;


        /// <summary>
        /// Integer division splits the total, e.g. 135 gives "2 hours 15 minutes".
        /// </summary>
        private string ToHoursAndMinutes(int minutes)
        {
            int hours = minutes / 60;
            minutes %= 60;
            return hours.ToString() + " hours " + minutes.ToString() + " minutes";
        }

        private int MilesToKms(int miles)
        {
            // The cast truncates toward zero, e.g. 62 miles is 99.78 km and returns 99.
            double kms = miles * 1.609344;
            return (int)kms;
        }

        private float MilesToKms(float miles)
        {
            return miles * 1.609344F;
        }

        /// <summary>
        /// The parameter is in kilometres; 100 gives 62.
        /// </summary>
        private int KmsToMiles(int kms)
        {
            double miles = kms * .621371192;
            return (int)miles;
        }

        private float KmsToMiles(float kms)
        {
            return kms * .6213712F;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal;
        /// Convert.ToString turns null into an empty string.
        /// </summary>
        private static string SqlQuote(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        private void frmSummary_Load(object sender, EventArgs e)
        {
            StringBuilder sum = new StringBuilder();
            // LoginDate is shown through ToLocalTime, so it is handled as UTC; the end time is
            // taken in UTC to match, and both go into the record unconverted.
            startDate = UserAppSettings.Default.LoginDate;
            endDate = DateTime.UtcNow;
            sum.Append("Start: " + startDate.ToLocalTime().ToString("MMM-dd-yyyy HH:mm:ss") + "\r\n");
            sum.Append("End: " + endDate.ToLocalTime().ToString("MMM-dd-yyyy HH:mm:ss") + "\r\n");
            // RunningSeconds is in seconds and is divided by 60 for display, while BreakTime is
            // already in minutes.
            drivingTime = UserAppSettings.Default.RunningSeconds;
            sum.Append("Driving Time: " + ToHoursAndMinutes(drivingTime/60) + "\r\n");
            breakTime = UserAppSettings.Default.BreakTime;
            sum.Append("Break and Meal Time: " + ToHoursAndMinutes(breakTime) + "\r\n");
            SqlStmt select = new SqlStmt();
            stopCnt = select.ExecuteScalar("SELECT COUNT(*) FROM stops WHERE route_num = '" + SqlQuote(UserAppSettings.Default.RouteNumber) + "' and complete = 1");
            sum.Append("Number of stops complete: " + stopCnt.ToString() + "\r\n");
            // select3 walks a stop's orders and select2 runs the single-value queries, so neither
            // disturbs the outer cursor on select.
            SqlStmt select2 = new SqlStmt();
            SqlStmt select3 = new SqlStmt();
            probills = 0;
            pieces = 0;
            select.Execute("SELECT id, stop_type FROM stops WHERE route_num = '" + SqlQuote(UserAppSettings.Default.RouteNumber) + "' and complete = 1");
            while (select.Read())
            {
                // Pickup stops count pieces as item rows per order, other stops sum the orders'
                // pieces column; probills count every order of the stop either way.
                if (select.fetch("stop_type").ToUpper() == "P")
                {
                    select3.Execute("SELECT ndx FROM orders WHERE stop_id = {0}", select.fetchInt("id"));
                    while (select3.Read())
                    {
                        pieces += select2.ExecuteScalar("SELECT COUNT(*) FROM items WHERE order_id = {0}", select3.fetchInt("ndx"));
                    }
                }
                else
                {
                    pieces += select2.ExecuteScalar("SELECT SUM(pieces) FROM orders WHERE stop_id = {0}", select.fetchInt("id"));
                }
                probills += select2.ExecuteScalar("SELECT COUNT(*) FROM orders WHERE stop_id = {0}", select.fetchInt("id"));
            }
            select3.Close();
            select2.Close();
            select.Close();
            sum.Append("Number of pieces: " + pieces.ToString() + "\r\n");
            sum.Append("Number of ProBills: " + probills.ToString() + "\r\n");
            avgSpeedKm = 0;
            travelledKm = 0;
            avgSpeedMi = 0;
            travelledMi = 0;
            // With internal GPS, distance comes from GPSOdometer in metres, e.g. 45000 m over 5400
            // s of driving gives 45 km, 30 kph and 18 mph after truncation. The start odometer is
            // 0 and the end odometer is the distance itself.
            if (gpsHandler.UsingInternalGPS)
            {
                maxSpeedMi = UserAppSettings.Default.MaxSpeed;
                startOdometerMi = 0F;
                travelledKm = (float)(UserAppSettings.Default.GPSOdometer / 1000.0);
                if (drivingTime > 0)
                {
                    avgSpeedKm = (int)(travelledKm / ((float)drivingTime / 3600.0));
                }
                endOdometerKm = travelledKm;
                endOdometerMi = KmsToMiles(endOdometerKm);
                travelledMi = KmsToMiles(travelledKm);
                maxSpeedKm = MilesToKms(maxSpeedMi);
                avgSpeedMi = KmsToMiles(avgSpeedKm);
            }
            else
            {
                // Without internal GPS, odometer readings are in miles; distance and average stay
                // 0 unless start, end and driving time are all positive. For example, 1200 to 1260
                // over 7200 s gives 60 mi, 30 mph and 48 kph.
                maxSpeedMi = UserAppSettings.Default.MaxSpeed;
                startOdometerMi = (float)UserAppSettings.Default.StartOdometer;
                endOdometerMi = Global.LastOdometer;
                if (endOdometerMi > 0 && startOdometerMi > 0 && drivingTime > 0)
                {
                    travelledMi = endOdometerMi - startOdometerMi;
                    avgSpeedMi = (int)(travelledMi / ((float)drivingTime / 3600.0));
                }
                maxSpeedKm = MilesToKms(maxSpeedMi);
                avgSpeedKm = MilesToKms(avgSpeedMi);
                travelledKm = MilesToKms(travelledMi);
            }
            // Speed and distance lines appear only with ECMTripData on; SummaryDisplayMetric picks
            // kilometres or miles, and the last line has no trailing line break.
            if (ProvisionSettings.Default.ECMTripData)
            {
                if (ProvisionSettings.Default.SummaryDisplayMetric)
                {
                    sum.Append("Average Speed: " + avgSpeedKm.ToString() + " kph\r\n");
                    sum.Append("Highest Speed: " + maxSpeedKm.ToString() + " kph\r\n");
                    sum.Append("Distance Travelled: " + travelledKm.ToString("#####0.0") + " km");
                }
                else
                {
                    sum.Append("Average Speed: " + avgSpeedMi.ToString() + " mph\r\n");
                    sum.Append("Highest Speed: " + maxSpeedMi.ToString() + " mph\r\n");
                    sum.Append("Distance Travelled: " + travelledMi.ToString("#####0.0") + " miles");
                }
            }
            txtSummary.Text = sum.ToString();
            txtComment.Text = String.Empty;
            _signature.Clear();
            tabControl.SelectedIndex = 0;
            select.Close();
        }

        private void txtSummary_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Every key is marked handled, so the driver can read the summary but not edit it.
            e.Handled = true;
        }

        private void tabDetails_Click(object sender, EventArgs e)
        {

        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            tabControl.SelectedIndex++;
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            _signature.Clear();
        }

        private bool SendData(bool withComments)
        {
            bool rv = true;

            // With no strokes nothing is written and false is returned, so the Accept handlers
            // leave DialogResult unset and the form stays open.
            if (_signature.Lines.Count == 0)
            {
                MessageBox.Show("Must provide a signature", "Please complete");
                rv = false;
            }
            else
            {
                // 42 fixed bytes (route id ends at offset 41), then the comment from offset 42,
                // then one closing byte; the size allows one byte per comment character.
                byte[] msg = new byte[43 + txtComment.Text.Length];
                Global.HandHeldToBytes(msg, 0);
                if (!withComments)
                {
                    // Byte 3 is 1 for a plain accept and 0 when comments are included.
                    msg[3] = 1;
                }
                else
                {
                    msg[3] = 0;
                }
                FileUtil.DateTimeToBytes(msg, 4, startDate);
                FileUtil.DateTimeToBytes(msg, 10, endDate);
                // Minutes and counts are narrowed to 16 bits, and driving time goes out in
                // minutes.
                FileUtil.Int16ToBytes(msg, 16, (short)(drivingTime/60));
                FileUtil.Int16ToBytes(msg, 18, (short)breakTime);
                FileUtil.Int16ToBytes(msg, 20, (short)stopCnt);
                // Speeds and odometers are always sent in miles, whatever the display setting;
                // without ECMTripData the slots are zero-filled so later offsets do not move.
                if (ProvisionSettings.Default.ECMTripData)
                {
                    FileUtil.Int16ToBytes(msg, 22, (short)avgSpeedMi);
                    FileUtil.Int16ToBytes(msg, 24, (short)maxSpeedMi);
                    FileUtil.FloatToBytes(msg, 26, startOdometerMi);
                    FileUtil.FloatToBytes(msg, 30, endOdometerMi);
                }
                else
                {
                    FileUtil.Int16ToBytes(msg, 22, 0);
                    FileUtil.Int16ToBytes(msg, 24, 0);
                    FileUtil.FloatToBytes(msg, 26, (float)0.0);
                    FileUtil.FloatToBytes(msg, 30, (float)0.0);
                }
                FileUtil.Int16ToBytes(msg, 34, (short)pieces);
                FileUtil.Int16ToBytes(msg, 36, (short)probills);
                FileUtil.Int32ToBytes(msg, 38, UserAppSettings.Default.RouteId);
                FileUtil.StringToBytes(msg, 42, txtComment.Text.Length, txtComment.Text);
                // The byte after the comment is set to 9, the same value passed to Add with 'D'.
                msg[42 + txtComment.Text.Length] = 9;
                FileUtil outFile = FileUtil.NewFileUtil();
                outFile.Add('D', 9, msg, _signature.SignatureBits);
                outFile.Close();
                // The logout flag is saved only after the record is written and closed, so if
                // writing throws, the user is not marked logged out.
                UserAppSettings.Default.LoggedOut = true;
                UserAppSettings.Default.Save();
                SqlStmt update = new SqlStmt();
                // Uses the same route and complete = 1 filter as the counts in Load, so the stops
                // that are flagged are exactly the ones summarised.
                update.ExecuteNonQuery("UPDATE stops SET summary_flag = 1 WHERE route_num = '" + SqlQuote(UserAppSettings.Default.RouteNumber) + "' and complete = 1");
                update.Close();
            }
            return rv;
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            // DialogResult is set only when SendData succeeds, which lets the caller see that the
            // summary was sent.
            if (SendData(false))
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void txtComment_KeyUp(object sender, KeyEventArgs e)
        {
            // Accept with Comments is enabled only while there is comment text, Accept only while
            // there is none. KeyUp comes after the key has changed the text.
            btnAcceptComments.Enabled = (txtComment.Text.Length > 0);
            btnAccept.Enabled = (txtComment.Text.Length == 0);
        }

        private void btnAcceptComments_Click(object sender, EventArgs e)
        {
            if (SendData(true))
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void txtComment_KeyPress(object sender, KeyPressEventArgs e)
        {
            Global.AutoUpper(e);
        }
    }
}
