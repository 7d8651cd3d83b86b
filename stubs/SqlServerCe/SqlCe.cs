// Stand-in for System.Data.SqlServerCe: the provider's objects exist so that code can build them, but SQL Server Compact is not available here: opening a connection or running a command throws.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeProviderFactory : DbProviderFactory
	{
		public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();
		public override DbConnection CreateConnection() => new SqlCeConnection();
		public override DbCommand CreateCommand() => new SqlCeCommand();
		public override DbDataAdapter CreateDataAdapter() => new SqlCeDataAdapter();
		public override DbParameter CreateParameter() => new SqlCeParameter();
	}

	static class Engine
	{
		public static Exception NotAvailable() => new InvalidOperationException("SQL Server Compact is not available");
	}

	public sealed class SqlCeConnection : DbConnection
	{
		public SqlCeConnection() { }
		public SqlCeConnection(string connectionString) { ConnectionString = connectionString; }
		public override string ConnectionString { get; set; } = "";
		public override string Database => "";
		public override string DataSource => new DbConnectionStringBuilder { ConnectionString = ConnectionString }.TryGetValue("Data Source", out var v) ? Convert.ToString(v) : "";
		public override string ServerVersion => "";
		public override ConnectionState State => ConnectionState.Closed;
		public override void Open() => throw Engine.NotAvailable();
		public override void Close() { }
		public override void ChangeDatabase(string databaseName) => throw Engine.NotAvailable();
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw Engine.NotAvailable();
		protected override DbCommand CreateDbCommand() => new SqlCeCommand { Connection = this };
	}

	public sealed class SqlCeCommand : DbCommand
	{
		readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();
		public override string CommandText { get; set; } = "";
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; } = CommandType.Text;
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbConnection DbConnection { get; set; }
		protected override DbParameterCollection DbParameterCollection => parameters;
		protected override DbTransaction DbTransaction { get; set; }
		public override void Cancel() { }
		public override void Prepare() { }
		protected override DbParameter CreateDbParameter() => new SqlCeParameter();
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw Engine.NotAvailable();
		public override int ExecuteNonQuery() => throw Engine.NotAvailable();
		public override object ExecuteScalar() => throw Engine.NotAvailable();
	}

	public sealed class SqlCeDataAdapter : DbDataAdapter { }

	public sealed class SqlCeEngine : IDisposable
	{
		public SqlCeEngine(string connectionString) { }
		public void CreateDatabase() => throw Engine.NotAvailable();
		public void Dispose() { }
	}

	public sealed class SqlCeParameter : DbParameter
	{
		public override DbType DbType { get; set; } = DbType.String;
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; } = "";
		public override int Size { get; set; }
		public override string SourceColumn { get; set; } = "";
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }
		public override void ResetDbType() => DbType = DbType.String;
	}

	public sealed class SqlCeParameterCollection : DbParameterCollection
	{
		readonly List<DbParameter> items = new List<DbParameter>();
		public override int Count => items.Count;
		public override object SyncRoot => ((ICollection)items).SyncRoot;
		public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
		public override void AddRange(Array values) { foreach (var v in values) Add(v); }
		public override void Clear() => items.Clear();
		public override bool Contains(object value) => items.Contains(value as DbParameter);
		public override bool Contains(string value) => IndexOf(value) >= 0;
		public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
		public override IEnumerator GetEnumerator() => items.GetEnumerator();
		public override int IndexOf(object value) => items.IndexOf((DbParameter)value);
		public override int IndexOf(string parameterName) => items.FindIndex(p => p.ParameterName == parameterName);
		public override void Insert(int index, object value) => items.Insert(index, (DbParameter)value);
		public override void Remove(object value) => items.Remove((DbParameter)value);
		public override void RemoveAt(int index) => items.RemoveAt(index);
		public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOf(parameterName));
		protected override DbParameter GetParameter(int index) => items[index];
		protected override DbParameter GetParameter(string parameterName) => items[IndexOf(parameterName)];
		protected override void SetParameter(int index, DbParameter value) => items[index] = value;
		protected override void SetParameter(string parameterName, DbParameter value) => items[IndexOf(parameterName)] = value;
	}
}
