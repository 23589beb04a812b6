/*
 * Checks start-up and storage pieces outside the pickup screens: the splash building the database
 * and importing inbox lists, captions read from language.xml, the outbox record file, settings
 * kept on disk, and a SqlHelper insert read back through SqlStmt. Tests that write files into the
 * application folder delete them in finally blocks so that later tests start clean.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NorleRio;
using Xunit;

namespace SolneLor.Tests
{
    public class StartTests : TestBase
    {
        [Fact]
        public void SplashCreatesTheDatabaseAndImportsTheInboxLists()
        {
            string file = TestEnv.Inbox + "delay.txt";
            // Each line is a flag and a description, separated by a tab. Y gives breakflag true
            // and N gives false.
            File.WriteAllText(file, "N\tTRAFFIC\nY\tLUNCH\n");
            using (frmSplash splash = new frmSplash())
                splash.ShowDialog();

            // The splash removes an inbox file once it has imported it.
            Assert.False(File.Exists(file));
            Assert.True(DbFunc.TableExists("stops"));
            SqlStmt s = new SqlStmt();
            // ndx keeps the rows in the order of the file's lines.
            s.Execute("SELECT * FROM delay ORDER BY ndx");
            Assert.True(s.Read());
            Assert.Equal("TRAFFIC", s.fetch("descr"));
            Assert.False(s.fetchBool("breakflag"));
            Assert.True(s.Read());
            Assert.True(s.fetchBool("breakflag"));
            Assert.False(s.Read());
            s.Close();
        }

        [Fact]
        public void ACaptionChangedInLanguageXmlShowsOnTheNextStart()
        {
            string path = FileUtil.ApplicationPath() + "language.xml";
            File.Delete(path);
            try
            {
                // Because language.xml was just deleted, this start writes it with the default
                // captions, so it exists for the edit on the next line.
                new FrmMain().Dispose();        // the first start writes the main window's captions
                // Matching the text together with its angle brackets changes only captions that
                // are exactly Manifest or Home.
                File.WriteAllText(path, File.ReadAllText(path).Replace(">Manifest<", ">Stops<").Replace(">Home<", ">Start<"));
                using (FrmMain frm = new FrmMain())
                {
                    Assert.Equal("Stops", Ui.Field<Label>(frm, "lblManifestD").Text);
                    // MenuItems[1] is the item whose default caption is Home.
                    Assert.Equal("Start", frm.Menu.MenuItems[1].Text);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void OutboxRecordsComeOutInOrderWithTheirLengthAndGoOnceDeleted()
        {
            FileUtil fu = FileUtil.NewFileUtil();
            fu.Add('T', 4, new byte[] { 1, 2, 3 });
            fu.Add('E', 5, "abc");
            fu.Close();

            fu = FileUtil.NewFileUtil();
            byte[] b;
            int offset;
            Assert.True(fu.NextRecord(out b, out offset));
            // The first two bytes are the length, low byte first. Here it is 5: the type letter,
            // the 4 and the three data bytes, 1 + 1 + 3. The record itself follows.
            Assert.Equal(new byte[] { 5, 0, (byte)'T', 4, 1, 2, 3 }, b);
            // Deleting at the returned offset removes that record, so a new FileUtil starts at the
            // 'E' record.
            fu.Delete(offset);
            fu.Close();

            fu = FileUtil.NewFileUtil();
            Assert.True(fu.NextRecord(out b, out offset));
            Assert.Equal((byte)'E', b[2]);
            fu.Delete(offset);
            Assert.False(fu.NextRecord(out b, out offset));
            fu.Close();
            // Once every record has been deleted, the file is cut to zero length.
            Assert.Equal(0, new FileInfo(Global.SendFileName("data.txt")).Length);
        }

        [Fact]
        public void SettingsReadTheirDefaultsAndKeepWhatIsSaved()
        {
            string path = Path.Combine(Path.GetTempPath(), "settings-test.config");
            File.Delete(path);
            ProvisionSettings p = new ProvisionSettings(path);
            // With no file present, the defaults apply: 0 for the port and 0.2 for UnplanDistance.
            Assert.Equal(0, p.PrimaryPortNumber);
            Assert.Equal(0.2, p.UnplanDistance);
            p.PrimaryPortNumber = 6123;
            p.Save();

            ProvisionSettings q = new ProvisionSettings(path);
            Assert.Equal(6123, q.PrimaryPortNumber);
            // The indexer returns the stored text, so the value is kept as the string "0.2".
            Assert.Equal("0.2", q["UnplanDistance"]);
        }

        [Fact]
        public void SqlStmtReadsBackWhatSqlHelperWrote()
        {
            DateTime when = new DateTime(2026, 5, 4, 13, 14, 15);
            SqlHelper sh = new SqlHelper();
            sh.Add("route_num", "TEST9");
            sh.Add("stop_id", 424242);
            sh.Add("stop_type", "D");
            sh.Add("latitude", 43.5);
            sh.Add("complete", true);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The date is added while a Thai-calendar culture is current. Reading back the same
            // DateTime shows that the stored value does not depend on the device's culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");     // a device with the Thai calendar
            sh.Add("sched_arr", when);
            Thread.CurrentThread.CurrentCulture = culture;
            DbFunc.DoSQL(sh.BuildCmd("stops", true));

            SqlStmt s = new SqlStmt();
            // The lower-case 'test9' still finds the row that was written as TEST9.
            s.Execute("SELECT * FROM stops WHERE stop_id = 424242 AND route_num = 'test9'");
            Assert.True(s.Read());
            Assert.Equal("D", s.fetch("stop_type"));
            Assert.Equal(43.5, s.fetchDouble("latitude"));
            Assert.True(s.fetchBool("complete"));
            Assert.Equal(when, s.fetchDateTime("sched_arr"));
            // A column that SqlHelper was not given is left NULL.
            Assert.True(s.IsDBNull("comp_date"));
            s.Close();
        }
    }
}
