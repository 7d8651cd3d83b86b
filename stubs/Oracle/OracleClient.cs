// Stand-in for Oracle.ManagedDataAccess.Client (ODP.NET), with the members the program calls: no
// Oracle client is served for net48 and the one server the program names (CJ's EDI database) can't
// be had, so Open answers that the server is not reachable, and a command on a connection that is
// not open fails as ODP.NET's does.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
	public sealed class OracleException : DbException
	{
		public OracleException(string message) : base(message) { }
	}

	public sealed class OracleConnection : IDisposable
	{
		public OracleConnection(string connectionString) { ConnectionString = connectionString; }
		public string ConnectionString { get; set; }
		public ConnectionState State { get; private set; } = ConnectionState.Closed;

		public void Open()
		{
			throw new OracleException("The Oracle server is not reachable from here.");
		}

		public void Close() { State = ConnectionState.Closed; }
		public void Dispose() { Close(); }
	}

	public sealed class OracleParameter
	{
		public OracleParameter(string parameterName, object value) { ParameterName = parameterName; Value = value; }
		public string ParameterName { get; set; }
		public object Value { get; set; }
	}

	public sealed class OracleParameterCollection
	{
		readonly List<OracleParameter> items = new List<OracleParameter>();
		public int Count => items.Count;
		public OracleParameter Add(string name, object val)
		{
			OracleParameter p = new OracleParameter(name, val);
			items.Add(p);
			return p;
		}
	}

	public sealed class OracleCommand : IDisposable
	{
		public OracleCommand(string cmdText, OracleConnection conn) { CommandText = cmdText; Connection = conn; }
		public string CommandText { get; set; }
		public OracleConnection Connection { get; set; }
		public bool BindByName { get; set; }
		public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

		public int ExecuteNonQuery() { throw NotOpen(); }
		public object ExecuteScalar() { throw NotOpen(); }
		InvalidOperationException NotOpen() { return new InvalidOperationException("Connection must be open for this operation"); }
		public void Dispose() { }
	}
}
