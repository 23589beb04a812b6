/*
 * Keeps the handheld's login, vehicle, trip and display state in the BaseAppSettings key store.
 * Each property reads its key through GetKeyDefault, which returns the stated default when the key
 * is absent, and writes through ChangeKey. Four SettingsList objects share the same store, each
 * owning keys named after its list. Callers reach everything through the static Default instance.
 */
using System;
using System.Windows.Forms;

namespace NorleRio
{
    // The driver's settings and login state, kept in the exe's .config file (BaseAppSettings'
    // default path). Same "Singleton" pattern as ProvisionSettings.
    internal class UserAppSettings : BaseAppSettings
    {
        /// <summary>
        /// Every caller shares the single instance created by the static field initializer.
        /// </summary>
        public static UserAppSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        public UserAppSettings()
        {
            // Built here rather than in field initializers because each list needs this instance
            // as its store.
            drivers = new SettingsList(this, "Drivers");
            routes = new SettingsList(this, "Routes");
            trucks = new SettingsList(this, "Trucks");
            trailers = new SettingsList(this, "Trailers");
        }

        public int HandheldName
        {
            get { return GetKeyDefault("HandheldName", 0); }
            set { this.ChangeKey("HandheldName", value); }
        }
        public bool Commissioned
        {
            get { return GetKeyDefault("Commissioned", false); }
            set { this.ChangeKey("Commissioned", value); }
        }
        // 0 = no error; otherwise the code of the last failed login or commission.
        public int LastError
        {
            get { return GetKeyDefault("LastError", 0); }
            set { this.ChangeKey("LastError", value); }
        }
        public string StandardName
        {
            get { return GetKeyDefault("StandardName", String.Empty); }
            set { this.ChangeKey("StandardName", value); }
        }
        public string DaylightName
        {
            get { return GetKeyDefault("DaylightName", String.Empty); }
            set { this.ChangeKey("DaylightName", value); }
        }
        public double DaylightMinutes
        {
            get { return GetKeyDefault("DaylightMinutes", 0.0); }
            set { this.ChangeKey("DaylightMinutes", value); }
        }
        public bool LoggedIn
        {
            get { return GetKeyDefault("LoggedIn", false); }
            set { this.ChangeKey("LoggedIn", value); }
        }
        // True until the first login, so that login starts the day's counters afresh.
        public bool LoggedOut
        {
            // Defaults to true, unlike the other login flags, so an unused store reads as logged
            // out.
            get { return GetKeyDefault("LoggedOut", true); }
            set { this.ChangeKey("LoggedOut", value); }
        }
        public bool DriverLoggedIn
        {
            get { return GetKeyDefault("DriverLoggedIn", false); }
            set { this.ChangeKey("DriverLoggedIn", value); }
        }
        public bool RouteLoggedIn
        {
            get { return GetKeyDefault("RouteLoggedIn", false); }
            set { this.ChangeKey("RouteLoggedIn", value); }
        }
        // Stored as yyMMdd_HHmmss (the form GetKeyDateTime reads); never set gives DateTime.MinValue.
        public DateTime LoginDate
        {
            get { return GetKeyDateTime("LoginDate"); }
            // The format keeps seconds and drops milliseconds, so a value read back can differ
            // from the one set by under a second. The year is kept as two digits.
            set { this.ChangeKey("LoginDate", value.ToString("yyMMdd_HHmmss")); }
        }
        public string DriverName
        {
            get { return GetKeyDefault("DriverName", String.Empty); }
            set { this.ChangeKey("DriverName", value); }
        }
        public string RouteNumber
        {
            get { return GetKeyDefault("RouteNumber", String.Empty); }
            set { this.ChangeKey("RouteNumber", value); }
        }
        public int RouteId
        {
            get { return GetKeyDefault("RouteId", 0); }
            set { this.ChangeKey("RouteId", value); }
        }
        public string LastRoute
        {
            get { return GetKeyDefault("LastRoute", String.Empty); }
            set { this.ChangeKey("LastRoute", value); }
        }
        public string TruckNumber
        {
            get { return GetKeyDefault("TruckNumber", String.Empty); }
            set { this.ChangeKey("TruckNumber", value); }
        }
        public string TrailerNumber
        {
            get { return GetKeyDefault("TrailerNumber", String.Empty); }
            set { this.ChangeKey("TrailerNumber", value); }
        }
        public string TrailerNumber2
        {
            get { return GetKeyDefault("TrailerNumber2", String.Empty); }
            set { this.ChangeKey("TrailerNumber2", value); }
        }
        public string AutoRoute
        {
            get { return GetKeyDefault("AutoRoute", String.Empty); }
            set { this.ChangeKey("AutoRoute", value); }
        }
        public string AutoTruck
        {
            get { return GetKeyDefault("AutoTruck", String.Empty); }
            set { this.ChangeKey("AutoTruck", value); }
        }
        public string AutoTrailer
        {
            get { return GetKeyDefault("AutoTrailer", String.Empty); }
            set { this.ChangeKey("AutoTrailer", value); }
        }
        public string AutoTrailer2
        {
            get { return GetKeyDefault("AutoTrailer2", String.Empty); }
            set { this.ChangeKey("AutoTrailer2", value); }
        }
        // Recently used values offered in the login combo boxes.
        public SettingsList Drivers
        {
            get { return drivers; }
        }
        public SettingsList Routes
        {
            get { return routes; }
        }
        public SettingsList Trucks
        {
            get { return trucks; }
        }
        public SettingsList Trailers
        {
            get { return trailers; }
        }
        // Miles per hour.
        public int MaxSpeed
        {
            get { return GetKeyDefault("MaxSpeed", 0); }
            set { this.ChangeKey("MaxSpeed", value); }
        }
        public int RunningSeconds
        {
            get { return GetKeyDefault("RunningSeconds", 0); }
            set { this.ChangeKey("RunningSeconds", value); }
        }
        // Minutes.
        public int BreakTime
        {
            get { return GetKeyDefault("BreakTime", 0); }
            set { this.ChangeKey("BreakTime", value); }
        }
        public double StartOdometer
        {
            get { return GetKeyDefault("StartOdometer", 0.0); }
            set { this.ChangeKey("StartOdometer", value); }
        }
        // Metres.
        public double GPSOdometer
        {
            get { return GetKeyDefault("GPSOdometer", 0.0); }
            set { this.ChangeKey("GPSOdometer", value); }
        }
        public string BTAddress
        {
            get { return GetKeyDefault("BTAddress", String.Empty); }
            set { this.ChangeKey("BTAddress", value); }
        }
        // Left edge of the second column of the consolidate lists, in pixels.
        public int ConsColumn
        {
            // An unset store gives 120 pixels.
            get { return GetKeyDefault("ConsColumn", 120); }
            set { this.ChangeKey("ConsColumn", value); }
        }

        private SettingsList drivers;
        private SettingsList routes;
        private SettingsList trucks;
        private SettingsList trailers;

        private static UserAppSettings defaultInstance = new UserAppSettings();
    }

    // A most-recently-added list of up to MaxCount values, kept in the settings as the keys
    // <name>0 (newest) .. <name>9. Like the other settings it reaches the file on Save.
    internal class SettingsList
    {
        const int MaxCount = 10;
        private BaseAppSettings settings;
        private string name;

        public SettingsList(BaseAppSettings settings, string name)
        {
            this.settings = settings;
            this.name = name;
        }

        /// <summary>
        /// Reads name0, name1, and so on, stopping at the first missing key or at 10. For example,
        /// with Drivers0 and Drivers1 present and Drivers2 missing, it returns two values and a
        /// Drivers3 key is ignored.
        /// </summary>
        private string[] Values()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            for (int i = 0; i < MaxCount && settings.ContainsKey(name + i); i++)
                list.Add(settings.GetKey(name + i));
            return list.ToArray();
        }

        public void GetList(ComboBox.ObjectCollection items)
        {
            // Replaces the combo box items rather than merging with them.
            items.Clear();
            foreach (string value in Values())
                items.Add(value);
        }

        public bool ValueExists(string value)
        {
            // Exact, case-sensitive string match.
            return Array.IndexOf(Values(), value) >= 0;
        }

        // Puts the value first; the oldest falls off the end. Blank values are not kept.
        public void SetListValue(string value)
        {
            // value must not be null, since Trim is called on it.
            if (value.Trim().Length == 0)
                return;
            // The old list is read before any write, because the writes below overwrite the same
            // keys.
            string[] old = Values();
            int n = 0;
            // Worked example: with [A,B,C], SetListValue("B") writes B,A,C to keys 0 to 2, so
            // nothing is duplicated. With ten stored values and a new X, X goes first and the old
            // tenth value is not written because n reaches MaxCount. A new value in a shorter list
            // grows it by one. Matching is case-sensitive, so "bob" and "BOB" are both kept.
            settings.ChangeKey(name + n++, value);
            foreach (string s in old)
                if (s != value && n < MaxCount)
                    settings.ChangeKey(name + n++, s);
        }
    }
}
