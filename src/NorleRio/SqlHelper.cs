using System;
using System.Globalization;

namespace NorleRio
{
	/// <summary>
	/// Collects column/value pairs in three parallel arrays that share one index, and builds INSERT
	/// or UPDATE text from them.
	/// </summary>
	internal class SqlHelper
	{
        /// <summary>
        /// Fixed culture so doubles always use "." as the decimal point, whatever the device
        /// settings. For example, 1.5 gives "1.5", never "1,5".
        /// </summary>
        private System.Globalization.CultureInfo MyCultureInfo = new System.Globalization.CultureInfo("en-US");
		public SqlHelper()
		{
			Clear();
		}

		#region 'Public Methods'
		
		/// <summary>
		/// Is there anything to be done?
		/// </summary>
		/// <returns>True if something exists to be done in the SQL Statement.</returns>
		public bool AnyQuery() 
		{
			return(ColumnList.Length > 0);
		}
		/// <summary>
		/// Reset the module to empty.
		/// </summary>
		public void Clear() 
		{
            ReDim(ref ColumnList, 0);
            ReDim(ref ValueList, 0);
            ReDim(ref QuotedList, 0);
		}
		/// <summary>
		/// Find the index of the required column
		/// </summary>
		/// <param name="colName">colname you want to find</param>
		/// <returns>the index number of this column</returns>
		public int FindIndex(string colName) 
		{
			// Names are stored lower-cased, so "Qty" and "QTY" find the same entry.
			return(Array.IndexOf(ColumnList, colName.ToLower()));
		}
		/// <summary>
		/// Find the value of this column
		/// </summary>
		/// <param name="colName">colname you want to find</param>
		/// <returns>the value of this column or "" if it does not exists</returns>
		public string FindValue(string colName) 
		{
			int i = FindIndex(colName);
			return(i>=0 ? ValueList[i] : string.Empty);
		}
		/// <summary>
		/// Add a value, optionally quoted and trimmed
		/// </summary>
		/// <param name="colName">colname you want to add</param>
		/// <param name="value">value you want to insert into colname</param>
		/// <param name="quotes">true: will be enclosed with single quotes, false: enclsing not required</param>
		/// <param name="trimVal">true: the spaces in the right side of the value will be trimmed, false: nop</param>
		/// <returns>the index number of this column you added</returns>
		public int Add(string colName, string value, bool quotes, bool trimVal) 
		{
            // Adding a column that already exists keeps the first value, discards the new one and
            // returns the existing index.
            int x = FindIndex(colName);
            if (x < 0)
            {
                string Value;
                if (trimVal)
                {
                    Value = value.Trim();
                }
                else
                {
                    Value = value;
                }
                // An empty unquoted value becomes the bare literal null. With trimming, a value
                // made only of spaces counts as empty too.
                if (Value.Length == 0 && !quotes)
                {
                    Value = "null";
                }
                // All three arrays grow together so that index x refers to the same column in
                // each.
                x = AddToArray(ref ColumnList, colName.ToLower());
                AddToArray(ref ValueList, Value);
                AddToArray(ref QuotedList, quotes);
            }
            return x;
		}
		/// <summary>
		/// Add a string SetValue with default trimmed and quoting.
		/// </summary>
		/// <param name="colName">colname you want to add</param>
		/// <param name="value">value you want to insert into colname</param>
		/// <param name="quotes">true: will be enclosed with single quotes, false: enclsing not required</param>
		/// <returns>the index number of this column you added</returns>
		public int Add(string colName, string value, bool quotes) 
		{
			return(Add(colName, value, quotes, true));
		}
		/// <summary>
		/// Add a string SetValue with default trimmed and quoting.
		/// </summary>
		/// <param name="colName">colname you want to add</param>
		/// <param name="value">value you want to insert into colname</param>
		/// <returns>the index number of this column you added</returns>
		public int Add(string colName, string value) 
		{
			return(Add(colName, value, true));
		}
		/// <summary>
		/// Add a int SetValue with no quoting
		/// </summary>
		/// <param name="colName">colname you want to add</param>
		/// <param name="i">value you want to insert into colname</param>
		/// <returns>the index number of this colume you added</returns>
		public int Add(string colName, int i) 
		{
			return(Add(colName, i.ToString(), false));
		}
        /// <summary>
        /// Add a int64 SetValue with no quoting
        /// </summary>
        /// <param name="colName">colname you want to add</param>
        /// <param name="i">value you want to insert into colname</param>
        /// <returns>the index number of this colume you added</returns>
        public int Add(string colName, long i)
        {
            return (Add(colName, i.ToString(), false));
        }
		/// <summary>
		/// Add a double SetValue with no quoting
		/// </summary>
		/// <param name="colName">colname you want to add</param>
		/// <param name="f">value you want to insert into colname</param>
		/// <returns>the index number of this colume you added</returns>
		public int Add(string colName, double f) 
		{
			return(Add(colName, f.ToString(MyCultureInfo), false));
		}
		/// <summary>
		/// Add a bool SetValue translating to 1 or 0.
		/// </summary>
		/// <param name="colName">colname you want to add</param>
		/// <param name="b">value you want to insert into colname</param>
		/// <returns>the index number of this colume you added</returns>
		public int Add(string colName, bool b) 
		{
			// Stored as an unquoted 1 or 0.
			return(b ? Add(colName, 1) : Add(colName, 0));
		}
		/// <summary>
		/// Add a DateTime SetValue with yyyyMMdd HH:mm:ss formatting.
		/// </summary>
		/// <param name="colName">colname you want to add</param>
		/// <param name="dt">value you want to insert into colname</param>
		/// <returns>the index number of this colume you added</returns>
		public int Add(string colName, DateTime dt) 
		{
            // Stored quoted and trimmed: year, month and day with no separators, a space, then
            // 24-hour time, in the fixed culture whatever the device's calendar and separators.
            return (Add(colName, dt.ToString("yyyyMMdd HH:mm:ss", MyCultureInfo)));
		}
		/// <summary>
		/// Builds a SQL statement for Insertion or Update.
		/// </summary>
		/// <param name="table">The table name</param>
		/// <param name="insert">True if you want an Insert statement. False if you want an Update statement</param>
		/// <param name="suffix">What to add after the closing ')', such as FROM, etc..</param>
		/// <returns>Resulted SQL statement</returns>
		public string BuildCmd(string table, bool insert, string suffix) 
		{
			string Query;
			if (insert)
			{
				// Only UPDATE uses the suffix. INSERT ignores it.
				Query = BuildInsert("INSERT INTO " + table);
			}
			else
			{
				Query = BuildUpdate("UPDATE " + table, suffix);
			}
            return (Query);
		}
		/// <summary>
		/// Builds a SQL statement for Insertion or Update.
		/// </summary>
		/// <param name="table">The table name</param>
		/// <param name="insert">True if you want an Insert statement. False if you want an Update statement</param>
		/// <returns>Resulted SQL statement</returns>
		public string BuildCmd(string table, bool insert) 
        {
            return(BuildCmd(table, insert, string.Empty));
		}
		/// <summary>
		/// Builds a SQL update statement.
		/// </summary>
		/// <param name="prefix">UPDATE MyTable</param>
		/// <param name="suffix">WHERE what=value, etc...</param>
		/// <returns>Resulted SQL statement</returns>
		public string BuildUpdate(string prefix, string suffix) 
		{
            // Example: qty=5 unquoted and note="it's" quoted give "UPDATE t SET qty=5,
            // note='it''s'" followed by " " and the suffix.
            string Query = prefix + " SET ";
			for (int i=0; i<ColumnList.Length; i++)
			{
				if (i != 0)
				{
					Query += ", ";
				}
				// If the Field has spaces in it, then...quote it with double ticks. This is a -CE thing only.
				Query += FieldFixUp(ColumnList[i]) + "=";
				string Value = ValueList[i];
				// An empty value is always written as '' even when quoting was not asked for.
				if (QuotedList[i] || Value.Length == 0)
				{
					Query += sQ + FixUp(Value) + sQ;
				}
				else
				{
					Query += Value;
				}
			}
			if (suffix.Length > 0)
			{
				Query += " " + suffix;
			}
            return(Query);
		}
		/// <summary>
		/// Builds a SQL update statement with no suffix
		/// </summary>
		/// <param name="prefix">UPDATE MyTable</param>
		/// <returns>Resulted SQL statement</returns>
		public string BuildUpdate(string prefix) 
		{
			return(BuildUpdate(prefix, string.Empty));
		}

		/// <summary>
		/// Builds the insert statement
		/// </summary>
		/// <param name="prefix">INSERT INTO MyTable</param>
		/// <param name="mid">Typically just "VALUES". Some require "DEFAULT VALUES" or "VALUES SELECT"</param>
		/// <param name="suffix">Some require "IDENTITY(1,1)", whatever that is</param>
		/// <returns>Resulted SQL statement</returns>
		public string BuildInsert(string prefix, string mid, string suffix) 
		{
            string Query = prefix + " (";
			for (int i=0; i<ColumnList.Length; i++)
			{
				if (i != 0)
				{
					Query += ", ";
				}
				Query += FieldFixUp(ColumnList[i]);
			}
			// mid sits between the column list and the values list. suffix is appended straight
			// after ")" with no space, so it must carry its own leading space.
			Query += ") " + mid + " (";
			for (int i=0; i<ValueList.Length; i++)
			{
				if (i != 0)
				{
					Query += ", ";
				}
				string Value = ValueList[i];
				if (QuotedList[i] || Value.Length == 0)
				{
					Query += sQ + FixUp(Value) + sQ;
				}
				else
				{
					Query += Value;
				}
			}
			Query += ")" + suffix;
            return(Query);
		}
		/// <summary>
		/// Builds the insert statement with no suffix
		/// </summary>
		/// <param name="prefix">INSERT INTO MyTable</param>
		/// <param name="mid">Typically just "VALUES". Some require "DEFAULT VALUES" or "VALUES SELECT"</param>
		/// <returns>Resulted SQL statement</returns>
		public string BuildInsert(string prefix, string mid) 
		{
			return(BuildInsert(prefix, mid, string.Empty));
		}
		/// <summary>
		/// Builds the insert statement using "VALUES" and no suffix
		/// </summary>
		/// <param name="prefix">INSERT INTO MyTable</param>
		/// <returns>Resulted SQL statement</returns>
		public string BuildInsert(string prefix) 
		{
			return(BuildInsert(prefix, "VALUES", string.Empty));
		}

        /// <summary>
        /// Convert an array to an array of the required length.
        /// This will truncate arrays and pad extensions to the array with null. 
        /// There is no error msgs if the "fixing" did occur.
        /// </summary>
        /// <param name="arr">the array to chage</param>
        /// <param name="length">the new length</param>
        private void ReDim(ref string[] arr,int length) 
        {
            if (arr == null)
            {
                arr = new string[0];
            }
            // Always allocates a new array and copies min(old, new) elements. New slots are null
            // or false. Every Add copies each array once, so building n columns costs O(n²).
            string[] tmp = new string[length];
            if (length > arr.Length)
            {
                Array.Copy(arr, 0, tmp, 0, arr.Length);
                arr = tmp;
            }
            else
            {
                Array.Copy(arr, 0, tmp, 0, length);
                arr = tmp;
            }
        }
        /// <summary>
        /// Convert an array to an array of the required length.
        /// This will truncate arrays and pad extensions to the array with null. 
        /// There is no error msgs if the "fixing" did occur.
        /// </summary>
        /// <param name="arr">the array to chage</param>
        /// <param name="length">the new length</param>
        private void ReDim(ref bool[] arr, int length)
        {
            if (arr == null)
            {
                arr = new bool[0];
            }
            bool[] tmp = new bool[length];
            if (length > arr.Length)
            {
                Array.Copy(arr, 0, tmp, 0, arr.Length);
                arr = tmp;
            }
            else
            {
                Array.Copy(arr, 0, tmp, 0, length);
                arr = tmp;
            }
        }
        /// <summary>
        /// Add to a "string" type array
        /// </summary>
        /// <param name="ary">input array</param>
        /// <param name="s">value want to add to the array</param>
        /// <returns>the index number you added</returns>
        private int AddToArray(ref string[] ary, string s)
        {
            int num = ary.Length;
            ReDim(ref ary, num + 1);
            ary[num] = s;
            return (num);
        }
        /// <summary>
        /// Add to a "bool" type array
        /// </summary>
        /// <param name="ary">input array</param>
        /// <param name="s">value want to add to the array</param>
        /// <returns>the index number you added</returns>
        private int AddToArray(ref bool[] ary, bool b)
        {
            int num = ary.Length;
            ReDim(ref ary, num + 1);
            ary[num] = b;
            return (num);
        }
        #endregion "Public Methods"
        #region "Private Methods"
        /// <summary>
		/// Replace the single quotes with double single quotes
		/// </summary>
		/// <param name="Value"></param>
		/// <returns>Fixed string</returns>
		private string FixUp(string Value) 
		{
            // Doubling each single quote keeps it inside the literal, e.g. it's becomes it''s.
            return(Value.Replace(sQ, sQ + sQ));
		}
		/// <summary>
		/// If we are using -CE version of SQL Server then we need to use doubles quotes if we have any spaces 
		/// </summary>
		/// <param name="Field">Field this check</param>
		/// <returns>the Field which has been added the double quotes becos it contains space</returns>
		private string FieldFixUp (string Field)
		{
            // Only a space triggers quoting. For example, unit price becomes "unit price", while
            // other characters are left as they are.
            if (Field.IndexOf(' ') >= 0)
            {
                Field = '"' + Field + '"';
            }
            return(Field);
		}

		#endregion 'Private Methods'


        #region "Other Variable"
        private const string sQ = "'";  // Single quote
        private string[] ColumnList;    // Contains names of columns to SetValue
        private string[] ValueList;     // Contains values to SetValue in columns listed in "Columns"
        private bool[] QuotedList;      // Indicates whether a value was quoted or not.  True for yes (use single quotes).
        #endregion
    }
}
