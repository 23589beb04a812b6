/*
 * Runs the message and ad hoc pickup paths end to end. Handheld pushes frames as dispatch would
 * and logs what it receives, while the tests drive frmMesg, frmMail, FrmMain's timer and AdHoc by
 * invoking their handlers. Message text sits in tab-separated files in the messages folder under
 * msg, out and snd prefixes. A sent message also queues an M record, whose bytes are checked field
 * by field. Offers are stops saved with accept_flag 0 until answered; AdHoc.Execute decides
 * whether the offer panel shows, and answers and recalls travel as Y records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NorleRio;
using Xunit;

namespace SolneLor.Tests
{
    /// <summary>
    /// Jobs J14 (ad hoc pickup offers) and J15 (messages to and from dispatch), and the rules they
    /// rest on: the message files' fields, the 'M' record and the 'Y' answers both ways.
    /// </summary>
    public class MessageTests : TestBase
    {
        [Fact]
        public void J15_MessageFromDispatchPopsUpWithItsAlarmIsRepliedToAndDeletedAndTheReplyMovesToSent()
        {
            // Sounds played go to this log; deleting it first leaves only this test's rings.
            string sounds = FileUtil.ApplicationPath() + "sound.log";
            File.Delete(sounds);
            ProvisionSettings.Default["AlarmRuntime"] = "5";
            UserAppSettings.Default.TruckNumber = "T22";
            UserAppSettings.Default.DriverName = "JOE";
            File.WriteAllText(TestEnv.Inbox + "toaddr.txt", "DISPATCH\nSAFETY\n");
            using (frmSplash splash = new frmSplash())
                splash.ShowDialog();
            using (Handheld h = new Handheld())
            {
                // Pushes a MESSAGE frame and waits until the main window lists a new message file.
                h.Push("MESSAGE\nfrom: DISPATCH\nsubject: Load ready\n\nDock 4|after lunch\n", () => h.Main.newMessages.Count > 0);
                string inFile = h.Main.newMessages[0];
                // The saved file holds sender, subject, body and reply-to, separated by tabs. A
                // '|' in the body becomes CRLF, so 'Dock 4|after lunch' is stored on two lines.
                // With no reply-to header, the sender fills the last field.
                Assert.Equal("DISPATCH\tLoad ready\tDock 4\r\nafter lunch\tDISPATCH", File.ReadAllText(TestEnv.Messages + inFile));

                // FrmMain's timer, in its message pass, shows it with the alarm.
                UserAppSettings.Default.LoggedIn = true;
                // One tick is run by hand with LoggedIn set and gpsTick at 0. The timer is then
                // turned off and LoggedIn cleared so the tick does not run again.
                Ui.Set(h.Main, "gpsTick", 0);
                Ui.Invoke(h.Main, "tmrMain_Tick");
                ((System.Windows.Forms.Timer)Ui.Field(h.Main, "tmrMain")).Enabled = false;
                UserAppSettings.Default.LoggedIn = false;
                frmMesg popup = h.Main.frmmesg;
                Assert.True(popup.Visible);
                Assert.Equal("Load ready", popup.txtSubject.Text);
                // Showing the popup sets the message notification bit.
                Assert.Equal(FrmMain.NtMesg, h.Main.ResetNotificationBits);
                Assert.True(TestEnv.Until(() => !popup.AlarmFlag));       // AlarmRuntime 5: one ring
                // The configured ring tone is what was played.
                Assert.Contains(ProvisionSettings.Default.RingTone, File.ReadAllText(sounds));

                Ui.Invoke(popup, "btnReply_Click");
                Assert.Equal(0, h.Main.ResetNotificationBits);      // Notify
                // The reply is the other visible message form.
                frmMesg reply = Application.OpenForms.OfType<frmMesg>().Single(f => f != popup && f.Visible);
                // cboTo is a TextBox. The reply is addressed to the original sender, and its
                // subject is the original with Re: in front.
                Assert.Equal("DISPATCH", ((TextBox)Ui.Field(reply, "cboTo")).Text);
                Assert.Equal("Re: Load ready", reply.txtSubject.Text);
                reply.txtMessage.Text = "ON MY WAY";
                Ui.Invoke(reply, "btnSend_Click");
                reply.Dispose();
                // Sending writes one out file and queues an M record.
                Assert.Single(Directory.GetFiles(TestEnv.Messages, "out*.txt"));
                Assert.True(TestEnv.Until(() => !Ui.Records().Any(r => r[2] == 'M'), 25));      // sent on the next 10 s round
                // Dispatch's log shows the five fields it received: truck, recipient, subject,
                // text and driver.
                Assert.Contains("['T22', 'DISPATCH', 'Re: Load ready', 'ON MY WAY', 'JOE']", h.Log());
                using (frmMail mail = new frmMail())
                    Ui.Invoke(mail, "frmMessage_Load");
                // Once the M record has left the queue, loading the mail form leaves no out file
                // and one snd file.
                Assert.Empty(Directory.GetFiles(TestEnv.Messages, "out*.txt"));
                Assert.Single(Directory.GetFiles(TestEnv.Messages, "snd*.txt"));

                // Confirms the delete prompt.
                using (new Ui.Answer(DialogResult.Yes))
                    Ui.Invoke(popup, "btnDelete_Click");
                Assert.False(File.Exists(TestEnv.Messages + inFile));
            }
        }

        [Fact]
        public void J14_AdHocOffersShowTheirOwnOrdersAndTheDriversAnswerKeepsOrRemovesThem()
        {
            UserAppSettings.Default.RouteNumber = "R1";
            using (Handheld h = new Handheld())
            {
                // The offer panel on the main window and the AdHoc that fills it.
                Panel pnl = (Panel)Ui.Field(h.Main, "pnlAdHoc");
                AdHoc adHoc = Ui.Field<AdHoc>(h.Main, "adHoc");
                // Runs Execute 21 times and returns the result of the last run.
                Func<bool> show = () => { bool on = false; for (int i = 0; i < 21; i++) on = adHoc.Execute(); return on; };
                // An offer of two orders for customer CRATE3; waits until dispatch stop 9001 is
                // saved.
                h.Push("ADHOC\ncustomer: CRATE3\norder: AH200 500 4 12\norder: AH201 250.5 2\n", () => TestEnv.Stops("stop_id = 9001") == 1);
                // Saved, but not yet accepted.
                Assert.Equal(1, TestEnv.Stops("stop_id = 9001 AND accept_flag = 0"));
                Assert.True(show());
                Assert.Equal("Crate & Co", pnl.Controls["lblAHName"].Text);
                // Totals across the orders: weight 500 + 250.5 = 750.5 and pieces 4 + 2 = 6; only
                // the first order gives a volume, 12.
                Assert.Equal("750.5", pnl.Controls["lblAHWeight"].Text);
                Assert.Equal("12.0", pnl.Controls["lblAHVolume"].Text);
                Assert.Equal("6", pnl.Controls["lblAHPieces"].Text);
                Assert.True(show());                                 // still waiting on the driver
                // Accepting sets accept_flag and puts the stop on the driver's route.
                Ui.Invoke(h.Main, "btnAHAccept_Click");
                Assert.True(TestEnv.Until(() => TestEnv.Stops("stop_id = 9001 AND accept_flag = 1 AND route_num = 'R1'") == 1));

                h.Push("ADHOC\ncustomer: GLASS7\norder: AH300 90 1\n", () => TestEnv.Stops("stop_id = 9002") == 1);
                Assert.True(show());
                Assert.Equal("Glassworks Ltd", pnl.Controls["lblAHName"].Text);
                // The typed reason goes out with the rejection.
                pnl.Controls["txtAHReason"].Text = "FULL";
                Ui.Invoke(h.Main, "btnAHReject_Click");
                // A rejected offer's stop is deleted.
                Assert.True(TestEnv.Until(() => TestEnv.Stops("stop_id = 9002") == 0));
                // Dispatch logs each answer together with the driver's choice.
                Assert.Contains("driver accepted, dispatch answers Y", h.Log());
                Assert.Contains("driver rejected (FULL), dispatch answers N", h.Log());
            }
        }

        [Fact]
        public void MessageFilesKeepTheirFieldsAndTheMRecordDatesTheOutFileFrmMailKeepsUntilSent()
        {
            UserAppSettings.Default.HandheldName = 7;
            UserAppSettings.Default.TruckNumber = "T22";
            UserAppSettings.Default.DriverName = "JOE";
            UserAppSettings.Default.RouteId = 101;
            using (frmMesg m = new frmMesg())
            {
                m.RefreshMesg();
                m.txtSubject.Text = "FUEL";
                m.txtMessage.Text = "STOPPING";
                using (Ui.Answer a = new Ui.Answer(DialogResult.OK))
                {
                    Ui.Invoke(m, "btnSend_Click");                         // no recipient: refused
                    Assert.Equal(1, a.Shown);
                }
                // The refused send queues nothing.
                Assert.Empty(Ui.Records());
                ((TextBox)Ui.Field(m, "cboTo")).Text = "SAFETY";
                // The block count goes into the record header and reads back as 3.
                Global.blkCountIP = 3;
                Ui.Invoke(m, "btnSend_Click");
            }
            string outFile = Path.GetFileName(Directory.GetFiles(TestEnv.Messages, "out*.txt").Single());
            // The out file's fields are truck, recipient, subject, text and driver.
            Assert.Equal("T22\tSAFETY\tFUEL\tSTOPPING\tJOE", File.ReadAllText(TestEnv.Messages + outFile));
            byte[] r = Ui.Records().Single();
            string text = "T22\tSAFETY\tFUEL\tSTOPPING\tJOE";
            // length, 'M', version 5, block 3 and handheld 7, the date at 7, the route id at 13, the text at 17
            Assert.Equal(new byte[] { (byte)(r.Length - 2), 0, (byte)'M', 5, 3, 7, 0 }, r.Take(7).ToArray());
            // The file name is the record's date formatted yyMMdd_HHmmss, so the file and the
            // record carry the same moment.
            Assert.Equal(outFile, "out" + FileUtil.GetDateTime(r, 7).ToString("yyMMdd_HHmmss") + ".txt");
            Assert.Equal(101, BitConverter.ToInt32(r, 13));
            // The rest of the record is the file's text in ASCII.
            Assert.Equal(text, Encoding.ASCII.GetString(r, 17, r.Length - 17));

            // Read back: a driver's file has the truck first; an incoming one with no reply-to
            // answers its sender.
            File.WriteAllText(TestEnv.Messages + "msg260105_080000.txt", "BILLING\tINVOICE\tSEND SLIP");
            foreach (string[] c in new[] { new[] { outFile, "SAFETY", "FUEL", "STOPPING", "JOE" },
                                           new[] { "msg260105_080000.txt", "BILLING", "INVOICE", "SEND SLIP", "BILLING" } })
                using (frmMesg m = new frmMesg())
                {
                    // Each case reads its file back by name.
                    m.FileName = c[0];
                    Assert.True(m.RefreshMesg());
                    // For the out file, From shows the recipient and Driver shows the driver, with
                    // the truck field passed over.
                    Assert.Equal(c.Skip(1), new[] { m.txtFrom.Text, m.txtSubject.Text, m.txtMessage.Text, m.txtDriver.Text });
                }

            using (frmMail mail = new frmMail())
            {
                Ui.Invoke(mail, "frmMessage_Load");                        // record still queued: stays in the outbox
                ListView folders = (ListView)Ui.Field(mail, "listFolders");
                // The counts show one message in and one still out; Sent shows no count.
                Assert.Equal(new[] { "InBox(1)", "Out(1)", "Sent" }, folders.Items.Cast<ListViewItem>().Select(i => i.Text));
                ListViewItem item = ((ListView)Ui.Field(mail, "lstMesgs")).Items[0];
                // Sub-items 1 and 2 are the sender and the subject.
                Assert.Equal("BILLING", item.SubItems[1].Text);
                Assert.Equal("INVOICE", item.SubItems[2].Text);
            }
            // The out file is kept while its record waits in the queue.
            Assert.True(File.Exists(TestEnv.Messages + outFile));
        }

        [Fact]
        public void TheYAnswerCarriesTheServersStopIdAndADispatchRefusalTheDriverDidNotAskForIsARecall()
        {
            UserAppSettings.Default.HandheldName = 7;
            // Two offered pickups, neither accepted yet.
            foreach (int id in new[] { 7001, 7002 })
            {
                SqlHelper sh = new SqlHelper();
                sh.Add("stop_id", id);
                sh.Add("stop_type", "P");
                sh.Add("accept_flag", false);
                DbFunc.DoSQL(sh.BuildCmd("stops", true));
            }
            using (Form parent = new Form())
            using (Panel pnl = new Panel())
            {
                // Creates the parent's window before Client is built with it.
                IntPtr handle = parent.Handle;
                // AdHoc finds its controls on the panel by these names; a TextBox under each name
                // is enough for it to read and write their text.
                foreach (string n in new[] { "lblAHName", "lblAHAddress", "lblAHCity", "lblAHPhone", "lblAHWeight", "lblAHVolume",
                                             "lblAHPieces", "btnAHAccept", "btnAHReject", "txtAHReason", "lblAHStatus" })
                    pnl.Controls.Add(new TextBox { Name = n });
                AdHoc adHoc = new AdHoc(pnl, new Panel());
                Client client = new Client(null, new GetPickups(), adHoc, new GPSHandler(), parent);
                Func<bool> show = () => { bool on = false; for (int i = 0; i < 21; i++) on = adHoc.Execute(); return on; };
                // The first offer, 7001, is shown.
                Assert.True(show());
                // A dispatch N for an offer the driver has not answered shows one message box,
                // makes Response return false and deletes the stop.
                using (Ui.Answer a = new Ui.Answer(DialogResult.OK))
                {
                    Assert.False(adHoc.Response(new byte[] { (byte)'Y', 0x59, 0x1B, 0, 0, (byte)'N' }));    // 7001 recalled
                    Assert.Equal(1, a.Shown);
                }
                Assert.Equal(0, TestEnv.Stops("stop_id = 7001"));

                // The next offer, 7002, is shown.
                Assert.True(show());
                pnl.Controls["txtAHReason"].Text = "LATE";
                // Block count 3 goes into the record header.
                Global.blkCountIP = 3;
                // Reject builds the Y record in the client's _pbuf.
                adHoc.Reject();
                // length, 'Y', version 18, block 3 and handheld 7, the server's stop id 7002, 'N' and the reason
                Assert.Equal(new byte[] { 14, 0, (byte)'Y', 18, 3, 7, 0, 0x5A, 0x1B, 0, 0, (byte)'N', (byte)'L', (byte)'A', (byte)'T', (byte)'E' },
                             (byte[])Ui.Field(client, "_pbuf"));
            }
        }
    }
}
