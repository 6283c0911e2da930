// Stand-in for the Jet OLE DB provider (System.Data.OleDb with Provider=Microsoft.JET.OLEDB.4.0), which
// Mono lacks: the OleDb classes the suite names, over SQLite through Mono.Data.Sqlite. The file named by
// "data source=" is opened as a SQLite database; the Jet SQL the code sends is translated in JetSql.
// Compiled as source into each assembly that names these classes, where they win over System.Data's.
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbException : DbException
    {
        internal OleDbException(Exception e) : base(e.Message, e) { }
    }

    public sealed class OleDbConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();
        string _cs;
        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }
        public override string ConnectionString
        {
            get { return _cs; }
            set
            {
                _cs = value;
                // Jet opens an existing file only; the path may be written Windows-style.
                string path = Regex.Match(value ?? "", @"data source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
                // Only the data source value is kept and Provider and other keywords are dropped,
                // whereas System.Data.OleDb requires a Provider keyword and passes the rest to it.
                Inner.ConnectionString = "Data Source=" + path.Replace('\\', IO.Path.DirectorySeparatorChar) + ";FailIfMissing=True";
            }
        }
        public override string Database { get { return ""; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        public override void Open()
        {
            JetSql.Register();
            try { Inner.Open(); } catch (SqliteException e) { throw new OleDbException(e); }
        }
        public override void Close() { Inner.Close(); }
        /// <summary>
        /// Returns the SQLite transaction itself, where System.Data.OleDb returns an
        /// OleDbTransaction.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new OleDbCommand(null, this); }
    }

    public sealed class OleDbCommand : DbCommand
    {
        readonly SqliteCommand _inner = new SqliteCommand();
        OleDbConnection _con;
        public OleDbCommand() { }
        public OleDbCommand(string cmdText, OleDbConnection connection) { CommandText = cmdText; Connection = connection; }
        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return _inner.CommandTimeout; } set { _inner.CommandTimeout = value; } }
        /// <summary>
        /// Stored but never read, and its default is 0 rather than System.Data.OleDb's
        /// CommandType.Text.
        /// </summary>
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get { return _con; } set { _con = value; } }
        protected override DbConnection DbConnection { get { return _con; } set { _con = (OleDbConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }
        /// <summary>
        /// Stored only, since Ready never hands it to the SQLite command, unlike System.Data.OleDb,
        /// which runs the command in this transaction.
        /// </summary>
        protected override DbTransaction DbTransaction { get; set; }
        /// <summary>
        /// Empty body, whereas System.Data.OleDb tries to cancel a running command.
        /// </summary>
        public override void Cancel() { }
        /// <summary>
        /// Empty body, whereas System.Data.OleDb prepares the command on the data source.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return _inner.CreateParameter(); }
        SqliteCommand Ready()
        {
            _inner.Connection = _con == null ? null : _con.Inner;
            _inner.CommandText = JetSql.Translate(CommandText);
            return _inner;
        }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            try { return new JetReader(Ready().ExecuteReader(behavior)); } catch (SqliteException e) { throw new OleDbException(e); }
        }
        public override int ExecuteNonQuery()
        {
            try { return Ready().ExecuteNonQuery(); } catch (SqliteException e) { throw new OleDbException(e); }
        }
        public override object ExecuteScalar()
        {
            try { return JetReader.Jet(Ready().ExecuteScalar()); } catch (SqliteException e) { throw new OleDbException(e); }
        }
    }

    public sealed class OleDbRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        public OleDbRowUpdatedEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(dataRow, command, statementType, tableMapping) { }
        public new OleDbCommand Command { get { return (OleDbCommand)base.Command; } }
    }

    public delegate void OleDbRowUpdatedEventHandler(object sender, OleDbRowUpdatedEventArgs e);

    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter() { }
        public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection) { SelectCommand = new OleDbCommand(selectCommandText, selectConnection); }
        public new OleDbCommand SelectCommand { get { return (OleDbCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public event OleDbRowUpdatedEventHandler RowUpdated;
        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new OleDbRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
        }
        protected override void OnRowUpdated(RowUpdatedEventArgs value)
        {
            if (RowUpdated != null) RowUpdated(this, (OleDbRowUpdatedEventArgs)value);
        }
    }

    internal sealed class OleDbCommandBuilder : DbCommandBuilder
    {
        public OleDbCommandBuilder() { QuotePrefix = "["; QuoteSuffix = "]"; }
        public new OleDbCommand GetInsertCommand() { return (OleDbCommand)base.GetInsertCommand(); }
        public new OleDbCommand GetUpdateCommand() { return (OleDbCommand)base.GetUpdateCommand(); }
        public new OleDbCommand GetDeleteCommand() { return (OleDbCommand)base.GetDeleteCommand(); }
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }
        protected override string GetParameterName(int parameterOrdinal) { return "$p" + parameterOrdinal; }
        protected override string GetParameterName(string parameterName) { return "$" + parameterName; }
        /// <summary>
        /// Named $p placeholders, where System.Data.OleDb's builder uses positional ? markers.
        /// </summary>
        protected override string GetParameterPlaceholder(int parameterOrdinal) { return "$p" + parameterOrdinal; }
        protected override void SetRowUpdatingHandler(DbDataAdapter adapter) { }
    }
}
