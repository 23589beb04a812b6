// Stands in for SQL Server Compact's SqlCeConnection: an open connection to the SQLite file named
// by "Data Source = '<path>'; Password = ...". SQLite has no password, so that key is ignored.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : IDisposable
    {
        string connectionString;
        internal SqliteConnection sqlite;

        public SqlCeConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void Open()
        {
            sqlite = Open(connectionString);
        }

        public void Close()
        {
            if (sqlite != null)
            {
                sqlite.Close();
            }
        }

        public void Dispose()
        {
            if (sqlite != null)
            {
                sqlite.Dispose();
                sqlite = null;
            }
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        /// <summary>Opens the SQLite file of a SQL CE connection string. Device paths such as
        /// \My Documents\Alderex.sdf use backslashes, which native SQLite does not map, so they
        /// become the platform's separator here.</summary>
        internal static SqliteConnection Open(string connectionString)
        {
            string path = null;
            foreach (string part in connectionString.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    path = part.Substring(eq + 1).Trim().Trim('\'').Replace('\\', Path.DirectorySeparatorChar);
                }
            }
            SqliteConnectionStringBuilder csb = new SqliteConnectionStringBuilder();
            csb.DataSource = path;
            SqliteConnection conn = new SqliteConnection(csb.ToString());
            conn.Open();
            return conn;
        }
    }
}
