// Stands in for SQL Server Compact's SqlCeDataReader: reads SQLite rows and gives each column the
// type SQL CE would (int, bit -> bool, float -> double, nchar/ntext -> string, image -> byte[],
// datetime -> DateTime). Text is returned as stored, without nchar padding; the program trims it.
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataReader
    {
        static readonly string[] DateFormats = { "yyyyMMdd HH:mm:ss", SqlCeCommand.DateFormat };
        static readonly DateTime DayZero = new DateTime(1900, 1, 1);

        SqliteCommand cmd;
        SqliteDataReader rdr;

        internal SqlCeDataReader(SqliteCommand cmd)
        {
            this.cmd = cmd;
            try
            {
                rdr = cmd.ExecuteReader();
            }
            catch
            {
                cmd.Dispose();
                throw;
            }
        }

        public bool Read()
        {
            return rdr.Read();
        }

        public void Close()
        {
            rdr.Close();
            cmd.Dispose();
        }

        public int GetOrdinal(string name)
        {
            return rdr.GetOrdinal(name);
        }

        public bool IsDBNull(int ordinal)
        {
            return rdr.IsDBNull(ordinal);
        }

        public string GetString(int ordinal)
        {
            return (string)GetValue(ordinal);
        }

        public long GetBytes(int ordinal, long dataIndex, byte[] buffer, int bufferIndex, int length)
        {
            byte[] data = (byte[])GetValue(ordinal);
            if (buffer == null)
            {
                return data.Length;
            }
            int count = (int)Math.Max(0, Math.Min(length, data.Length - dataIndex));
            Array.Copy(data, dataIndex, buffer, bufferIndex, count);
            return count;
        }

        public DateTime GetDateTime(int ordinal)
        {
            return (DateTime)GetValue(ordinal);
        }

        public double GetDouble(int ordinal)
        {
            return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public int GetInt32(int ordinal)
        {
            return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public long GetInt64(int ordinal)
        {
            return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public decimal GetDecimal(int ordinal)
        {
            return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int ordinal)
        {
            return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        /// <summary>SQLite's reader already types columns by their declared type, except datetime:
        /// it holds the text of the program's date literals (yyyyMMdd HH:mm:ss), or a number of
        /// days since 1900-01-01, as SQL CE reads the 0 that "SET open_time = 0" stores.</summary>
        internal object GetValue(int ordinal)
        {
            if (rdr.IsDBNull(ordinal) || !rdr.GetDataTypeName(ordinal).StartsWith("datetime", StringComparison.OrdinalIgnoreCase))
            {
                return rdr.GetValue(ordinal);
            }
            try
            {
                return DateTime.ParseExact(rdr.GetString(ordinal), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
            }
            catch (InvalidCastException)
            {
                return DayZero.AddDays(rdr.GetDouble(ordinal));
            }
        }
    }
}
