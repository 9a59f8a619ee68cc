// Stand-in for SAP's SQL Anywhere provider (iAnywhere.Data.SQLAnywhere), which no package registry
// serves, nor is a SQL Anywhere server to be had: the members that SybaseDatabase calls, running
// the SQL on SQLite through Mono.Data.Sqlite. The data source name names the database file
// "<name>.db" in the working directory; '?' parameters are bound by position. SQLite has no users
// and no server, so the user, password, AutoStart and timeout only stay in the connection string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace iAnywhere.Data.SQLAnywhere
{
    public class SAConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSourceName { get { return Get("DSN"); } set { this["DSN"] = value; } }
        public string UserID { get { return Get("UID"); } set { this["UID"] = value; } }
        public string Password { get { return Get("PWD"); } set { this["PWD"] = value; } }
        public string AutoStart { get { return Get("AutoStart"); } set { this["AutoStart"] = value; } }
        public int ConnectionTimeout { get { return Convert.ToInt32(Get("ConnectionTimeout")); } set { this["ConnectionTimeout"] = value; } }

        private string Get(string keyword)
        {
            object value;
            return TryGetValue(keyword, out value) ? Convert.ToString(value) : null;
        }
    }

    public class SAConnection : DbConnection
    {
        private string _connectionString;
        internal SqliteConnection Sqlite;
        /// <summary>Options set by SET TEMPORARY OPTION, which last as long as this connection.</summary>
        internal Dictionary<string, string> TemporaryOptions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public SAConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value;
                string file = new SAConnectionStringBuilder { ConnectionString = value }.DataSourceName + ".db";
                Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file }.ConnectionString);
            }
        }

        public override string Database { get { return Sqlite.Database; } }
        public override string DataSource { get { return Sqlite.DataSource; } }
        public override string ServerVersion { get { return Sqlite.ServerVersion; } }
        public override ConnectionState State { get { return Sqlite.State; } }
        public override void Open() { Sqlite.Open(); }
        public override void Close() { Sqlite.Close(); TemporaryOptions.Clear(); }
        public override void ChangeDatabase(string databaseName) { Sqlite.ChangeDatabase(databaseName); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Sqlite.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new SACommand("", this); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                Sqlite.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class SAParameter
    {
        public object Value { get; set; }
    }

    public class SACommand : DbCommand
    {
        private static readonly Regex TemporaryOption = new Regex(@"^\s*SET\s+TEMPORARY\s+OPTION\s+(\w+)\s*=\s*'(.*)'\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private SAConnection _connection;
        private SqliteCommand _command;

        public SACommand(string commandText, SAConnection connection)
        {
            _connection = connection;
            _command = new SqliteCommand(commandText, connection.Sqlite);
        }

        /// <summary>Bound by position, in the order added, to the statement's '?' placeholders.</summary>
        public new List<SAParameter> Parameters { get; } = new List<SAParameter>();

        public new SAParameter CreateParameter() { return new SAParameter(); }

        public override string CommandText { get { return _command.CommandText; } set { _command.CommandText = value; } }
        public override int CommandTimeout { get { return _command.CommandTimeout; } set { _command.CommandTimeout = value; } }
        public override CommandType CommandType { get { return _command.CommandType; } set { _command.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return _command.UpdatedRowSource; } set { _command.UpdatedRowSource = value; } }
        protected override DbConnection DbConnection { get { return _connection; } set { _connection = (SAConnection)value; _command.Connection = _connection.Sqlite; } }
        protected override DbParameterCollection DbParameterCollection { get { return _command.Parameters; } }
        protected override DbTransaction DbTransaction { get { return _command.Transaction; } set { _command.Transaction = (SqliteTransaction)value; } }
        public override void Cancel() { _command.Cancel(); }
        public override void Prepare() { _command.Prepare(); }
        protected override DbParameter CreateDbParameter() { return _command.CreateParameter(); }

        public override int ExecuteNonQuery()
        {
            // SQL Anywhere's own statement, which SQLite can't parse: kept on the connection instead.
            Match option = TemporaryOption.Match(CommandText);
            if (option.Success)
            {
                _connection.TemporaryOptions[option.Groups[1].Value] = option.Groups[2].Value;
                return 0;
            }
            return Bind().ExecuteNonQuery();
        }

        public override object ExecuteScalar() { return Bind().ExecuteScalar(); }

        public new SADataReader ExecuteReader() { return new SADataReader(Bind().ExecuteReader()); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return new SADataReader(Bind().ExecuteReader(behavior)); }

        private SqliteCommand Bind()
        {
            // In this stub, parameters added through the base DbCommand.Parameters go into the
            // SQLite collection that this line clears, so only the typed Parameters list reaches
            // the statement. In the ADO.NET pattern, by contrast, a provider's typed Parameters
            // and the base view are one collection.
            _command.Parameters.Clear();
            foreach (SAParameter p in Parameters)
            {
                _command.Parameters.Add(new SqliteParameter { Value = p.Value });
            }
            return _command;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _command.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>Reads the rows of a query: every member hands on to SQLite's reader.</summary>
    public class SADataReader : DbDataReader
    {
        private DbDataReader _reader;

        internal SADataReader(DbDataReader reader)
        {
            _reader = reader;
        }

        public override int Depth { get { return _reader.Depth; } }
        public override int FieldCount { get { return _reader.FieldCount; } }
        public override bool HasRows { get { return _reader.HasRows; } }
        public override bool IsClosed { get { return _reader.IsClosed; } }
        public override int RecordsAffected { get { return _reader.RecordsAffected; } }
        public override object this[int ordinal] { get { return _reader[ordinal]; } }
        public override object this[string name] { get { return _reader[name]; } }
        public override void Close() { _reader.Close(); }
        public override DataTable GetSchemaTable() { return _reader.GetSchemaTable(); }
        public override bool NextResult() { return _reader.NextResult(); }
        public override bool Read() { return _reader.Read(); }
        public override IEnumerator GetEnumerator() { return _reader.GetEnumerator(); }
        public override string GetName(int ordinal) { return _reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return _reader.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return _reader.GetDataTypeName(ordinal); }
        public override Type GetFieldType(int ordinal) { return _reader.GetFieldType(ordinal); }
        public override object GetValue(int ordinal) { return _reader.GetValue(ordinal); }
        public override int GetValues(object[] values) { return _reader.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return _reader.IsDBNull(ordinal); }
        public override bool GetBoolean(int ordinal) { return _reader.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return _reader.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return _reader.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override DateTime GetDateTime(int ordinal) { return _reader.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return _reader.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return _reader.GetDouble(ordinal); }
        public override float GetFloat(int ordinal) { return _reader.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return _reader.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return _reader.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return _reader.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return _reader.GetInt64(ordinal); }
        public override string GetString(int ordinal) { return _reader.GetString(ordinal); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reader.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
