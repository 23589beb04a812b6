// Stands in for SQL Server Compact's SqlCeParameter and its collection: named values that are
// bound to the SQLite statement when the command runs. The value's own type decides how it is
// stored, so the SqlDbType given is not kept.
using System.Collections.Generic;

namespace System.Data.SqlServerCe
{
    public class SqlCeParameter
    {
        public SqlCeParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }
        public object Value { get; set; }
    }

    public class SqlCeParameterCollection
    {
        internal List<SqlCeParameter> items = new List<SqlCeParameter>();

        public SqlCeParameter this[string parameterName]
        {
            get { return items.Find(p => p.ParameterName == parameterName); }
        }

        public SqlCeParameter Add(SqlCeParameter value)
        {
            items.Add(value);
            return value;
        }

        public SqlCeParameter AddWithValue(string parameterName, object value)
        {
            SqlCeParameter p = new SqlCeParameter(parameterName, SqlDbType.Variant);
            p.Value = value;
            return Add(p);
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}
