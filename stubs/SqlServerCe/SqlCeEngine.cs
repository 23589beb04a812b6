// Stands in for SQL Server Compact's SqlCeEngine: creates and compacts the database file. The
// database is a SQLite file at the connection string's Data Source path.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine : IDisposable
    {
        string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>Opening a SQLite connection creates the empty database file.</summary>
        public void CreateDatabase()
        {
            Run(null);
        }

        /// <summary>Gives the free pages of the file back. SQLite cannot while a reader of the
        /// program's connection is left part-read; then it fails at once rather than wait.</summary>
        public void Shrink()
        {
            Run("VACUUM");
        }

        public void Dispose()
        {
        }

        void Run(string sql)
        {
            using (SqliteConnection conn = SqlCeConnection.Open(connectionString))
            {
                if (sql != null)
                {
                    using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                    {
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
