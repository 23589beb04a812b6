/*
 * Walks the home menu and the main form through settings, passwords, the log view, notices, panic
 * and unplanned stops. Ui.Driver acts on each form in the order it appears, and Ui.Answer closes
 * dialogs with a fixed result. Each test then checks the settings saved or the raw records queued,
 * in the normal queue (Records(false)) or the priority queue (Records(true)).
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using NorleRio;
using Xunit;

namespace SolneLor.Tests
{
    public class HomeMenuTests : TestBase
    {
        [Fact]
        public void SettingsBehindThePasswordSaveTheRingTonePickedInFileOpen()
        {
            // The file name has a space and an ampersand, so the list has to hold it unchanged for
            // IndexOf to find it.
            string tone = @"\program files\solnelor\R&B ring.wav";
            File.WriteAllText(tone, "RIFF");
            ProvisionSettings.Default.RingTone = @"\program files\solnelor\old.wav";
            string config = Path.GetDirectoryName(typeof(ProvisionSettings).Assembly.Location) + @"\provision.config";
            byte[] before = File.ReadAllBytes(config);
            // The real provision.config is saved to disk, so its bytes are restored at the end for
            // the other tests.
            TestEnv.AtEnd(() => File.WriteAllBytes(config, before));
            // The steps run in order as each form comes up: menu, password, options, file pick,
            // back to options to confirm, then closing the menu.
            using (frmMenu menu = new frmMenu())
            using (new Ui.Driver(
                Ui.Step("frmMenu", f => Ui.Invoke(f, "btnSettings_Click")),
                Ui.Step("frmPass", f => { ((frmPass)f).txtPass.Text = "SECRET"; f.DialogResult = DialogResult.OK; }),
                Ui.Step("frmOptions", f => Ui.Invoke(f, "btnRingTone_Click")),
                Ui.Step("frmFileOpen", f =>
                {
                    ListBox files = (ListBox)Ui.Field(f, "lstFiles");
                    files.SelectedIndex = files.Items.IndexOf("R&B ring.wav");
                    Ui.Invoke(f, "btnOpen_Click");
                }),
                Ui.Step("frmOptions", f => Ui.Invoke(f, "btnOk_Click")),
                Ui.Step("frmMenu", f => f.DialogResult = DialogResult.OK)))
                menu.ShowDialog();

            // Loading the config again from disk shows that the choice was written to the file,
            // not only held in memory.
            Assert.Equal(tone, new ProvisionSettings(config).RingTone);
        }

        [Fact]
        public void SettingsAndLoginOptionsTakeTheProvisionedPasswords()
        {
            ProvisionSettings.Default["SetupPassword"] = "fleet";
            ProvisionSettings.Default["OptionsPassword"] = "depot";
            // Any frmOptions shown is answered with Cancel and counted, and every other dialog is
            // answered with OK.
            using (Ui.Answer options = new Ui.Answer(f => f is frmOptions, DialogResult.Cancel))
            using (new Ui.Answer(DialogResult.OK))
            {
                using (frmMenu menu = new frmMenu())
                using (new Ui.Driver(
                    Ui.Step("frmMenu", f => Ui.Invoke(f, "btnSettings_Click")),
                    Ui.Step("frmPass", f => { ((frmPass)f).txtPass.Text = "FLEET"; f.DialogResult = DialogResult.OK; }),
                    Ui.Step("frmMenu", f => f.DialogResult = DialogResult.OK)))
                    menu.ShowDialog();
                using (frmLogin login = new frmLogin())
                {
                    Ui.Field<TextBox>(login, "txtPassword").Text = "Depot";
                    Ui.Invoke(login, "menuOptions_Click");
                }
                // Two showings mean that both the settings path and the login options path reached
                // the options form.
                Assert.Equal(2, options.Shown);
            }
        }

        [Fact]
        public void ViewLogShowsTodaysLog()
        {
            // A GUID makes the line unique, so finding it proves that this run's entry is shown.
            string mark = "view log test " + Guid.NewGuid();
            Global.log.Add(mark);
            string shown = null;
            using (frmViewLog view = new frmViewLog())
            using (new Ui.Driver(Ui.Step("frmViewLog", f => { shown = ((TextBox)Ui.Field(f, "txtLog")).Text; f.Close(); })))
                view.ShowDialog();
            Assert.Contains(mark, shown);
        }

        [Fact]
        public void CancelledStopAndUnsentMailShowANoticeAndDismissingClearsItsBit()
        {
            using (FrmMain main = Ui.NewMain())
            {
                frmNotice notice = (frmNotice)Ui.Field(main, "frmnotice");
                // Setting this value and running one tick is enough to bring up the cancelled-stop
                // notice.
                main.RouteNotification = 1;
                Ui.Invoke(main, "tmrMain_Tick");
                Assert.True(notice.Visible);
                Assert.Equal("Stop Cancelled", notice.lblHeading.Text);
                // The notice sets its own bit while shown, and dismissing it clears the bit.
                Assert.Equal(FrmMain.NtNotice, main.SetNotificationBits);
                Ui.Invoke(notice, "btnOk_Click");
                Assert.False(notice.Visible);
                Assert.Equal(0, main.SetNotificationBits);

                // A mail still queued 30 s after it was written, with its file in the outbox.
                string outbox = FileUtil.ApplicationPath() + "messages";
                Directory.CreateDirectory(outbox);
                DateTime sent = DateTime.UtcNow.AddMinutes(-1);
                // The outbox file is named by the time the mail was written; it matches the
                // date-time placed in the 'M' record below.
                File.WriteAllText(outbox + "/out" + sent.ToString("yyMMdd_HHmmss") + ".txt", "T22\tDISPATCH\tS\tB\tJOE");
                byte[] mail = new byte[9];
                // The date-time sits at offset 3 of the 9-byte payload, one minute in the past.
                FileUtil.DateTimeToBytes(mail, 3, sent);
                FileUtil fu = FileUtil.NewFileUtil();
                fu.Add('M', 5, mail);
                fu.Close();
                Global.MailCheckFlag = false;
                // Clearing the flag and the tick count makes this tick run the mail check.
                Ui.Set(main, "gpsTick", 0);
                Ui.Invoke(main, "tmrMain_Tick");
                Assert.True(notice.Visible);
                Assert.Equal("Send Mail Failure!", notice.lblHeading.Text);
                Ui.Invoke(notice, "btnOk_Click");
                Assert.Equal(0, main.SetNotificationBits);
            }
        }

        [Fact]
        public void PanicQueuesAnAlertMailInTheHighPriorityQueue()
        {
            UserAppSettings.Default.TruckNumber = "T22";
            UserAppSettings.Default.DriverName = "JOE";
            using (FrmMain main = Ui.NewMain())
            {
                ((TextBox)Ui.Field(main, "txtPanicMessage")).Text = "FLAT TIRE";
                using (new Ui.Driver(Ui.Step("MessageBoxForm", f => f.DialogResult = DialogResult.OK)))
                    Ui.Invoke(main, "btnPanic_Click");
            }
            // The normal queue stays empty: a panic goes only to the priority queue.
            Assert.Empty(Ui.Records(false));
            byte[] m = Ui.Records(true)[0];
            Assert.Equal(new byte[] { (byte)'M', 5 }, new byte[] { m[2], m[3] });
            Assert.Equal(7, BitConverter.ToInt16(m, 5));
            // The mail text from byte 17 has tab-separated fields: truck, alert address, subject,
            // body, then driver.
            string[] fields = Encoding.ASCII.GetString(m, 17, m.Length - 17).Split('\t');
            Assert.Equal(new[] { "T22", "*ALERT_911*", "Panic Alert" }, new[] { fields[0], fields[1], fields[2] });
            Assert.StartsWith("Panic Alert Message!!", fields[3]);
            Assert.EndsWith("FLAT TIRE", fields[3]);
            Assert.Equal("JOE", fields[4]);
        }

        /// <summary>
        /// Writes two delay reasons and loads them through the splash form, so reason index 0 is
        /// TRAFFIC and index 1 is WEATHER.
        /// </summary>
        static void Delays()
        {
            File.WriteAllText(TestEnv.Inbox + "delay.txt", "N\tTRAFFIC\nN\tWEATHER\n");
            using (frmSplash splash = new frmSplash())
                splash.ShowDialog();
        }

        [Fact]
        public void UnplannedFromHomeQueuesTheDriversDelay()
        {
            Delays();
            UserAppSettings.Default.RouteId = 101;
            object handed = null;
            using (FrmMain main = Ui.NewMain())
            using (frmMenu menu = new frmMenu())
            {
                menu._frmMain = main;
                using (new Ui.Driver(
                    Ui.Step("frmMenu", f => Ui.Invoke(f, "btnUnplanDelay_Click")),
                    Ui.Step("frmUnplanned", f =>
                    {
                        frmUnplanned u = (frmUnplanned)f;
                        handed = u.frmMain;
                        // Index 1 is WEATHER, the second line written by Delays.
                        u.cboReason.SelectedIndex = 1;
                        u.txtComments.Text = "ICE";
                        Ui.Invoke(u, "btnDone_Click");
                    }),
                    Ui.Step("frmMenu", f => f.DialogResult = DialogResult.OK)))
                    menu.ShowDialog();
                Assert.Same(main, handed);
            }
            // A driver-reported delay sets RealStopFlag and queues an upper-case 'U' record.
            Assert.True(Global._unplan.RealStopFlag);
            // 'U' v4: blk, i16 handheld, reason index, i32 route, lat, lon, three dt6, comment
            byte[] u2 = Ui.Records(false)[0];
            Assert.Equal(new byte[] { (byte)'U', 4 }, new byte[] { u2[2], u2[3] });
            Assert.Equal(1, u2[7]);
            Assert.Equal(101, BitConverter.ToInt32(u2, 8));
            Assert.Equal("ICE", Encoding.ASCII.GetString(u2, 38, u2.Length - 38));
        }

        [Fact]
        public void DetectedStopPopsUpWithoutCancelAndItsReasonQueuesLowerCaseU()
        {
            Delays();
            UserAppSettings.Default.LoggedIn = true;
            DateTime detected = new DateTime(2026, 3, 4, 10, 20, 30, DateTimeKind.Utc);
            using (FrmMain main = Ui.NewMain())
            {
                // The queue is cleared so that the one stop added below is the one the tick shows.
                Global._unplan.unplanData.Clear();
                UnplanData stop = new UnplanData();
                stop.StopDate = detected;
                stop.LastUnplanStart = detected.AddMinutes(-12);
                stop.LastStopMinutes = 12;
                Global._unplan.unplanData.Add(stop);
                // newData together with a zero gpsTick makes this tick process the queued stop.
                main.gpsHandler.newData = true;
                Ui.Set(main, "gpsTick", 0);
                Ui.Invoke(main, "tmrMain_Tick");

                frmUnplanned u = (frmUnplanned)Ui.Field(main, "frmunplanned");
                Assert.True(u.Visible);
                // A detected stop has to get a reason, so Cancel stays off.
                Assert.False(u.btnCancel.Enabled);
                Assert.Equal(FrmMain.NtUnplan, main.SetNotificationBits);
                u.cboReason.SelectedIndex = 0;
                u.txtComments.Text = "DOCK";
                Ui.Invoke(u, "btnDone_Click");
                Assert.False(u.Visible);
                Assert.Equal(0, main.SetNotificationBits);
            }
            // 'u' v4: blk, i16 handheld, reason index, dt6 of the detected stop, comment
            byte[] r = Ui.Records(false)[0];
            Assert.Equal(new byte[] { (byte)'u', 4 }, new byte[] { r[2], r[3] });
            Assert.Equal(0, r[7]);
            // The record carries the detected stop's own date, not the time the reason was given.
            Assert.Equal(detected, FileUtil.GetDateTime(r, 8));
            Assert.Equal("DOCK", Encoding.ASCII.GetString(r, 14, r.Length - 14));
        }
    }
}
