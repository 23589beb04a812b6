// Stands in for SQL Server Compact's SqlCeCommand: runs the program's SQL CE statements on SQLite.
// Only the constructs the program's own SQL uses that SQLite does not take are rewritten:
//   int identity(1, 1)                 -> INTEGER PRIMARY KEY AUTOINCREMENT (never reuses ids)
//   nchar(n) / ntext columns           -> ... COLLATE NOCASE (SQL CE compares text case-insensitively)
//   information_schema.tables/columns  -> sqlite_master / pragma_table_info
//   SELECT @@IDENTITY                  -> SELECT last_insert_rowid()
// A DateTime parameter is stored as text in the form the program writes its own date literals
// (yyyyMMdd HH:mm:ss), so SqlCeDataReader reads both back the same way.
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeCommand : IDisposable
    {
        const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        static readonly Regex TableDdl = new Regex(@"^\s*(CREATE|ALTER)\s+TABLE\b", Options);
        static readonly Regex Identity = new Regex(@"\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)", Options);
        static readonly Regex TextType = new Regex(@"\b(nchar\s*\(\s*\d+\s*\)|ntext\b)", Options);
        static readonly Regex Tables = new Regex(
            @"^\s*SELECT\s+table_name\s+FROM\s+information_schema\.tables\s+WHERE\s+table_name\s*=\s*(@\w+)\s*$", Options);
        static readonly Regex Columns = new Regex(
            @"^\s*SELECT\s+column_name\s+FROM\s+information_schema\.columns\s+WHERE\s+table_name\s*=\s*(@\w+)\s+and\s+column_name\s*=\s*(@\w+)\s*$", Options);
        static readonly Regex LastIdentity = new Regex(@"^\s*SELECT\s+@@IDENTITY\b", Options);

        internal const string DateFormat = "yyyyMMdd HH:mm:ss.fff";

        SqlCeConnection connection;
        SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public string CommandText { get; set; }

        public SqlCeParameterCollection Parameters
        {
            get { return parameters; }
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = Prepare())
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(Prepare());
        }

        public object ExecuteScalar()
        {
            SqlCeDataReader rdr = ExecuteReader();
            try
            {
                return rdr.Read() ? rdr.GetValue(0) : null;
            }
            finally
            {
                rdr.Close();
            }
        }

        /// <summary>Each run gets its own SQLite command, so a reader still open from an earlier
        /// run does not stop the text from changing, as SQL CE allows.</summary>
        public void Dispose()
        {
        }

        SqliteCommand Prepare()
        {
            SqliteCommand cmd = new SqliteCommand(Translate(CommandText), connection.sqlite);
            foreach (SqlCeParameter p in parameters.items)
            {
                object value = p.Value ?? DBNull.Value;
                if (value is DateTime)
                {
                    value = ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
                }
                cmd.Parameters.Add(new SqliteParameter(p.ParameterName, value));
            }
            return cmd;
        }

        static string Translate(string sql)
        {
            if (TableDdl.IsMatch(sql))
            {
                sql = Identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
                return TextType.Replace(sql, "$1 COLLATE NOCASE");
            }
            sql = Tables.Replace(sql, "SELECT name AS table_name FROM sqlite_master WHERE type = 'table' AND name = $1 COLLATE NOCASE");
            sql = Columns.Replace(sql, "SELECT name AS column_name FROM pragma_table_info($1) WHERE name = $2 COLLATE NOCASE");
            return LastIdentity.Replace(sql, "SELECT last_insert_rowid()");
        }
    }
}
