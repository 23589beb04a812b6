using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Data.SqlServerCe;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;
using System.Globalization;

namespace NorleRio
{
    public class DbFunc
    {
        public enum Platform
        {
            PocketPC2000,
            PocketPC2002,
            PocketPC2003,
            Unknown
        }

        #region SystemParametersInfo Constants

    	internal const int SPI_GETPLATFORMTYPE = 257;
	    internal const int SPI_GETOEMINFO = 258;

        [DllImport("coredll.dll")]
        internal static extern int SystemParametersInfo(int uiAction, int uiParam, StringBuilder pvParam, int fWinIni);

        #endregion

        #region Window Functions

        public const int SW_SHOWNORMAL = 1;
        public const int SW_MINIMIZE = 6;
        public const int SW_RESTORE = 13;

        [DllImport("coredll.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("coredll.dll")]
        public static extern bool BringWindowToTop(IntPtr handle);

        [DllImport("coredll.dll")]
        public static extern IntPtr GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("coredll.dll")]
        public static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

        #endregion

      #region Public Methods

        /// <summary>
        /// Reads the platform type string from the OS and combines it with the OS major version.
        /// Major 3 with "PocketPC" gives PocketPC2002, and any other major 3 gives PocketPC2000.
        /// Major 4 with "PocketPC" gives PocketPC2003. Everything else gives Unknown.
        /// </summary>
        public static Platform GetPlatform()
		{

			StringBuilder buffer = new StringBuilder(256);
			string platform = string.Empty;
			OperatingSystem osInfo = System.Environment.OSVersion;

			// platform type
			int result = SystemParametersInfo(DbFunc.SPI_GETPLATFORMTYPE, buffer.Capacity, buffer, 0);
			// A zero result leaves platform empty, so a failed query on a major-3 system falls
			// through to PocketPC2000.
			if (result != 0)
			{
				platform = buffer.ToString();
			}

 			if (osInfo.Version.Major == 3)
			{
				if (platform == "PocketPC")
				{
					return Platform.PocketPC2002;
				}
				else
				{
					return Platform.PocketPC2000;
				}
			}
			else if (osInfo.Version.Major == 4)
			{
				if (platform == "PocketPC")
				{
					return Platform.PocketPC2003;
				}
				else
				{
					return Platform.Unknown;
				}
			}
			else
			{
				return Platform.Unknown;
			}
		}

        /// <summary>
        /// Returns the OEM info text from SystemParametersInfo, or an empty string when the call
        /// returns zero.
        /// </summary>
        public static string GetOEMInfo()
		{
			StringBuilder buffer = new StringBuilder(256);
			string oemInfo = string.Empty;

			// OEM info
			int result = SystemParametersInfo(DbFunc.SPI_GETOEMINFO, buffer.Capacity, buffer, 0);
			if (result != 0)
			{
				oemInfo = buffer.ToString();
			}
			return oemInfo; 
		}

        const uint DeviceIDAppDataLen = 0x14;  // device ID length is 20 bytes 
        const int DeviceIDVersion = 1;

        [DllImport("coredll.dll")]
        static extern int GetDeviceUniqueID([In, Out]byte[] appdata, int cbApplictionData, int dwDeviceIDVersion, [In, Out]byte[] deviceIDOuput, out UInt32 pcbDeviceIDOutput);

        /// <summary>
        /// Builds application data from AppString and asks the OS for a device ID tied to it, so
        /// different strings give different IDs on one device. The 20-byte buffer is returned as
        /// filled. The call's return value and reported length are not checked.
        /// </summary>
        public static byte[] GetDeviceID(string AppString)
        {
            byte[] appData = new byte[AppString.Length];
            int i;
            for (i = 0; i < AppString.Length; i++)
            {
                // Each char is cast straight to a byte, so only its low 8 bits are kept.
                appData[i] = (byte)AppString[i];
            }
            int appDataSize = appData.Length;
            byte[] DeviceIDOutput = new byte[DeviceIDAppDataLen];
            UInt32 OutPut = DeviceIDAppDataLen;

            GetDeviceUniqueID(appData, appDataSize, DeviceIDVersion, DeviceIDOutput, out OutPut);
            return DeviceIDOutput;
        }

      /// <summary>
      /// Set only by CreateDatabase, which must run before CreateConnection or any query, since
      /// every connection is built from this string.
      /// </summary>
      static string connStr;
      static string dbPath;
        public static string ConnectString { get { return connStr; } }
    	/// <summary>
    	/// Records the path and connection string on every call, but only creates the database file
    	/// when none exists at path, so an existing file is kept.
    	/// </summary>
    	public static void CreateDatabase(string path, string password)
		{
			dbPath = path;
            connStr = "Data Source = '" + path + "'; Password = " + password;

            if (!File.Exists(path))
            {
                SqlCeEngine en = new SqlCeEngine(connStr);
                en.CreateDatabase();
                en.Dispose();
            }
		}

		/// <summary>
		/// Opens the shared Global.connDb on first use, and later calls reuse it. Only null is
		/// tested, so a closed but non-null connection is not reopened here.
		/// </summary>
		public static void CreateConnection()
		{
			if (Global.connDb == null)
			{
				Global.connDb = new SqlCeConnection(connStr);
				Global.connDb.Open();
			}
		}

			/// <summary>
			/// Runs one non-query statement on the shared connection. Any failure is written to
			/// Global.log as the SQL text followed by the message, and is not rethrown.
			/// </summary>
			public static void DoSQL(string sqlString)
			{
				try
				{
					CreateConnection();
					SqlCeCommand cmd = Global.connDb.CreateCommand();
          cmd.CommandText = sqlString;
          cmd.ExecuteNonQuery();
          cmd.Dispose();  
				}
				catch (Exception x)
				{
                    Global.log.Add(sqlString);
					Global.log.Add(x.Message);
				}
			}

		public enum DTypes
		{
			DbString,
			DbInt,
			DbDouble,
			DbDate,
			DbTime,
			DbDateTime,
			DbBool
		}

		/// <summary>
		/// Imports from a file named after the table plus ".txt".
		/// </summary>
		public static void ImportDelim(ProgressBar pb, string delimiter, string tableName, string[] colName, int[] colNumber, int[] maxLengths, DTypes[] dTypes)
		{
            ImportDelim(pb, delimiter, tableName, tableName + ".txt", colName, colNumber, maxLengths, dTypes);
		}

		/// <summary>
		/// Replaces every row of tableName with the lines of a delimited file in the fixed inbox
		/// folder, then deletes the file. colName, colNumber, maxLengths and dTypes are parallel
		/// arrays, one entry per target column, and colNumber picks the field index in each line.
		/// Exceptions are not caught here; the command is disposed and the exception reaches the
		/// caller with the file left in place.
		/// </summary>
		public static void ImportDelim(ProgressBar pb, string delimiter, 
            string tableName, string fileName, string[] colName, int[] colNumber, int[] maxLengths, DTypes[] dTypes)
		{
			const string exportPath = @"\program files\solnelor\inbox\";
			SqlCeCommand cmd = null;
            string srcFileName;
            DateTime dt, dtExport;
            TimeSpan time;

            srcFileName = exportPath + fileName;
			System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");

			if (File.Exists(srcFileName))
			{
				try
				{
					CreateConnection();
					cmd = Global.connDb.CreateCommand();

					int i, maxCol;

					// The largest field index any column needs. For colNumber {0,3,5}, maxCol is
					// 5, so a line must split into at least 6 words.
					maxCol = 0;
					// find the maximum column number
					for (i=0; i<colNumber.Length; i++)
					{
						if (colNumber[i] > maxCol)
						{
							maxCol = colNumber[i];
						}
					}         

					// Existing rows are removed before reading, so a file that opens but has no
					// usable lines leaves the table empty.
					cmd.CommandText = "DELETE FROM " + tableName;
					cmd.ExecuteNonQuery();
				
					SqlHelper sh = new SqlHelper();

					Delim fileReader = new Delim();
					if(fileReader.Open(srcFileName, delimiter))
					{
						// The progress bar counts bytes of the file position rather than lines.
						pb.Maximum = (int)fileReader.FileSize;
						pb.Minimum = 0;
						pb.Value = 0;
						pb.Update();
						string[] words;

						while (fileReader.ReadWords(out words))
						{
							// Lines with too few fields for maxCol are skipped without any log
							// entry.
							if  (maxCol < words.Length)
							{
								pb.Value = (int)fileReader.FilePosition;
								pb.Update();

								sh.Clear();
                                // Both values reset per line, so a time or date from the previous
                                // line never leaks into this one.
                                time = TimeSpan.FromTicks(0);
                                dtExport = DateTime.FromOADate(0);
                                for (i=0; i<colName.Length; i++)
								{
									switch (dTypes[i])
									{
                                        case DTypes.DbString:
                                            string sVal;
                                            sVal = words[colNumber[i]];
                                            // For example, with maxLengths 4, "ABCDEF" is stored
                                            // as "ABCD".
                                            if (sVal.Length > maxLengths[i])
                                            {
                                                sVal = sVal.Substring(0, maxLengths[i]);
                                            }
                                            sh.Add(colName[i], sVal);
                                            break;

										case DTypes.DbInt:
											int iVal;
											try { iVal = Convert.ToInt32(words[colNumber[i]].Trim());}
											catch { iVal = 0; }
											sh.Add(colName[i], iVal);
											break;

										case DTypes.DbDouble:
											double dVal;
											try { dVal = Convert.ToDouble(words[colNumber[i]]); }
											catch { dVal = 0; }
											sh.Add(colName[i], dVal);
											break;

                                        case DTypes.DbBool:
                                            bool bVal;
                                            // Only an exact, case-sensitive "Y" is true; anything
                                            // else, including "y" or " Y", is false.
                                            bVal = words[colNumber[i]] == "Y";
                                            sh.Add(colName[i], bVal);
                                            break;

                                        case DTypes.DbDate:
                                            // An unparseable date becomes today rather than
                                            // failing the row.
                                            try { dt = DateTime.ParseExact(words[colNumber[i]], "MM/dd/yyyy", provider); }
                                            catch { dt = DateTime.Today; }
                                            // A named date column is stored with the time from an
                                            // earlier DbTime column in this line, or midnight. An
                                            // unnamed date column is not stored; it becomes the
                                            // date part for later DbTime columns. Column order in
                                            // the arrays therefore matters.
                                            if (colName[i].Length > 0)
                                            {
                                                sh.Add(colName[i], dt.Add(time));
                                            }
                                            else dtExport = dt;
                                            break;

                                        case DTypes.DbTime:
                                            try   { time = TimeSpan.Parse(words[colNumber[i]]); }
											catch { time = TimeSpan.FromTicks(0); }
                                            if (colName[i].Length > 0)
                                            {
                                                // Stores dtExport plus the parsed time. When an
                                                // unnamed DbDate column came earlier, a date D and
                                                // time 10:30 give D at 10:30; otherwise the date
                                                // part is the OLE Automation base date.
                                                sh.Add(colName[i], dtExport.Add(time));
                                            }
                                            break;
									}
								}            

								cmd.CommandText = sh.BuildCmd(tableName, true);
								cmd.ExecuteNonQuery();
							}
						}

                        // After a route import every row is reset to status '*' with complete and
                        // sent cleared.
                        if (tableName.ToLower() == "route")
                        {
                            cmd.CommandText = "UPDATE route SET status = '*', complete = 0, sent = 0";
                            cmd.ExecuteNonQuery();
                        }
					}
				}
				finally { if (cmd != null) cmd.Dispose(); }
				// The source file is deleted even when Open returned false, but not when an
				// exception left the try block.
				File.Delete(srcFileName);
			}
		}

		/// <summary>
		/// Runs sqlString only when information_schema has no table named tableName, so calling it
		/// at every start is harmless. Errors are logged, not thrown.
		/// </summary>
		public static void CreateTable(string tableName, string sqlString)
		{
			try
			{
				CreateConnection();
				SqlCeCommand cmd = Global.connDb.CreateCommand();
				cmd.CommandText = "SELECT table_name FROM information_schema.tables WHERE table_name = @tableName";
				cmd.Parameters.AddWithValue("@tableName", tableName);
                SqlCeDataReader rdr = cmd.ExecuteReader();
				if (! rdr.Read())
				{
					// The @tableName parameter is cleared so the DDL statement does not run with a
					// leftover parameter.
					cmd.Parameters.Clear();
					cmd.CommandText = sqlString;
					cmd.ExecuteNonQuery();
				}
				rdr.Close();
				cmd.Dispose();
			}
			catch (Exception x)
			{
				Global.log.Add(sqlString);
				Global.log.Add(x.Message);
			}
		}
		/// <summary>
		/// Any error, including a failed connection, reports the table as missing.
		/// </summary>
		public static bool TableExists(string tableName)
		{
			bool ret = false;
			try
			{
				CreateConnection();
				SqlCeCommand cmd = Global.connDb.CreateCommand();
				cmd.CommandText = "SELECT table_name FROM information_schema.tables WHERE table_name = @tableName";
				cmd.Parameters.AddWithValue("@tableName", tableName);
                SqlCeDataReader rdr = cmd.ExecuteReader();
				ret = rdr.Read();
				rdr.Close();
				cmd.Dispose();
			}
			catch {}
			return ret;
		}

		/// <summary>
		/// Runs alterStatement only when the column is absent from information_schema. The
		/// statement is split on ';' and each piece runs as its own command, so several changes can
		/// be given in one string. Errors go to a message box rather than the log.
		/// </summary>
		public static void ColumnCheck(string tableName, string columnName, string alterStatement)
		{
            try
			{
				CreateConnection();
				SqlCeCommand cmd = Global.connDb.CreateCommand();
				cmd.CommandText = "SELECT column_name FROM information_schema.columns WHERE table_name = @tableName and column_name = @columnName";
				cmd.Parameters.AddWithValue("@tableName", tableName);
				cmd.Parameters.AddWithValue("@columnName", columnName);
                SqlCeDataReader rdr = cmd.ExecuteReader();
				if (! rdr.Read())
				{
					cmd.Parameters.Clear();
					string[] commands = alterStatement.Split(new char[] {';'});
					foreach (string cmdString in commands)
					{
						cmd.CommandText = cmdString;
						cmd.ExecuteNonQuery();
					}
				}
				rdr.Close();
				cmd.Dispose();
			}
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
		}
	}

    #endregion

    #region "class SqlStmt"

    /// <summary>
    /// Holds one command and one open reader on the shared Global.connDb. Execute must succeed
    /// before Read or any fetch method, which all use the current reader. Close releases both but
    /// leaves the shared connection open.
    /// </summary>
    public class SqlStmt
    {
        SqlCeCommand cmd = null;
        SqlCeDataReader rdr = null;


        #region "Reader functions"

        public Boolean Read()
        {
            return rdr.Read();
        }

        public SqlCeDataReader reader {get { return rdr; }}

        /// <summary>
        /// Returns an empty string for NULL, and removes trailing spaces from the stored text.
        /// </summary>
        public String fetch(String colName)
        {
            String retValue = String.Empty;
            int idx = rdr.GetOrdinal(colName);
            if (!rdr.IsDBNull(idx))
            {
                retValue = rdr.GetString(idx).TrimEnd();
            }
            return retValue;

        }

        /// <summary>
        /// Copies up to len bytes from the start of the column into b at offset start and returns
        /// the count copied. A NULL column returns 0 and leaves b untouched.
        /// </summary>
        public long fetchBinary(String colName, byte[] b, int start, int len)
        {
            int idx = rdr.GetOrdinal(colName);
            if (!rdr.IsDBNull(idx))
            {
                return rdr.GetBytes(idx, 0, b, start, len);
            }
            return 0;
        }

        public Boolean IsDBNull(string colName)
        {
            return rdr.IsDBNull(rdr.GetOrdinal(colName));
        }

        /// <summary>
        /// NULL maps to DateTime.MinValue; the numeric fetches below map NULL to 0 and fetchBool
        /// maps it to false.
        /// </summary>
        public DateTime fetchDateTime(String colName)
        {
            if (rdr.IsDBNull(rdr.GetOrdinal(colName)))
            {
                return DateTime.MinValue;
            }
            return rdr.GetDateTime(rdr.GetOrdinal(colName));
        }

        public double fetchDouble(String colName)
        {
            if (IsDBNull(colName))
            {
                return 0;
            }
            return rdr.GetDouble(rdr.GetOrdinal(colName));
        }

        public Int32 fetchInt(String colName)
        {
            if (IsDBNull(colName))
            {
                return 0;
            }
            return rdr.GetInt32(rdr.GetOrdinal(colName));
        }

        public long fetchInt64(String colName)
        {
            if (IsDBNull(colName))
            {
                return 0;
            }
            return rdr.GetInt64(rdr.GetOrdinal(colName));
        }

        public decimal fetchDecimal(String colName)
        {
            if (IsDBNull(colName))
            {
                return 0;
            }
            return rdr.GetDecimal(rdr.GetOrdinal(colName));
        }

        public Boolean fetchBool(String colName)
        {
            if (IsDBNull(colName))
            {
                return false;
            }
            return rdr.GetBoolean(rdr.GetOrdinal(colName));
        }

        #endregion

        /// <summary>
        /// The previous reader is closed first, and the command is reused with new text. On failure
        /// the command and the shared connection are closed and set to null, so the next
        /// CreateConnection opens a new connection. The error is logged and shown, and rdr stays
        /// null.
        /// </summary>
        public void Execute(String selectStr)
        {
            if (rdr != null)
            {
                rdr.Close();
                rdr = null;
            }
            try
            {
                DbFunc.CreateConnection();
                if (cmd == null)
                {
                    cmd = new SqlCeCommand(selectStr, Global.connDb);
                }
                else
                {
                    cmd.CommandText = selectStr;
                }
                rdr = cmd.ExecuteReader();
            }
            catch (Exception x)
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                if (Global.connDb != null)
                {
                    Global.connDb.Close();
                    Global.connDb.Dispose();
                    Global.connDb = null;
                }
                Global.log.Add(x.Message);
                MessageBox.Show(x.Message);
            }
        }

        /// <summary>
        /// Arguments are placed into the text by String.Format, so Execute("SELECT * FROM t WHERE
        /// id = {0}", 5) runs "SELECT * FROM t WHERE id = 5". Literal braces in the SQL must be
        /// doubled, and string values need their own quotes.
        /// </summary>
        public void Execute(String selectStr, params object[] args)
        {
            Execute(String.Format(selectStr, args));
        }

        #region "Exec Non Query"

        /// <summary>
        /// Returns the count of affected rows, or 0 after an error shown in a message box. The cmd
        /// field always ends null, so a later Execute builds a new command.
        /// </summary>
        public int ExecuteNonQuery(String cmdStr)
        {
            int i = 0;
            try
            {
                DbFunc.CreateConnection();
                cmd = new SqlCeCommand(cmdStr, Global.connDb);
                i = cmd.ExecuteNonQuery();
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
            finally
            {
                if (cmd != null) { cmd.Dispose(); }
                cmd = null;
            }
            return i;
        }

        public int ExecuteNonQuery(String cmdStr, params object[] args)
        {
            return ExecuteNonQuery(String.Format(cmdStr, args));
        }
        #endregion

        #region "Exec Scalar"
        /// <summary>
        /// Returns the first column of the first row as an int. No rows gives null, which
        /// Convert.ToInt32 turns into 0. A DBNull result throws InvalidCastException, which is not
        /// logged, so the method also returns 0. Other errors are logged with the SQL text.
        /// </summary>
        public int ExecuteScalar(String cmdStr)
        {
            int i = 0;
            try
            {
                DbFunc.CreateConnection();
                cmd = new SqlCeCommand(cmdStr, Global.connDb);
                i = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch (Exception x)
            {
                if (!(x is InvalidCastException))
                {
                    Global.log.Add(cmdStr);
                    Global.log.Add(x.Message);
                }
            }
            finally
            {
                if (cmd != null) { cmd.Dispose(); }
                cmd = null;
            }
            return i;
        }
        public int ExecuteScalar(String cmdStr, params object[] args)
        {
            return ExecuteScalar(String.Format(cmdStr, args));
        }
        #endregion

        /// <summary>
        /// Safe to call more than once, since each field is tested for null and then cleared.
        /// </summary>
        public void Close()
        {
            if (rdr != null)
            {
                rdr.Close();
                rdr = null;
            }
            if (cmd != null)
            {
                cmd.Dispose();
                cmd = null;
            }
        }
    }

    #endregion
}
