using System;
using System.IO;
using Microsoft.Win32;

namespace NorleRio
{
	//log per day of the week, deletes the old log on the first write of a day
	public class Logger
	{
		private string flogName;
		private string logPath;
		private string logName;
		private const string logKey = "Logday";
		private string appName;
		/// <summary>
		/// -1 forces the first Add to pick a log file and check for the day change.
		/// </summary>
		private int dw = -1;

		public Logger(string logName)
		{
			flogName = logName;
			string fqn = GetType().Module.FullyQualifiedName;
			int n = fqn.LastIndexOf(Path.DirectorySeparatorChar);
			logPath = fqn.Substring(0, n + 1);
			logPath += "logs\\";
			System.IO.Directory.CreateDirectory(@logPath);
			appName = fqn.Substring(n);
			Add("Start Log...");
		}

		private void CheckDayChange()
		{
			if ( dw != (int) DateTime.Now.DayOfWeek )
			{
				dw = (int) DateTime.Now.DayOfWeek;
				// File numbers run 1 to 7 (Sunday = 1); the check against 8 can never be true
				// because dw is at most 6.
				int fdw = dw + 1;
				if ( fdw == 8 )
					fdw = 1;
				logName = logPath + flogName + fdw + ".log";
				// The registry remembers, per log, the last date written, so a restart on the same
				// day appends instead of deleting.
				RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\NorleRio\SolneLor");
				int day = (int) (DateTime.Now.Ticks / TimeSpan.TicksPerDay);
				int dateVal = (int) rk.GetValue(logKey + flogName, -1);
				if ( dateVal != day )
				{
					rk.SetValue(logKey + flogName, day);
					// The file for this weekday is a week old or more, so it is removed before the
					// first write of the day.
					System.IO.File.Delete(logName);
				}
				rk.Close();
			}
		}

		public void Add(string mess)
		{
			// Logging errors are swallowed so that a logging failure never stops the app.
			try
			{
				CheckDayChange();
				using (StreamWriter sw = File.AppendText(logName))
				{
					// Timestamps are in UTC, while the choice of log file uses local time.
					string ts = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss ");
					sw.WriteLine(ts + mess);
                    sw.Close();
				}
			}
            catch {}
		}

		public void Add(string mess, params object[] args)
		{
			Add(string.Format(mess, args));
		}
	}
}
