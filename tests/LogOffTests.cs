/*
 * Drives log-off from the main form: the reason prompt, the post-trip inspection, the driver
 * summary and the return to login. It checks the records and settings that each path leaves
 * behind. Sign adds a fixed stroke to a form's signature control, and AssertSignature decodes the
 * tail of a record to prove that the same stroke was stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using NorleRio;
using Xunit;

namespace SolneLor.Tests
{
    public class LogOffTests : TestBase
    {
        /// <summary>
        /// One three-point stroke, drawn on each signature and compared after decoding.
        /// </summary>
        static readonly Point[] Stroke = { new Point(10, 10), new Point(40, 25), new Point(200, 30) };

        static void Sign(Form f)
        {
            ((SignatureControl)Ui.Field(f, "_signature")).Lines.Add(Stroke);
        }

        /// <summary>
        /// The signature runs from the given offset to the end of the record, so nothing may follow
        /// it.
        /// </summary>
        static void AssertSignature(byte[] rec, int at)
        {
            byte[] sig = new byte[rec.Length - at];
            Array.Copy(rec, at, sig, 0, sig.Length);
            Assert.Equal(Stroke, (Point[])new SignatureData(sig).Lines[0]);
        }

        [Fact]
        public void LogOutFromHomeQueuesPostTripLogOffAndSummaryThenShowsLoginWithPreTripPending()
        {
            // Each inspection line has a name, a number and a third field; the splash form loads
            // the file named in PostTripInspection.
            File.WriteAllText(TestEnv.Inbox + "posttrip.txt", "BRAKES,1,0\nLIGHTS,4,0\n");
            ProvisionSettings.Default.PostTripInspection = "posttrip.txt";
            ProvisionSettings.Default.PreTripInspection = "pretrip.txt";
            using (frmSplash splash = new frmSplash())
                splash.ShowDialog();
            // Setting 2 with stops still open makes log-off ask for a reason.
            ProvisionSettings.Default["AllowIncompleteLogOut"] = "2";
            ProvisionSettings.Default["DriverSummary"] = "true";
            string scripts = Path.Combine(Path.GetTempPath(), "solnelor-scripts");
            Directory.CreateDirectory(scripts);
            File.WriteAllText(Path.Combine(scripts, "PostLogout.cmd"), "echo ran > \"" + scripts + "/ran.txt\"\n");
            // The marker is deleted before the run, so its existence afterwards proves that
            // PostLogout.cmd ran.
            File.Delete(Path.Combine(scripts, "ran.txt"));
            ProvisionSettings.Default["ScriptFolder"] = scripts;
            ProvisionSettings.Default["SOTICommand"] = Path.Combine(TestEnv.RepoRoot, "stubs/scripts/commloader.sh");
            UserAppSettings.Default.DriverName = "JOE";
            UserAppSettings.Default.TruckNumber = "T22";
            UserAppSettings.Default.TrailerNumber = "TR5";
            UserAppSettings.Default.RouteId = 101;
            UserAppSettings.Default.LoggedIn = true;
            UserAppSettings.Default.LoggedOut = false;
            using (FrmMain main = Ui.NewMain())
            {
                // Open stops together with setting 2 bring up frmLogReason after the confirmation.
                Ui.Set(main, "AllStopsComplete", false);
                using (new Ui.Driver(
                    Ui.Step("frmMenu", f => Ui.Invoke(f, "btnLogOut_Click")),
                    Ui.Step("MessageBoxForm", f => f.DialogResult = DialogResult.Yes),
                    Ui.Step("frmLogReason", f => { ((frmLogReason)f).txtReason.Text = "TRUCK BROKE DOWN"; Ui.Invoke(f, "btnOk_Click"); }),
                    Ui.Step("frmTripInspection", f =>
                    {
                        foreach (Control c in ((Panel)Ui.Field(f, "pnlMain")).Controls)
                            if (c.Text == "BRAKES")
                                ((CheckButton)c).Checked = true;
                        Sign(f);
                        Ui.Invoke(f, "btnConfirm_Click");
                    }),
                    Ui.Step("frmSummary", f => { Sign(f); Ui.Invoke(f, "btnAccept_Click"); }),
                    Ui.Step("frmLogin", f => f.DialogResult = DialogResult.OK)))
                    Ui.Invoke(main, "menuItem2_Click_1");

                // Returning to login leaves the pre-trip inspection pending and the main timer
                // running again.
                Assert.True(main.PreTripFlag);
                Assert.True(((Timer)Ui.Field(main, "tmrMain")).Enabled);
            }
            Assert.False(UserAppSettings.Default.LoggedIn);
            Assert.False(UserAppSettings.Default.RouteLoggedIn);
            Assert.True(UserAppSettings.Default.LoggedOut);
            Assert.True(File.Exists(Path.Combine(scripts, "ran.txt")));

            // 'l': length, 'l', 11, handheld (blk, i16), 'Y', reason
            byte[] l = Ui.Records(true)[0];
            Assert.Equal((byte)'l', l[2]);
            Assert.Equal(11, l[3]);
            Assert.Equal(7, BitConverter.ToInt16(l, 5));
            Assert.Equal("YTRUCK BROKE DOWN", Encoding.ASCII.GetString(l, 7, l.Length - 7));

            List<byte[]> data = Ui.Records(false);
            Assert.Equal(2, data.Count);
            // 'J' v8: blk, i16 handheld, i32 route, dt6 UTC, tab-separated text, signature to the end
            byte[] j = data[0];
            Assert.Equal(new byte[] { (byte)'J', 8 }, new byte[] { j[2], j[3] });
            Assert.Equal(7, BitConverter.ToInt16(j, 5));
            Assert.Equal(101, BitConverter.ToInt32(j, 7));
            Assert.True((DateTime.UtcNow - FileUtil.GetDateTime(j, 11)).TotalMinutes < 2);
            // The item count 2, then each item's name, number and two flags; the last flag is Y
            // for the checked BRAKES and N for LIGHTS.
            string text = "N\tJOE\tT22\tTR5\t\t2\tBRAKES\t1\tY\tY\tLIGHTS\t4\tY\tN\t";
            Assert.Equal(text, Encoding.ASCII.GetString(j, 17, text.Length));
            AssertSignature(j, 17 + text.Length);
            // 'D' v9: blk, i16 handheld, 1 = accepted, login and end dt6, counts, route at 38,
            // comment, 9, signature
            byte[] d = data[1];
            Assert.Equal(new byte[] { (byte)'D', 9 }, new byte[] { d[2], d[3] });
            Assert.Equal(7, BitConverter.ToInt16(d, 5));
            // 1 marks that the summary was accepted with btnAccept.
            Assert.Equal(1, d[7]);
            Assert.Equal(0, BitConverter.ToInt16(d, 4 + 20));
            Assert.Equal(101, BitConverter.ToInt32(d, 4 + 38));
            // The 9 comes right after the route and before the signature.
            Assert.Equal(9, d[4 + 42]);
            AssertSignature(d, 4 + 43);
        }

        [Fact]
        public void CancelledPostTripInspectionKeepsTheDriverLoggedIn()
        {
            ProvisionSettings.Default.PostTripInspection = "posttrip.txt";
            UserAppSettings.Default.LoggedIn = true;
            UserAppSettings.Default.RouteLoggedIn = true;
            using (FrmMain main = Ui.NewMain())
            {
                // All stops are complete, so no reason is asked and the inspection comes first.
                Ui.Set(main, "AllStopsComplete", true);
                using (new Ui.Driver(Ui.Step("frmTripInspection", f => f.DialogResult = DialogResult.Cancel)))
                    main.LogOutOfSystem(true);
                Assert.True(((Timer)Ui.Field(main, "tmrMain")).Enabled);
            }
            Assert.True(UserAppSettings.Default.LoggedIn);
            Assert.True(UserAppSettings.Default.RouteLoggedIn);
            // Cancelling the inspection leaves nothing queued, not even the log-off record.
            Assert.Empty(Ui.Records(true));
        }

        [Fact]
        public void SummaryCommentTypedAndDeletedLeavesAcceptOn()
        {
            using (frmSummary f = new frmSummary())
            {
                TextBox txt = Ui.Field<TextBox>(f, "txtComment");
                foreach (char c in "A\b")
                {
                    // Each key is handled as the form sees it: KeyPress, then the text change,
                    // then KeyUp; backspace empties the box again.
                    Ui.Call(f, "txtComment_KeyPress", txt, new KeyPressEventArgs(c));
                    txt.Text = c == '\b' ? "" : txt.Text + c;
                    Ui.Call(f, "txtComment_KeyUp", txt, new KeyEventArgs(Keys.None));
                }
                // With the comment empty again, plain Accept is enabled and Accept with comments
                // is disabled.
                Assert.True(Ui.Field<Button>(f, "btnAccept").Enabled);
                Assert.False(Ui.Field<Button>(f, "btnAcceptComments").Enabled);
            }
        }

        [Fact]
        public void ReasonIsAskedOnlyAtSettingTwoWithOpenStopsAndCancelKeepsTheDriverIn()
        {
            ProvisionSettings.Default["AllowIncompleteLogOut"] = "2";
            UserAppSettings.Default.LoggedIn = true;
            using (FrmMain main = Ui.NewMain())
            {
                Timer tmrMain = (Timer)Ui.Field(main, "tmrMain");
                Ui.Set(main, "AllStopsComplete", false);
                // The timer is turned off first so that the check after cancelling shows that
                // log-off turned it back on.
                tmrMain.Enabled = false;
                using (new Ui.Driver(Ui.Step("frmLogReason", f => f.DialogResult = DialogResult.Cancel)))
                    main.LogOutOfSystem(true);
                Assert.True(UserAppSettings.Default.LoggedIn);
                Assert.Empty(Ui.Records(true));
                Assert.True(tmrMain.Enabled);

                // Any other setting lets the driver off without a reason: 'l' with 'N' and nothing after.
                ProvisionSettings.Default["AllowIncompleteLogOut"] = "1";
                tmrMain.Enabled = false;
                using (new Ui.Driver(Ui.Step("frmLogin", f => f.DialogResult = DialogResult.OK)))
                    main.LogOutOfSystem(true);
                byte[] l = Ui.Records(true)[0];
                // 7 header bytes plus the single 'N', with no reason text.
                Assert.Equal(8, l.Length);
                Assert.Equal((byte)'N', l[7]);
                Assert.False(UserAppSettings.Default.LoggedIn);
            }
        }
    }
}
