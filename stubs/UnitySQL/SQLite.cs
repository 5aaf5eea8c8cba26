// Stand-in for the UnitySQL SQLite helper (UnitySQL.SQLite; not on NuGet): one database file, named by
// SetDbName (a full path, as PlayRecordHelper passes it), runs the SQL as given through Microsoft.Data.Sqlite
// on one connection kept open (the scripts bind no parameters: QueryAsReader is always given null).
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.Sqlite;

namespace UnitySQL
{
    public class SQLite
    {
        string dbPath;
        SqliteConnection connection;

        public void SetDbName(string name)
        {
            if (connection != null) connection.Dispose();
            connection = null;
            dbPath = name;
        }

        SqliteCommand Command(string sql)
        {
            if (connection == null)
            {
                connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dbPath }.ToString());
                connection.Open();
            }
            var cmd = connection.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        public void Execute(string sql)
        {
            using (var cmd = Command(sql)) cmd.ExecuteNonQuery();
        }

        public IDataReader QueryAsReader(string sql, IDictionary<string, object> args)
        {
            return Command(sql).ExecuteReader();
        }
    }
}
