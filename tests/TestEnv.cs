using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using NorleRio;

// The program keeps one database, one outbox and one settings store at fixed places, as on the device,
// so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SolneLor.Tests
{
    /// <summary>
    /// What the tests share: the program's own start-up (the splash creates the database and imports
    /// the inbox lists) and the dispatch server stand-in on a free port of 127.0.0.1.
    /// </summary>
    static class TestEnv
    {
        public const string Inbox = @"\program files\solnelor\inbox\";
        static bool started;

        /// <summary>The checkout's root folder (the one holding src/ and stubs/).</summary>
        public static string RepoRoot
        {
            get
            {
                string dir = Path.GetDirectoryName(typeof(TestEnv).Assembly.Location);
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <summary>Runs the program's splash once per test run, as FrmMain_Load does at start.</summary>
        public static void Start()
        {
            if (started)
                return;
            Directory.CreateDirectory("/My Documents");
            Directory.CreateDirectory("/my documents/my pictures");
            Directory.CreateDirectory(Inbox);
            using (frmSplash splash = new frmSplash())
                splash.ShowDialog();
            started = true;
        }

        /// <summary>
        /// Starts the dispatch server stand-in with fresh state on a free port and points the
        /// program's settings at it (in memory only). Kill the process when done.
        /// </summary>
        public static Process StartDispatch()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string state = Path.Combine(Path.GetTempPath(), "dispatch-" + port);
            if (Directory.Exists(state))
                Directory.Delete(state, true);
            ProcessStartInfo psi = new ProcessStartInfo("python3",
                string.Format("\"{0}\" --port {1} --state \"{2}\"", Path.Combine(RepoRoot, "stubs/dispatch/server.py"), port, state));
            psi.UseShellExecute = false;
            Process p = Process.Start(psi);
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { System.Threading.Thread.Sleep(50); }
            }
            ProvisionSettings.Default.PrimaryDataServer = "127.0.0.1";
            ProvisionSettings.Default.PrimaryPortNumber = port;
            DispatchState = state;
            return p;
        }

        /// <summary>The state folder of the last dispatch server started (its logs and outbox).</summary>
        public static string DispatchState;
    }
}
