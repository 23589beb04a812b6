/*
 * Static helpers for a handheld route and stop application. They filter and inject keystrokes
 * through coredll, load images scaled to the screen, keep an odometer value in the registry,
 * persist list-view column widths in user settings, XML-serialize objects, and list tab-separated
 * message files. The largest part reads a stop and its orders, bill items, cube, details and items
 * from the local SQL CE tables and writes them into a FileUtil byte buffer for the server; the
 * stop cascade-delete helpers walk the same tables. Static state ties these together: blkCountIP
 * is bumped once per packet, LastLatitude and LastLongitude go into every packet header, and
 * _unplan is read by CheckArrived and written by CheckLastStop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Franson.BlueTools;
using System.Data.SqlServerCe;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using SolneLor;
using MessageBox = SolneLor.MessageBox;

namespace NorleRio
{
    /// <summary>
    /// Holds only static members, so every field below is process-wide state shared by all forms
    /// that call into it.
    /// </summary>
    public class Global
    {

        #region Global Variables and Objects
        /// <summary>
        /// Fixed strings and limits; FileNameFormat is exactly 13 characters, which GetItemList
        /// relies on when it cuts the timestamp out of a message file name.
        /// </summary>
        public class Const
        {
            public const String EmptyAddress = "0.0.0.0";
            public const Int32 MaxSiglen = 5000;
            /// <summary>
            /// Ends with a backslash so a bare file name can be appended directly to build a full
            /// path.
            /// </summary>
            public const string INBOX_DIR = (@"\program files\solnelor\inbox" + "\\");
            public const string FileNameFormat = "yyMMdd_HHmmss";
            /// <summary>
            /// Twelve-hour display format with AM/PM, used for the first column of the message list
            /// built in GetItemList.
            /// </summary>
            public const string DateFormat = "M/d/yyyy hh:mm tt";
        }

        /// <summary>
        /// Single-character flags used to encode every boolean column in the pickup and delivery
        /// packets, so the server sees Y or N rather than true or false.
        /// </summary>
        const string YES = "Y";
        const string NO = "N";

        /// <summary>
        /// dwFlags values for keybd_event: 0 presses a key and 2 releases it, so a full keystroke
        /// needs one call with each.
        /// </summary>
        private const int KEYEVENTF_KEYUP = 2;
        private const int KEYEVENTF_KEYDOWN = 0;

        /// <summary>
        /// Native keystroke injection from the Windows CE core library.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern void keybd_event(byte bVk,
            byte bScan,
            int dwFlags,
            int dwExtraInfo);
        
        /// <summary>
        /// Posts characters straight into the keyboard queue; PostKeyboardChar wraps it for a
        /// single character.
        /// </summary>
        [DllImport ("coredll.dll")]
        public static extern bool PostKeybdMessage(
                 IntPtr hwnd,        
                 uint   vKey,
                 uint   KeyStateFlags,
                 uint   cCharacters,
                 uint[] pShiftStateBuffer,
                 uint[] pCharacterBuffer);

        /// <summary>
        /// Native sound playback; flags from PlaySoundFlags are OR-ed together, for example
        /// SND_ASYNC | SND_FILENAME to play a file without blocking the caller.
        /// </summary>
        [DllImport ("coredll.dll")]
        public static extern int PlaySound(string szSound, IntPtr hModule, int flags);
        /// <summary>
        /// Int shortcuts of the two enum flags so callers can pass them to PlaySound without
        /// casting.
        /// </summary>
        public const int SND_ASYNC = (int)PlaySoundFlags.SND_ASYNC, SND_FILENAME = (int)PlaySoundFlags.SND_FILENAME;

        /// <summary>
        /// Bit flags for the PlaySound flags argument; values may be combined with bitwise OR.
        /// </summary>
        public enum PlaySoundFlags : int
        {
           SND_SYNC = 0x0000,  // play synchronously (default)
           SND_ASYNC = 0x0001,  // play asynchronously
           SND_NODEFAULT = 0x0002,  // silence (!default) if sound not found
           SND_MEMORY = 0x0004,  // pszSound points to a memory file
           SND_LOOP = 0x0008,  // loop the sound until next sndPlaySound
           SND_NOSTOP = 0x0010,  // don't stop any currently playing sound
           SND_NOWAIT = 0x00002000, // don't wait if the driver is busy
           SND_ALIAS = 0x00010000, // name is a registry alias 
           SND_ALIAS_ID = 0x00110000, // alias is a predefined ID
           SND_FILENAME = 0x00020000, // name is file name 
           SND_RESOURCE = 0x00040004, // name is resource name or atom
        }

        /// <summary>
        /// Returns the first two dot-separated parts of the platform build number as a double.
        /// Example: "5.20.1234" gives firstPeriod 1, then "20.1234" gives secondPeriod 2, so the
        /// first 1+2+1 = 4 characters "5.20" are converted to 5.2. It returns 4 when the registry
        /// key is absent and 0 when the value lacks two periods or starts with one.
        /// </summary>
        public static double OSBuild()
        {
            double retVal = 0;
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Intermec\Platform");
            if (regKey == null)
            {
                retVal = 4;
            }
            else
            {
                // The registry value is cast to String, so it must be stored as a string.
                String buildval = (String) regKey.GetValue("Software Build Number");
                Int32 firstPeriod = buildval.IndexOf('.');
                if (firstPeriod > 0)
                { 
                    // secondPeriod is measured inside the substring that starts after the first
                    // period, which is why the length below adds firstPeriod and 1 back.
                    Int32 secondPeriod = buildval.Substring(firstPeriod+1).IndexOf('.');
                    if (secondPeriod > 0)
                    {
                        retVal = Convert.ToDouble(buildval.Substring(0, firstPeriod + secondPeriod + 1));
                    }
                }
                // The key is closed only on the branch that opened it; the null branch has nothing
                // to release.
                regKey.Close();
            }

            return retVal;
        }
        #endregion

        #region bluetooth
        /// <summary>
        /// Builds a "0x"-prefixed hex string from the device address text by taking two characters
        /// at offsets 1, 4, 7, 10, 13 and 16, skipping one separator between pairs. For an address
        /// text such as "(AA:BB:CC:DD:EE:FF)" this yields "0xAABBCCDDEEFF". Text shorter than 18
        /// characters makes Substring throw.
        /// </summary>
        public static string GetAsciiBTAddress(Device device)
        {
            string addr = device.Address.ToString();
            string retAddr = "0x";

            for (int x = 1; x < 19; x += 3)
            {
                retAddr += addr.Substring(x, 2);
            }
            return retAddr;
        }
        #endregion

        #region Utility

        /// <summary>
        /// ASCII digit test by ordinal comparison, so only '0' to '9' pass and other Unicode digits
        /// do not.
        /// </summary>
        static private bool iswdigit(char c) { return c.CompareTo('0') >= 0 && c.CompareTo('9') <= 0; }
        /// <summary>
        /// Accepts ASCII letters A to Z and a to z plus the space character, again by ordinal
        /// comparison.
        /// </summary>
        static private bool iswalpha(char c) 
        {
            return (c.CompareTo('A') >= 0 && c.CompareTo('Z') <= 0) ||
                (c.CompareTo('a') >= 0 && c.CompareTo('z') <= 0 ||
                (c.CompareTo(' ') == 0));
        }

        /// <summary>
        /// Call from a KeyPress handler: setting Handled drops every key except a digit or
        /// backspace, so the control only receives those.
        /// </summary>
        public static void NumOnly(KeyPressEventArgs e)
        {
            if (!iswdigit(e.KeyChar) && e.KeyChar != '\b')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same filter as NumOnly but also lets '.' through; it does not limit how many dots are
        /// typed and does not allow a minus sign.
        /// </summary>
        public static void FloatOnly(KeyPressEventArgs e)
        {
            if (!iswdigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != '\b')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Injects one character as if typed, with hwnd zero and a virtual key of 0, so the
        /// character itself travels in CharacterBuffer. AutoUpper uses this to replace a swallowed
        /// keystroke.
        /// </summary>
        public static void PostKeyboardChar(char c)
        {
            uint cCharacter = 1;
            uint[] CharacterBuffer = new uint[1];
            uint[] ShiftStateBuffer = new uint[1];

            // The one shift-state entry takes the same value 1 held in cCharacter.
            ShiftStateBuffer[0] = cCharacter;
            CharacterBuffer[0] = c;
            IntPtr hwnd = IntPtr.Zero;
            PostKeybdMessage(
                hwnd,
                0, // ignored
                cCharacter,
                (uint)CharacterBuffer.Length,
                ShiftStateBuffer,
                CharacterBuffer);
        }

        /// <summary>
        /// Returns false, after a warning box, only when driver arrival is required, the stop id is
        /// not -1, the stop is not complete, and the id is missing from _unplan.ArrivedStops; every
        /// other combination returns true.
        /// </summary>
        public static bool CheckArrived(int StopId, bool complete)
        {
            bool retVal = true;

            if (ProvisionSettings.Default.RequireDriverArrival && StopId != -1 && !complete && 
                    _unplan.ArrivedStops.IndexOf(StopId) == -1)
            {
                MessageBox.Show("Arrival not completed. Please exit stop and complete arrival", "Incomplete Arrival",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                retVal = false;
            }

            return retVal;
        }
        
        /// <summary>
        /// When the AutoCapsLock setting is on, a lowercase a to z keystroke is swallowed and its
        /// uppercase form is posted as a new keystroke. That new key arrives as uppercase and
        /// passes through untouched, so the handler does not loop.
        /// </summary>
        public static void AutoUpper(KeyPressEventArgs e)
        {
            if (ProvisionSettings.Default.AutoCapsLock)
            {
                if (e.KeyChar >= 'a' && e.KeyChar <= 'z')
                {
                    e.Handled = true;
                    PostKeyboardChar(Char.ToUpper(e.KeyChar));
                }
            }
        }

        /// <summary>
        /// Loads an image by file name, preferring a file next to the application over the embedded
        /// resource of the same name. It then copies it into a new bitmap that is doubled in both
        /// dimensions when the primary screen is 640 pixels high. A 16x16 icon becomes 32x32 there
        /// and stays 16x16 elsewhere. The caller owns and must dispose the returned bitmap.
        /// </summary>
        public static Bitmap LoadImage(string imageName)
        {
            Bitmap loadbitmap;
            Bitmap bitmap;
            string fname = string.Format("{0}{1}", FileUtil.ApplicationPath(), imageName);

            if (File.Exists(fname))
            {
                loadbitmap = new Bitmap(fname);
            }
            else
            {
                // Embedded images are looked up under the "SolneLor.Images." prefix; a missing
                // resource yields a null stream, which makes the Bitmap constructor fail.
                loadbitmap = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SolneLor.Images." + imageName));
            }

            if (Screen.PrimaryScreen.Bounds.Height == 640)
            {
                // Dimensions are doubled before drawing so the stretch below scales the whole
                // image up.
                bitmap = new Bitmap(loadbitmap.Width * 2, loadbitmap.Height * 2);
            }
            else
            {
                bitmap = new Bitmap(loadbitmap.Width, loadbitmap.Height);
            }

            // Drawing the full source rectangle into the full destination rectangle stretches the
            // image to the new size.
            using (Graphics gfx = Graphics.FromImage(bitmap))
                gfx.DrawImage(loadbitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), new Rectangle(0, 0, loadbitmap.Width, loadbitmap.Height), GraphicsUnit.Pixel);

            // The intermediate bitmap is disposed right away, which releases the image file when
            // it came from disk.
            loadbitmap.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Odometer value kept as a string under REG_KEY in HKEY_LOCAL_MACHINE; CreateSubKey opens
        /// the key or creates it on first use.
        /// </summary>
        public static float LastOdometer
        {
            get
            {
                RegistryKey regkey = Registry.LocalMachine.CreateSubKey(REG_KEY);
                // A missing value reads as "0.0", and any text Convert.ToSingle cannot parse is
                // swallowed and leaves 0.
                string val = (String)regkey.GetValue("LastOdometer", "0.0");
                float OrigOdo = 0;
                try
                {
                    OrigOdo = Convert.ToSingle(val);
                }
                catch
                {
                }
                regkey.Close();
                return OrigOdo;
            }
            set
            {
                RegistryKey regkey = Registry.LocalMachine.CreateSubKey(REG_KEY);
                // Written with float.ToString and read back with Convert.ToSingle, both using the
                // current culture, so the two sides agree on the decimal separator.
                regkey.SetValue("LastOdometer", value.ToString());
                regkey.Close();
            }
        }

        /// <summary>
        /// Truncates to at most len characters; shorter strings come back unchanged, and s must not
        /// be null.
        /// </summary>
        public static string MaxLength(string s, int len)
        {
            string result = s;
            if (result.Length > len)
            {
                result = result.Substring(0, len);
            }

            return result;
        }
        #region byte array setup

        /// <summary>
        /// Packet block counter shared by HandHeldToBytes, SendPickupToServer and
        /// SendDeliveryToServer, each taking the current value and incrementing it. As a byte it
        /// wraps from 255 back to 0 without error.
        /// </summary>
        public static byte blkCountIP = 0;
        /// <summary>
        /// Writes three bytes starting at pos: the block counter, then the handheld name as a
        /// 16-bit value at pos+1 and pos+2. The buffer must have room for all three.
        /// </summary>
        static public void HandHeldToBytes(byte[] b, int pos)
        {
            b[pos] = blkCountIP++;
            FileUtil.Int16ToBytes(b, pos + 1, (Int16)UserAppSettings.Default.HandheldName);
        }

        /// <summary>
        /// Writes only the 16-bit handheld name at pos and pos+1, without consuming a block counter
        /// value.
        /// </summary>
        public static void HandHeldExToBytes(byte[] b, int pos)
        {
            FileUtil.Int16ToBytes(b, pos, (Int16)UserAppSettings.Default.HandheldName);
        }

        #endregion

        #region Column widths

        /// <summary>
        /// Reads widths from settings keys named param plus a 1-based column number, for example
        /// "ListCol1", "ListCol2". atoi turns missing or non-numeric values into 0, and such
        /// columns keep their current width.
        /// </summary>
        public static void GetColumnWidths(ListView view, string param)
        {
            int col = 1;
            foreach (ColumnHeader header in view.Columns)
            {
                int width = atoi(UserAppSettings.Default[param + col.ToString()]);
                if (width > 0)
                {
                    header.Width = width;
                }
                col++;
            }
        }

        /// <summary>
        /// Stores each column's width under the same param plus column-number keys GetColumnWidths
        /// reads, then saves the settings so the widths survive a restart.
        /// </summary>
        public static void SetColumnWidths(ListView view, string param)
        {
            int col = 1;
            foreach (ColumnHeader header in view.Columns)
            {
                UserAppSettings.Default[param + col.ToString()] = header.Width.ToString();
                col++;
            }
            UserAppSettings.Default.Save();
        }

        /// <summary>
        /// Builds a path in the directory of the running assembly, which can differ from
        /// FileUtil.ApplicationPath if that resolves elsewhere.
        /// </summary>
        public static string SendFileName(string fn)
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + fn;
        }

        #endregion

        #region Settings

        #region DisablingGestures
        // TGF_GID_BEGIN - Fires when get Initialized
        public const ulong TGF_GID_BEGIN = 2;
        // TGF_GID_END - Fires when End
        public const ulong TGF_GID_END = 8;
        // TGF_GID_PAN - Panning Will be Disabled
        public const ulong TGF_GID_PAN = 256;
        // TGF_GID_ROTATE - Rotation Will be Disabled
        public const ulong TGF_GID_ROTATE = 512;
        // TGF_GID_SCROLL To Identify The Scrolling
        public const ulong TGF_GID_SCROLL = 4096;
        // TGF_GID_HOLD - Hold will be disabled
        public const ulong TGF_GID_HOLD = 8192;
        //TGF_GID_SELECT – Single Tap
        public const ulong TGF_GID_SELECT = 16384;
        //TGF_GID_DOUBLESELECT – Double Tap
        public const ulong TGF_GID_DOUBLESELECT = 32768;
        // TGF_GID_LAST - For legacy purposes only
        public const ulong TGF_GID_LAST = 32768;
        // TGF_GID_MAX - For legacy purposes only
        public const ulong TGF_GID_MAX = 9223372036854775808;
        // TGF_GID_ALL - Disable All Above of the Defined Identifiers.
        public const ulong TGF_GID_ALL = 18446744073709551615;
        // TGF_SCOPE_WINDOW - Changes will be applied to the window only. The window must be in the caller’s thread.
        public const uint TGF_SCOPE_WINDOW = 0x00000000;
        // TGF_SCOPE_PROCESS - Changes will be applied to the process, i.e. all windows belonging to the process will be affected.
        public const uint TGF_SCOPE_PROCESS = 0x00000001;

        // DisableGestures disables sending of one or more gestures to a window or process
        [DllImportAttribute("coredll.dll", EntryPoint = "DisableGestures")]
        public static extern bool DisableGestures(IntPtr p_ipHwnd, ulong p_uiTGFflags, uint p_uiScope);
        #endregion

        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE used by LastOdometer.
        /// </summary>
        public const string REG_KEY = @"SOFTWARE\NorleRio\SolneLor";
        #endregion

        #region Numeric to string conversion
        /// <summary>
        /// Converts text to an int and returns 0 on any failure, so "abc", "12.5" and an
        /// overflowing value all give 0, the same as a real "0". Convert.ToInt32 also maps a null
        /// string to 0.
        /// </summary>
        public static int atoi(string s)
        {
            Int32 result = 0;
            try
            {
                result = Convert.ToInt32(s);
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Double counterpart of atoi with the same rule: any conversion failure returns 0.
        /// </summary>
        public static double atod(string s)
        {
            Double result = 0;
            try
            {
                result = Convert.ToDouble(s);
            }
            catch
            {
            }
            return result;
        }

        #endregion

        #region List Handling

        /// <summary>
        /// Removes null entries in place. The index advances only when the current entry is kept,
        /// so runs of nulls are handled. Example: [a, null, null, b] removes index 1 twice and ends
        /// as [a, b].
        /// </summary>
        public static void PackArray(ArrayList array)
        {
            int i = 0;
            while (i < array.Count)
            {
                if (array[i] == null)
                {
                    array.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
        #endregion

        /// <summary>
        /// Formats an int but gives an empty string for zero and drops a fractional part made only
        /// of zeros. Example: 5 with "0.00" becomes "5.00", then "5"; 0 becomes "". The text after
        /// the '.' must parse as an integer, so the format must not add characters after the
        /// decimals.
        /// </summary>
        public static string IntToString(int i, string fmt)
        {
            string result = string.Empty;
            if (i != 0)
            {
                result = i.ToString(fmt);
                int pos = result.IndexOf('.');
                if (pos >= 0)
                {
                    if (Convert.ToInt32(result.Substring(pos + 1)) == 0)
                    {
                        result = result.Substring(0, pos);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Multiplies by 0.4536, so 10 lb gives 4.536 kg.
        /// </summary>
        public static double LbsToKgs(double wgt)
        {
            wgt = wgt * .4536;
            return wgt;
        }

        /// <summary>
        /// Multiplies by 2.2046, so 10 kg gives 22.046 lb. A round trip through LbsToKgs multiplies
        /// by 1.00000656 and is not exact.
        /// </summary>
        public static double KgsToLbs(double wgt)
        {
            wgt = wgt * 2.2046;
            return wgt;
        }

        /// <summary>
        /// Matches an optional minus sign followed either by digits only, or by exactly one digit,
        /// a dot and one digit. So "-12" and "3.5" match, but "12.5" and "3.25" do not.
        /// </summary>
        private static Regex _isNumber = new Regex("(^-?\\d+$)|(^-?\\d\\.\\d$)");
        /// <summary>
        /// Whole-string match against _isNumber; a null argument makes Regex.Match throw.
        /// </summary>
        public static bool IsNumeric(string theValue)
        {
            return _isNumber.Match(theValue).Success;
        }

        /// <summary>
        /// Refills a combo from the "name" column of tableName, ordered by its ndx column. The
        /// table name is formatted straight into the SQL, so it must be a real table with both
        /// columns.
        /// </summary>
        public static void LoadCombo(string tableName, ComboBox cbo)
        {            
            SqlStmt ss = new SqlStmt();
            // Just reload the combo
            ss.Execute(string.Format("SELECT * FROM {0} ORDER BY ndx", tableName));

            bool first = true;
            cbo.Items.Clear();
            while (ss.Read())
            {
                string Value = ss.fetch("name");
                // Only the first row decides the style: an empty first name is skipped and the
                // combo keeps its current style. Any other first name switches the combo to
                // DropDownList so only listed values can be picked.
                if (first)
                {
                    first = false;
                    if (Value == string.Empty)
                    {
                        continue;
                    }
                    cbo.DropDownStyle = ComboBoxStyle.DropDownList;
                }
                cbo.Items.Add(Value);
            }

            ss.Close();
        }

        /// <summary>
        /// Double counterpart of IntToString: zero gives "", and an all-zero fraction is dropped.
        /// For example 3.0 with "0.00" gives "3", while 2.5 gives "2.50".
        /// </summary>
        public static string DoubleToString(double d, string fmt)
        {
            string result = string.Empty;
            if (d != 0)
            {
                result = d.ToString(fmt);
                int pos = result.IndexOf('.');
                if (pos >= 0)
                {
                    if (Convert.ToInt32(result.Substring(pos + 1)) == 0)
                    {
                        result = result.Substring(0, pos);
                    }
                }
            }
            return result;
        }

        #endregion

        #region Send to server
        /// <summary>
        /// Reads fileName and deserializes it as objType. On any failure, such as a missing file or
        /// bad XML, it shows the error and returns null, so callers must check for null before
        /// casting. The stream is closed in the finally block on both paths.
        /// </summary>
        public static object DeserializeObject(String fileName, Type objType)
        {
            object obj = null;
            FileStream fs = null;

            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                XmlSerializer s = new XmlSerializer(objType);
                obj = s.Deserialize(fs);
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format("Error deserializing object {0}", e.Message));
                obj = null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            return obj;
        }

        /// <summary>
        /// Writes obj as XML, creating or truncating fileName. Opening the file happens outside the
        /// try, so an open failure reaches the caller, while a serialization failure is only shown
        /// in a message box after the file has already been truncated.
        /// </summary>
        public static void SerializeObject(String fileName, Object obj, Type objType)
        {
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            try
            {
                XmlSerializer s = new XmlSerializer(objType);
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Mapping an empty prefix to an empty namespace stops XmlSerializer from writing
                // its default xsi and xsd namespace declarations on the root element.
                ns.Add("", "");
                s.Serialize(fs, obj, ns);
            }
            catch (Exception e)
            {
                MessageBox.Show("Error serializing object " + e.Message);
            }
            finally
            {
                fs.Close();
            }
        }
        #endregion

        #region Item collection

        /// <summary>
        /// Builds one ListViewItem per file in the application's messages folder that matches
        /// fileParam, then sorts them with CMySort by sortCol in the Asc direction. Any file that
        /// fails to parse is skipped, and a folder that cannot be read gives an empty list.
        /// </summary>
        public static ArrayList GetItemList(string path, string fileParam, bool Asc, int sortCol)
        {
            ArrayList rvList = new ArrayList();

            string inboxPath = FileUtil.ApplicationPath() + "\\messages\\";
            try
            {
                DirectoryInfo di = new DirectoryInfo(inboxPath);
                foreach (FileInfo fi in di.GetFiles(fileParam))
                {
                    try
                    {
                        //Parse filename to get DateTime
                        string nfn = fi.Name.Substring(3, 13);
                        // ParseExact yields an Unspecified kind, which ToLocalTime treats as UTC,
                        // so file stamps are read as UTC and shown in local time.
                        DateTime dt = DateTime.ParseExact(nfn, Const.FileNameFormat, null).ToLocalTime();

                        ListViewItem item = new ListViewItem(dt.ToString(Const.DateFormat));
                        StreamReader sr = new StreamReader(inboxPath + fi.Name);
                        String lines = sr.ReadToEnd();
                        sr.Close();
                        // File contents are tab-separated; which fields become columns depends on
                        // whether the pattern contains "msg*".
                        String[] msgParam = lines.Split('\t');
                        string src;
                        if (fileParam.IndexOf("msg*") >= 0)
                        {
                            // For msg files the source column is field 3 when at least four fields
                            // exist, otherwise field 0; the second column is field 1. Other files
                            // use fields 1 and 2.
                            if (msgParam.Length > 3)
                                src = msgParam[3];
                            else
                                src = msgParam[0];
                        }
                        else
                        {
                            src = msgParam[1];
                        }
                        item.SubItems.Add(src);
                        if (fileParam.IndexOf("msg*") >= 0)
                        {
                        
                            item.SubItems.Add(msgParam[1]);
                        }
                        else
                        {
                            item.SubItems.Add(msgParam[2]);
                        }
                        // The file name is kept in Tag so a selected row can be traced back to its
                        // file.
                        item.Tag = fi.Name;
                        rvList.Add(item);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            rvList.Sort(new CMySort(Asc, sortCol));
            return rvList;
        }
        #endregion
        #region Send results to server

        // Call this function before running Synchronize
        public static void SendPickupToServer(int StopId, char StopType, SignatureControl _signature, Returns returns)
        {
            // Loads the stop row by its local id; the Read result is not checked before fetching.
            SqlStmt ssWr = new SqlStmt();
            ssWr.Execute("SELECT * FROM stops WHERE id = {0}", StopId);
            ssWr.Read();
            // Header order is fixed: stop type byte, command, block counter, stop id, handheld
            // name, route id, stop_type character, latitude, longitude and two UTC timestamps,
            // followed by delimited text fields. The receiver depends on this exact sequence.
            FileUtil sendBytes = FileUtil.NewFileUtil();
            sendBytes.Add((byte)StopType);
            sendBytes.Add((byte)Commands.HHPICKUP);
            sendBytes.Add(blkCountIP++);
            // A stop_id of -1 is replaced by the negated local id, so local id 42 is sent as -42.
            int pStopId = ssWr.fetchInt("stop_id");
            if (pStopId == -1)
                pStopId = -ssWr.fetchInt("id");
            sendBytes.Add(pStopId);
            sendBytes.Add((Int16)UserAppSettings.Default.HandheldName);
            sendBytes.Add(UserAppSettings.Default.RouteId);

            // Add stop type (pickup or delivery) from the Stops database table
            char stype = 'P';
            if (ssWr.fetch("stop_type").Length > 0)
                stype = ssWr.fetch("stop_type")[0];

            sendBytes.Add((byte)stype);
            // LastLatitude and LastLongitude are static fields that start at 0, so a packet built
            // before any GPS fix carries 0 for both.
            sendBytes.Add(LastLatitude);
            sendBytes.Add(LastLongitude);
            // The same UTC time is written twice, as two separate header fields.
            sendBytes.Add(DateTime.UtcNow);
            sendBytes.Add(DateTime.UtcNow);

            sendBytes.AddDelim(ssWr.fetch("route_num"));
            sendBytes.AddDelim(ssWr.fetchInt("stop_num").ToString());
            sendBytes.AddDelim(ssWr.fetch("cust_code"));
            sendBytes.AddDelim(ssWr.fetch("contact"));
            sendBytes.AddDelim(ssWr.fetch("name"));
            sendBytes.AddDelim(ssWr.fetch("address"));
            sendBytes.AddDelim(ssWr.fetch("address2"));
            sendBytes.AddDelim(ssWr.fetch("city"));
            sendBytes.AddDelim(ssWr.fetch("prov"));
            sendBytes.AddDelim(ssWr.fetch("postal"));
            sendBytes.AddDelim(ssWr.fetch("phone"));
            sendBytes.AddDelim(ssWr.fetch("clarify"));
            sendBytes.AddDelim(ssWr.fetch("comment"));
            sendBytes.AddDelim(ssWr.fetch("rescode"));
            sendBytes.AddDelim(ssWr.fetchBool("complete") ? YES : NO);
            sendBytes.AddDelim(ssWr.fetch("spaceleft"));
            sendBytes.AddDelim(ssWr.fetch("trailer"));
            sendBytes.AddDelim(ssWr.fetch("trailer2"));
            
            // Add the records in the order scrolgrid
            SqlStmt ssWro = new SqlStmt();
            SqlStmt ssWri = new SqlStmt();
            ssWro.Execute("SELECT * FROM orders WHERE stop_id = {0} ORDER BY ndx", StopId);
            int nItems = 0;
            // Placeholder pattern used for every section below: AddDelim of an empty string
            // returns a position, the records are written, and Insert later writes the record
            // count there. The count therefore precedes its records; three orders end up as "3"
            // ahead of the first order.
            int nItemsField = sendBytes.AddDelim(string.Empty);
            while (ssWro.Read())
            {
                sendBytes.AddDelim(ssWro.fetch("order_num"));
                sendBytes.AddDelim(ssWro.fetchDouble("weight").ToString("######0.0"));
                sendBytes.AddDelim(ssWro.fetchDouble("volume").ToString("######0.0"));
                sendBytes.AddDelim(ssWro.fetchDouble("footage").ToString("######0.0"));
                sendBytes.AddDelim(ssWro.fetchInt("pieces").ToString());
                sendBytes.AddDelim(ssWro.fetch("weight_uofm"));
                sendBytes.AddDelim(ssWro.fetch("size_uofm"));
                sendBytes.AddDelim(ssWro.fetch("st_code"));
                sendBytes.AddDelim(ssWro.fetch("st_contact"));
                sendBytes.AddDelim(ssWro.fetch("st_name"));
                sendBytes.AddDelim(ssWro.fetch("st_address1"));
                sendBytes.AddDelim(ssWro.fetch("st_address2"));
                sendBytes.AddDelim(ssWro.fetch("st_city"));
                sendBytes.AddDelim(ssWro.fetch("st_prov"));
                sendBytes.AddDelim(ssWro.fetch("st_postal"));
                sendBytes.AddDelim(ssWro.fetch("st_phone"));
                sendBytes.AddDelim(ssWro.fetchDouble("decl_value").ToString("#######0.00"));
                sendBytes.AddDelim(ssWro.fetch("custprosticky"));
                sendBytes.AddDelim(ssWro.fetchBool("danger") ? YES : NO);
                sendBytes.AddDelim(ssWro.fetchBool("cube_on_bill") ? YES : NO);
                sendBytes.AddDelim(ssWro.fetchInt("skids").ToString());
                sendBytes.AddDelim(ssWro.fetch("commodity"));
                sendBytes.AddDelim(ssWro.fetch("mode"));
                sendBytes.AddDelim(ssWro.fetch("commtype"));

                // Convert boolean to YES and NO characters
                sendBytes.AddDelim(ssWro.fetchBool("ispalletsealed") ? YES : NO);
                sendBytes.AddDelim(ssWro.fetchBool("tobeweighed") ? YES : NO);

                sendBytes.AddDelim(ssWro.fetchInt("host_id").ToString());
                sendBytes.AddDelim(ssWro.fetch("damage"));
                sendBytes.AddDelim(ssWro.fetch("osdcomment"));
                sendBytes.AddDelim(ssWro.fetchInt("osdpieces").ToString());
                sendBytes.AddDelim(ssWro.fetch("osdprodcode"));

                // Add the records from the orders Billids scrolgrid
                int nBillids = sendBytes.AddDelim(string.Empty);
                int billidsRecords = 0;
                // The order's ndx is the key that the billitems, cube, details and items tables
                // use as order_id.
                int ndx = ssWro.fetchInt("ndx");
                ssWri.Execute("SELECT * FROM billitems WHERE order_id = {0} ORDER BY ndx", ndx);
                while (ssWri.Read())
                {
                    sendBytes.AddDelim(ssWri.fetch("descr"));
                    billidsRecords++;
                }
                sendBytes.Insert(billidsRecords.ToString(), nBillids);

                // A placeholder using the "\b" delimiter variant, followed by whatever
                // MyImages.Send writes for this stop and order. Its returned count is inserted at
                // that placeholder.
                int iBlocks = sendBytes.AddDelim(string.Empty, "\b");
                int nBlocks = MyImages.Send(StopId, ndx, sendBytes);
                sendBytes.Insert(nBlocks.ToString(), iBlocks);

                // Add the records from the orders Cube scrolgrid
                ssWri.Execute("SELECT * FROM cube WHERE order_id = {0} ORDER BY ndx", ndx);
                int cubeRecords = 0;
                int nCube = sendBytes.AddDelim(string.Empty);
                while (ssWri.Read())
                {
                    sendBytes.AddDelim(ssWri.fetchDouble("length").ToString("#######0.0"));
                    sendBytes.AddDelim(ssWri.fetchDouble("width").ToString("#######0.0"));
                    sendBytes.AddDelim(ssWri.fetchDouble("height").ToString("#######0.0"));
                    sendBytes.AddDelim(ssWri.fetchInt("qty").ToString());
                    cubeRecords++;
                }
                sendBytes.Insert(cubeRecords.ToString(), nCube);

                // Add the records from the orders Details scrolgrid
                ssWri.Execute("SELECT * FROM details WHERE order_id = {0} ORDER BY ndx", ndx);
                int nDetails = 0;
                // Here the names are swapped compared with the other sections: detailRecords holds
                // the placeholder position and nDetails counts rows.
                int detailRecords = sendBytes.AddDelim(string.Empty);
                while (ssWri.Read())
                {
                    sendBytes.AddDelim(ssWri.fetchInt("host_id").ToString());
                    sendBytes.AddDelim(ssWri.fetchInt("pallet").ToString());
                    sendBytes.AddDelim(ssWri.fetchDouble("pallet_floor").ToString("#######0.00"));
                    sendBytes.AddDelim(ssWri.fetchInt("pieces").ToString());
                    sendBytes.AddDelim(ssWri.fetch("piece_type"));
                    sendBytes.AddDelim(ssWri.fetchDouble("weight").ToString("########0.00"));
                    sendBytes.AddDelim(ssWri.fetch("weight_type"));
                    sendBytes.AddDelim(ssWri.fetchDouble("temperature").ToString("######0.0"));
                    sendBytes.AddDelim(ssWri.fetch("temp_type"));
                    sendBytes.AddDelim(ssWri.fetchDouble("misc").ToString("#######0.00"));
                    sendBytes.AddDelim(ssWri.fetch("misc_type"));
                    sendBytes.AddDelim(ssWri.fetch("commodity"));
                    nDetails++;
                }
                sendBytes.Insert(nDetails.ToString(),detailRecords);

                // Add the records in the orders Order Items scrolgrid
                ssWri.Execute("SELECT * FROM items WHERE order_id = {0} ORDER BY ndx", ndx);
                int nItemRecords = 0;
                int itemsRecords = sendBytes.AddDelim(string.Empty);
                while (ssWri.Read())
                {
                    sendBytes.AddDelim(ssWri.fetch("item_type"));
                    sendBytes.AddDelim(ssWri.fetch("damage"));
                    sendBytes.AddDelim(ssWri.fetch("comments"));
                    sendBytes.AddDelim(ssWri.fetchInt("osdpieces").ToString());
                    sendBytes.AddDelim(ssWri.fetch("osdprodcode"));
                    sendBytes.AddDelim(ssWri.fetch("item_code"));
                    sendBytes.AddDelim(ssWri.fetchInt("pieces").ToString());
                    // Every item record ends with a fixed "N" field.
                    sendBytes.AddDelim("N");

                    nItemRecords++;
                }
                sendBytes.Insert(nItemRecords.ToString(), itemsRecords);
                nItems++;
            }

            // The order count goes into the placeholder reserved before the order loop.
            sendBytes.Insert(nItems.ToString(), nItemsField);

            // With a Returns object, it adds its records for this stop; without one, a single "0"
            // field stands in for that section.
            if (returns != null)
                returns.SendToServer(StopId, sendBytes);
            else
                sendBytes.AddDelim("0");

            // Add the signature bytes
            sendBytes.Add(_signature.SignatureBits);
            // The accumulated byteArray is passed to Append and the FileUtil is closed; both come
            // after the signature bits so they are part of the data handed on.
            sendBytes.Append(sendBytes.byteArray);
            sendBytes.Close();

            // The three statements are closed only after the last fetch from each.
            ssWr.Close();
            ssWri.Close();
            ssWro.Close();
        }

        /// <summary>
        /// Builds a delivery packet in the same header layout as SendPickupToServer, with these
        /// differences. The command is HHDELIVERY, stop_id is sent as is with no negative fallback,
        /// and the stop type defaults to 'D'. Payment fields replace the address block, and orders
        /// carry fewer fields with no details or items sections. Rescode and complete come after
        /// the orders instead of with the stop fields.
        /// </summary>
        public static void SendDeliveryToServer(int StopId, char StopType, SignatureControl _signature, Returns returns)
        {
            SqlStmt ssWr = new SqlStmt();
            SqlStmt ssWri = new SqlStmt();
            SqlStmt ssWro = new SqlStmt();
            ssWr.Execute("SELECT * FROM stops WHERE id = {0}", StopId);
            ssWr.Read();

            FileUtil sendBytes = FileUtil.NewFileUtil();
            sendBytes.Add((byte)StopType);
            sendBytes.Add((byte)Commands.HHDELIVERY);
            sendBytes.Add(blkCountIP++);
            sendBytes.Add(ssWr.fetchInt("stop_id"));
            sendBytes.Add((Int16)UserAppSettings.Default.HandheldName);
            sendBytes.Add(UserAppSettings.Default.RouteId);

            // Add Stop Type
            char stype = 'D';
            if (ssWr.fetch("stop_type").Length > 0)
                stype = ssWr.fetch("stop_type")[0];
            sendBytes.Add((byte)stype);
            sendBytes.Add(LastLatitude);
            sendBytes.Add(LastLongitude);
            sendBytes.Add(DateTime.UtcNow);
            sendBytes.Add(DateTime.UtcNow);

            // Delivery text fields: receiver, comment, payment method number, check number,
            // paid-in-full flag, amount received to two decimals, and both trailers.
            sendBytes.AddDelim(ssWr.fetch("clarify"));
            sendBytes.AddDelim(ssWr.fetch("comment"));
            sendBytes.AddDelim(ssWr.fetchInt("pay_method").ToString());
            sendBytes.AddDelim(ssWr.fetch("check_number"));
            sendBytes.AddDelim(ssWr.fetchBool("pay_in_full") ? YES : NO);
            sendBytes.AddDelim(ssWr.fetchDouble("amt_received").ToString("#######0.00"));
            sendBytes.AddDelim(ssWr.fetch("trailer"));
            sendBytes.AddDelim(ssWr.fetch("trailer2"));

            // Add the records in the order scrolgrid
            ssWro.Execute("SELECT * FROM orders WHERE stop_id = {0} ORDER BY ndx", StopId);
            int nItems = 0;
            // Same count-placeholder pattern as in pickup, filled with nItems after the loop.
            int orderRecords = sendBytes.AddDelim(string.Empty);
            while (ssWro.Read())
            {
                sendBytes.AddDelim(ssWro.fetch("order_num"));
                sendBytes.AddDelim(ssWro.fetch("damage"));
                sendBytes.AddDelim(ssWro.fetch("osdcomment"));
                sendBytes.AddDelim(ssWro.fetchInt("osdpieces").ToString());
                sendBytes.AddDelim(ssWro.fetch("osdprodcode"));
                sendBytes.AddDelim(ssWro.fetchInt("skids").ToString());
                sendBytes.AddDelim(ssWro.fetch("commodity"));
                sendBytes.AddDelim(ssWro.fetch("mode"));
                sendBytes.AddDelim(ssWro.fetch("commtype"));
                sendBytes.AddDelim(ssWro.fetch("custprosticky"));
                sendBytes.AddDelim(ssWro.fetchDouble("volume").ToString("######0.0"));
                sendBytes.AddDelim(ssWro.fetchDouble("footage").ToString("######0.0"));

                // Add the records from the orders Billids scrolgrid
                int nBillids = sendBytes.AddDelim(string.Empty);
                int billidsRecords = 0;
                int ndx = ssWro.fetchInt("ndx");
                ssWri.Execute("SELECT * FROM billitems WHERE order_id = {0} ORDER BY ndx", ndx);
                while (ssWri.Read())
                {
                    sendBytes.AddDelim(ssWri.fetch("descr"));
                    billidsRecords++;
                }
                sendBytes.Insert(billidsRecords.ToString(), nBillids);

                // Add the records from the orders Cube scrolgrid
                ssWri.Execute("SELECT * FROM cube WHERE order_id = {0} ORDER BY ndx", ndx);
                int cubeRecords = 0;
                int nCube = sendBytes.AddDelim(string.Empty);
                while (ssWri.Read())
                {
                    sendBytes.AddDelim(ssWri.fetchDouble("length").ToString("#######0.0"));
                    sendBytes.AddDelim(ssWri.fetchDouble("width").ToString("#######0.0"));
                    sendBytes.AddDelim(ssWri.fetchDouble("height").ToString("#######0.0"));
                    sendBytes.AddDelim(ssWri.fetchInt("qty").ToString());
                    cubeRecords++;
                }
                sendBytes.Insert(cubeRecords.ToString(), nCube);
                // In deliveries the image blocks follow the cube section of each order.
                int iBlocks = sendBytes.AddDelim(string.Empty, "\b");
                int nBlocks = MyImages.Send(StopId, ndx, sendBytes);
                sendBytes.Insert(nBlocks.ToString(), iBlocks);
                nItems++;
            }
            sendBytes.Insert(nItems.ToString(), orderRecords);

            // Add the rescode and status
            sendBytes.AddDelim(ssWr.fetch("rescode"));
            sendBytes.AddDelim(ssWr.fetchBool("complete") ? YES : NO);

            if (returns != null)
                returns.SendToServer(StopId, sendBytes);
            else
                sendBytes.AddDelim("0");

            // Add the signature bytes
            sendBytes.Add(_signature.SignatureBits);
            sendBytes.Append(sendBytes.byteArray);
            sendBytes.Close();
            
            ssWr.Close();
            ssWri.Close();
            ssWro.Close();
        }

        /// <summary>
        /// Looks up the local id of the row whose stop_id matches, then removes it and its children
        /// through DeleteStopUsingId.
        /// </summary>
        public static void DeleteStop(int stopid)
        {
            SqlStmt stmt = new SqlStmt();
            stmt.Execute(String.Format("SELECT id FROM stops WHERE stop_id = {0}", stopid));
            stmt.Read();
            int id = stmt.fetchInt("id");
            stmt.Close();
            DeleteStopUsingId(id);
        }

        /// <summary>
        /// Deletes one stop by local id, children first: for each order, its items, bill items,
        /// cube and details rows keyed by the order's ndx. Then it deletes the stop's returns, its
        /// orders and the stop row, and finally its images.
        /// </summary>
        public static void DeleteStopUsingId(int id)
        {
            SqlStmt ss = new SqlStmt();
            SqlStmt ss2 = new SqlStmt();

            // loop through orders and delete all children first
            ss.Execute(String.Format("SELECT ndx FROM orders where stop_id = {0}", id));
            // ss2 issues the deletes while ss is still reading the order list, so the two
            // statements must stay separate.
            while (ss.Read())
            {
                string ndx = ss.fetchInt("ndx").ToString();
                ss2.ExecuteNonQuery(String.Format("DELETE FROM items WHERE order_id = {0}", ndx));
                ss2.ExecuteNonQuery(String.Format("DELETE FROM billitems WHERE order_id = {0}", ndx));
                ss2.ExecuteNonQuery(String.Format("DELETE FROM cube WHERE order_id = {0}", ndx));
                ss2.ExecuteNonQuery(String.Format("DELETE FROM details WHERE order_id = {0}", ndx));
            }

            // ss is reused for the parent deletes once its order loop has finished.
            ss.ExecuteNonQuery(String.Format("DELETE FROM returns WHERE stop_id = {0}", id));
            ss.ExecuteNonQuery(String.Format("DELETE FROM orders WHERE stop_id = {0}", id));
            ss.ExecuteNonQuery(String.Format("DELETE FROM stops WHERE id = {0}", id));

            MyImages.Remove(id);

            ss.Close();
            ss2.Close();
        }

        /// <summary>
        /// Finds stop ids referenced by orders that have no matching stops row and removes
        /// everything under them. Ids are gathered first and both readers are closed before any
        /// delete runs, so nothing is deleted while a reader is open.
        /// </summary>
        public static void OrphanDelete()
        {
            SqlStmt ss = new SqlStmt();
            SqlStmt ss2 = new SqlStmt();

            List<int> deleteList = new List<int>();

            // see if there are any child records without their parent
            ss.Execute(String.Format("SELECT stop_id FROM orders GROUP BY stop_id"));
            while (ss.Read())
            {
                int stopId = ss.fetchInt("stop_id");

                ss2.Execute(String.Format("SELECT id FROM stops WHERE id = {0}", stopId));
                if (!ss2.Read())
                {
                    deleteList.Add(stopId);
                }
            }

            ss.Close();
            ss2.Close();

            // Each orphan is removed through DeleteStopUsingId, which also clears its items, bill
            // items, cube rows, details, returns and images.
            foreach (int stopId in deleteList)
            {
                DeleteStopUsingId(stopId);
            }

        }

        /// <summary>
        /// Replaces the combo's items with the ';'-separated names in value, uppercased, skipping
        /// empty pieces; "abc;;def;" gives ABC and DEF. The text shown before the refill is put
        /// back afterwards.
        /// </summary>
        public static void FillReceivers(ComboBox cboClarify, string value)
        {
            string oldText = cboClarify.Text;
            cboClarify.Items.Clear();
            string[] rcvrs = value.Split(new char[] { ';' });
            foreach (string rcvr in rcvrs)
            {
                if (rcvr.Length > 0) 
                { 
                    cboClarify.Items.Add(rcvr.ToUpper());
                }
            }
            cboClarify.Text = oldText;
        }

        /// <summary>
        /// Returns true when StopId is -1 or a stops row with that id still exists, and false once
        /// the stop has been deleted.
        /// </summary>
        public static bool DeleteCheck(int StopId)
        {
            bool retVal = true;
            if (StopId != -1)
            {
                SqlStmt ssWr = new SqlStmt();
                ssWr.Execute("SELECT id FROM stops WHERE id = {0}", StopId);
                retVal = ssWr.Read();
                ssWr.Close();
            }
            return retVal;
        }
        #endregion

        /// <summary>
        /// Returns true, after a warning, when the setting requires a comment for incomplete stops,
        /// the rescode is not complete, and the comment is blank after trimming. A true result
        /// means the caller must not continue.
        /// </summary>
        public static bool CheckIfCommentRequired(ResCodes r, string comment)
        {
            bool retVal = false;
            if (ProvisionSettings.Default.RequireCmtOnInCompStop && ! r.Complete && comment.Trim().Length==0)
            {
                MessageBox.Show("Comment is required for incomplete stops", "Comment Mandatory",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Returns false at the first stop on the current route with an empty rescode, and true
        /// otherwise, including when no stops match. With excludeEndStop the query is narrowed to
        /// the stop types listed in NOTI_LastStopType and to names not containing SiteSearchString.
        /// </summary>
        public static bool CheckStopsComplete(bool excludeEndStop)
        {
            SqlStmt ss = new SqlStmt();
            bool retVal = true;
            string rs = String.Format("SELECT rescode FROM stops WHERE route_num = '{0}'",
                UserAppSettings.Default.RouteNumber.Replace("'", "''"));

            if (excludeEndStop)
            {
                if (ProvisionSettings.Default.NOTI_LastStopType != string.Empty)
                {
                    // NOTI_LastStopType is placed inside IN (...) as is, so the setting must
                    // already be a valid SQL value list.
                    rs += String.Format(" AND stop_type IN ({0})", ProvisionSettings.Default.NOTI_LastStopType);
                }

                if (ProvisionSettings.Default.SiteSearchString != string.Empty)
                {
                    rs += String.Format(" AND name not like '%{0}%'",
                        ProvisionSettings.Default.SiteSearchString.Replace("'", "''"));
                }
            }

            ss.Execute(rs);
            while (ss.Read())
            {
                if (ss.fetch("rescode").Length == 0)
                {
                    retVal = false;
                    break;
                }
            }
            ss.Close();
            return retVal;
        }

        /// <summary>
        /// When the last-stop notice is enabled by a positive NotiLastStopMin and
        /// CheckStopsComplete(true) passes, the stop id and name are stored on _unplan.
        /// </summary>
        public static void CheckLastStop(int stopId, string name)
        {
            if (ProvisionSettings.Default.NotiLastStopMin > 0)
            {
                if (CheckStopsComplete(true))
                {
                    _unplan.NotiLastStop = stopId;
                    _unplan.NotiStopName = name;
                }
            }
        }

        public static bool OkToPopup = true;

        /// <summary>
        /// Shared logger writing under the "GPSData" name.
        /// </summary>
        public static Logger log = new Logger("GPSData");

        /// <summary>
        /// Latest GPS position, written into every pickup and delivery header; both start at 0.
        /// </summary>
        public static float LastLatitude = 0;
        public static float LastLongitude = 0;
        /// <summary>
        /// Starts at DateTime.MinValue until the first GPS time is stored.
        /// </summary>
        public static DateTime LastGPSDate = DateTime.MinValue;
        public static TimeSpan lastGPS;

        public static bool MailCheckFlag = false;

        /// <summary>
        /// Single shared instance: CheckArrived reads ArrivedStops from it and CheckLastStop writes
        /// NotiLastStop and NotiStopName.
        /// </summary>
        public static unplan _unplan = new unplan();

        public static int GPSCheck = 5;

        /// <summary>
        /// Null until something assigns an open connection.
        /// </summary>
        public static SqlCeConnection connDb = null;

        public static List<FormClass> formClass;

        /// <summary>
        /// Holds the UTC time at class initialisation as a span of ticks since year 1.
        /// </summary>
        public static TimeSpan pollSpan = TimeSpan.FromTicks(System.DateTime.UtcNow.Ticks);

        #region NotificationLED
        /// <summary>
        /// The numeric values go directly into OffOnBlink of the LED settings structure.
        /// </summary>
        public enum LEDStatus
        {
            OFF = 0,
            ON = 1,
            BLINK = 2
        }

        /// <summary>
        /// Identifier passed to NLedSetDevice to say that a NLED_SETTINGS_INFO structure is
        /// supplied.
        /// </summary>
        const int NLED_SETTINGS_INFO_ID = 2;

        /// <summary>
        /// Declared as a class with sequential layout so it is marshalled by reference as a
        /// pointer; field order and types must match the native structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class NLED_SETTINGS_INFO
        {
            public uint LedNum;
            public uint OffOnBlink;
            public int TotalCycleTime;
            public int OnTime;
            public int OffTime;
            public int MetaCycleOn;
            public int MetaCycleOff;
        }

        [DllImport("coredll.dll")]
        static extern bool NLedSetDevice(uint nID, NLED_SETTINGS_INFO pOutput);

        /// <summary>
        /// Write-only property. It applies the same on, off or blink mode with all timing fields at
        /// 0 to LED 1, then LED 0, reusing one structure and changing only LedNum between calls.
        /// </summary>
        public static LEDStatus SetLedStatus
        {
            set
            {
                NLED_SETTINGS_INFO info = new NLED_SETTINGS_INFO();
                info.OffOnBlink = (uint)value;
                info.TotalCycleTime = 0;
                info.OnTime = 0;
                info.OffTime = 0;
                info.MetaCycleOn = 0;
                info.MetaCycleOff = 0;
                info.LedNum = 1;
                NLedSetDevice(NLED_SETTINGS_INFO_ID, info);
                info.LedNum = 0;
                NLedSetDevice(NLED_SETTINGS_INFO_ID, info);
            }
        }
        #endregion

        #region WirelessSwitch
        /// <summary>
        /// Turns ON Intermec Bluetooth
        /// </summary>
        [DllImport("ibt.dll")]
        public static extern uint IBT_On();

        /// <summary>
        /// Turns OFF Intermec Bluetooth
        /// </summary>
        [DllImport("ibt.dll")]
        public static extern uint IBT_Off();
        #endregion
    }
}
