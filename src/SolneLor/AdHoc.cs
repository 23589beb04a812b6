/*
 * Polls the local database for a pickup stop that has not been accepted yet, fills the pickup
 * panel with its details and order totals, and shows that panel in place of the main tab. The user
 * accepts or rejects, which sends a priority message through the client; the server's reply then
 * marks the stop accepted or deletes it. The field step drives the flow: 0 idle, 1 waiting for the
 * user, 2 while a reply is handled, 3 sent and waiting for the server. The client must be set
 * before Accept or Reject is called.
 */
using System;
using System.Net.Sockets;

using NorleRio;
using System.Windows.Forms;

using Microsoft.WindowsMobile.Status;
using Franson.BlueTools;

using SolneLor.Location;

namespace SolneLor
{
    public class AdHoc
    {
        /// <summary>
        /// timCnt throttles Execute so it does work only on every 21st call.
        /// </summary>
        int step = 0, timCnt = 0;
        Panel pnlAdHoc;
        Control tabMain;
        int stopId;
        /// <summary>
        /// Set when the user rejects, so a refused reply is not reported as a recall by dispatch.
        /// </summary>
        bool RejectFlag = false;
        Client _client;
        public Client client { set { _client = value; } }

        public AdHoc(Panel pnl, Control tab)
        {
            pnlAdHoc = pnl;
            tabMain = tab;
        }

        /// <summary>
        /// Compares the control name, minus its first five characters, without regard to case:
        /// "abcdeCity" matches "city". Names of five characters or fewer are skipped, and null is
        /// returned when nothing matches.
        /// </summary>
        Control GetCtrl(string name)
        {
            Control foundCtrl = null;

            name = name.ToLower();
            foreach (Control c in pnlAdHoc.Controls)
            {
                if (c.Name.Length > 5)
                {
                    string n = c.Name.Substring(5).ToLower();
                    if (n == name)
                    {
                        foundCtrl = c;
                        break;
                    }
                }
            }
            return foundCtrl;
        }

        /// <summary>
        /// Copies the column with the same name into the control; a missing control throws.
        /// </summary>
        void UpdateCtrl(SqlStmt stmt, string name)
        {
            Control c = GetCtrl(name);
            c.Text = stmt.fetch(name);
        }

        void PlayNoise()
        {
            try {
                Global.PlaySound(ProvisionSettings.Default.RingTone, IntPtr.Zero, Global.SND_ASYNC | Global.SND_FILENAME);
            } catch {}
        }

        public bool Execute()
        {
            SqlStmt stmt;
            // timCnt values 0 to 19 return at once, so the switch runs when it reaches 20 and is
            // then reset.
            if (timCnt++ < 20) return step > 0;
            timCnt = 0;

            switch (step)
            {
                case 0:  // first step
                    stmt = new SqlStmt();
                    stmt.Execute("SELECT * FROM stops WHERE stop_type = 'P' and accept_flag = 0");
                    if (stmt.Read()) 
                    {
                        stopId = stmt.fetchInt("stop_id");
                        UpdateCtrl(stmt, "name");
                        UpdateCtrl(stmt, "address");
                        UpdateCtrl(stmt, "city");
                        UpdateCtrl(stmt, "phone");

                        // Sums volume, weight and pieces over every order linked to the stop's id
                        // column.
                        double vol = 0, wt = 0;
                        int pieces = 0;
                        SqlStmt stmt2 = new SqlStmt();
                        stmt2.Execute("SELECT * FROM orders WHERE stop_id = " + stmt.fetchInt("id").ToString());
                        while(stmt2.Read()) {
                            vol += stmt2.fetchDouble("volume");
                            wt += stmt2.fetchDouble("weight");
                            pieces += stmt2.fetchInt("pieces");
                        }
                        stmt2.Close();

                        // Shows one decimal: 12.345 becomes "12.3" and 0 becomes "0.0".
                        GetCtrl("weight").Text = wt.ToString("#####0.0");
                        GetCtrl("volume").Text = vol.ToString("#####0.0");
                        GetCtrl("pieces").Text = pieces.ToString();

                        step++;
                        GetCtrl("accept").Enabled = true;
                        GetCtrl("reject").Enabled = true;
                        GetCtrl("reason").Enabled = true;
                        GetCtrl("status").Text = String.Empty;

                        pnlAdHoc.Visible = true;
                        tabMain.Visible = false;
                        PlayNoise();
                    }
                    stmt.Close();
                    break;

                case 1:  // waiting for response
                    stmt = new SqlStmt();
                    stmt.Execute("SELECT * FROM stops WHERE stop_id = " + stopId.ToString());
                    // If the stop row is gone, return to idle so the next poll looks for another
                    // pickup; otherwise ring again to prompt the user.
                    if(!stmt.Read()) {
                        step = 0;
                    } else {
                        PlayNoise();
                    }
                    stmt.Close();
                    break;

                // Reached one poll interval after sending, because SendResponse resets timCnt.
                case 3:  // record sent, but waiting for response from server
                    GetCtrl("status").Text = "Server not responding...";
                    GetCtrl("accept").Enabled = false;
                    GetCtrl("reason").Enabled = false;
                    break;
            }
            // Tells the caller whether the pickup panel is in use.
            return step > 0;
        }

        void SendResponse(bool accept, string reason) 
        {
            if (accept)
            {
                reason = "Y" + reason;
            }
            else
            {
                reason = "N" + reason;
            }

            // Layout: handheld id from byte 0, stop id at bytes 3 to 6, then Y or N plus the
            // reason. Rejecting with "late" sends "Nlate", a 12 byte buffer.
            byte[] resp = new byte[7 + reason.Length];
            Global.HandHeldToBytes(resp, 0);
            FileUtil.Int32ToBytes(resp, 3, stopId);
            FileUtil.StringToBytes(resp, 7, reason.Length, reason);

            _client.PriorityMessage('Y', resp);
            step = 3;
            timCnt = 0;

            GetCtrl("accept").Enabled = false;
            GetCtrl("reject").Enabled = false;
            GetCtrl("reason").Enabled = false;
            GetCtrl("status").Text = "Waiting for response...";
        }
        
        public void Accept() 
        {
            if (step > 0)
            {
                step = 2;
                RejectFlag = false;
                SendResponse(true, String.Empty);
            }
        }

        public void Reject() 
        {
            string reason = GetCtrl("reason").Text;
            // Set before the check and put back to 1 when no reason was typed.
            step = 2;
            if (reason.Length > 0)
            {
                RejectFlag = true;
                SendResponse(false, reason);
            }
            else
            {
                MessageBox.Show("Please enter a reason first.", "Invalid Reason");
                step = 1;
            }
        }

        public bool Response(byte[] resp) 
        {
            step = 2;
            // Bytes 1 to 4 hold the stop id and byte 5 holds Y for accepted.
            int id = BitConverter.ToInt32(resp, 1);
            bool accepted = (resp[5] == 'Y');

            SqlStmt stmt = new SqlStmt();
            if (accepted)
            {
                string routeNum = UserAppSettings.Default.RouteNumber;
                // Doubles single quotes so the SQL literal holds; "O'Neil" becomes "O''Neil". A
                // null route number is written as an empty string.
                if (routeNum != null) routeNum = routeNum.Replace("'", "''");
                stmt.ExecuteNonQuery("UPDATE stops SET accept_flag = 1, route_num = '" + routeNum + "' WHERE stop_id = " + id.ToString());
            }
            else
            {
                Global.DeleteStop(id);
            }
            stmt.Close();
            // A refusal the user did not ask for means dispatch recalled the pickup.
            if (!accepted && !RejectFlag)
            {
                MessageBox.Show("Please ignore this pickup.  Pickup recalled by dispatch.", "Ignore Pickup");
            }
            
            pnlAdHoc.Visible = false;
            tabMain.Visible = true;
            step = 0;
            return accepted;
        }
    }
}
