// Stand-in for Microsoft SQL Server's client (System.Data.SqlClient): only the members Core calls, compiled into Core
// (a type in Core's own source wins over the framework's, warning CS0436) and handing on to a SQLite file through
// Mono.Data.Sqlite. The connection string names the file ("Data Source=<file>"); @name parameters pass through as they are,
// and uniqueidentifier (Guid) values are kept as their text.
namespace System.Data.SqlClient
{
    using System.Data;
    using Mono.Data.Sqlite;

    internal class SqlConnection
    {
        internal readonly SqliteConnection Inner;

        public SqlConnection(string connectionString)
        {
            this.Inner = new SqliteConnection(connectionString);
        }

        public void Open()
        {
            this.Inner.Open();
        }

        public void Close()
        {
            this.Inner.Close();
        }
    }

    internal class SqlCommand
    {
        private readonly SqliteCommand _inner;

        public SqlCommand(string commandText, SqlConnection connection)
        {
            this.Connection = connection;
            this._inner = new SqliteCommand(commandText, connection.Inner);
            this.Parameters = new SqlParameterCollection(this._inner.Parameters);
        }

        public SqlConnection Connection { get; private set; }

        public SqlParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return this._inner.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return this._inner.ExecuteScalar();
        }

        public SqlDataReader ExecuteReader()
        {
            return new SqlDataReader(this._inner.ExecuteReader());
        }

        internal SqliteCommand Inner
        {
            get { return this._inner; }
        }
    }

    internal class SqlParameterCollection
    {
        private readonly SqliteParameterCollection _inner;

        internal SqlParameterCollection(SqliteParameterCollection inner)
        {
            this._inner = inner;
        }

        public void AddWithValue(string parameterName, object value)
        {
            if (value is Guid)
            {
                value = value.ToString();
            }
            this._inner.AddWithValue(parameterName, value);
        }
    }

    internal class SqlDataReader
    {
        private readonly SqliteDataReader _inner;

        internal SqlDataReader(SqliteDataReader inner)
        {
            this._inner = inner;
        }

        public bool HasRows
        {
            get { return this._inner.HasRows; }
        }

        public bool Read()
        {
            return this._inner.Read();
        }

        public string GetString(int i)
        {
            return this._inner.GetString(i);
        }

        public void Close()
        {
            this._inner.Close();
        }
    }

    internal class SqlDataAdapter
    {
        private readonly SqlCommand _command;

        public SqlDataAdapter(SqlCommand selectCommand)
        {
            this._command = selectCommand;
        }

        public int Fill(DataTable dataTable)
        {
            return new SqliteDataAdapter(this._command.Inner).Fill(dataTable);
        }
    }
}
