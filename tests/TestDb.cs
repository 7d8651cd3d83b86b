using System;
using MySqlConnector;

namespace Tests
{
	/// <summary>
	/// A fresh MariaDB database for one test run: created on first use, dropped when the run ends.
	/// Host, user and password come from J3TEST_DB_HOST / J3TEST_DB_USER / J3TEST_DB_PASSWORD
	/// (defaults: 127.0.0.1, j3test, j3test, the user that .ci/run creates).
	/// </summary>
	public static class TestDb
	{
		public static readonly string Host = Env("J3TEST_DB_HOST", "127.0.0.1");
		public static readonly string User = Env("J3TEST_DB_USER", "j3test");
		public static readonly string Password = Env("J3TEST_DB_PASSWORD", "j3test");
		public static readonly string Name = "j3test_" + Guid.NewGuid().ToString("N").Substring(0, 12);

		static readonly Lazy<string> created = new Lazy<string>(() =>
		{
			Server("CREATE DATABASE `" + Name + "` CHARACTER SET utf8mb4");
			EventHandler drop = (s, e) => Server("DROP DATABASE IF EXISTS `" + Name + "`");
			AppDomain.CurrentDomain.ProcessExit += drop;
			AppDomain.CurrentDomain.DomainUnload += drop;
			return Name;
		});

		/// <summary>Connection text for the run's database, creating it on first call.</summary>
		public static string ConnectionString => ServerConnectionString + ";Database=" + created.Value;

		public static string ServerConnectionString =>
			$"Server={Host};User ID={User};Password={Password};CharSet=utf8mb4;Allow User Variables=true";

		/// <summary>Runs SQL on the run's database (creating it first).</summary>
		public static void Exec(string sql)
		{
			using (var c = new MySqlConnection(ConnectionString))
			{
				c.Open();
				using (var cmd = new MySqlCommand(sql, c)) cmd.ExecuteNonQuery();
			}
		}

		public static object Scalar(string sql)
		{
			using (var c = new MySqlConnection(ConnectionString))
			{
				c.Open();
				using (var cmd = new MySqlCommand(sql, c)) return cmd.ExecuteScalar();
			}
		}

		static void Server(string sql)
		{
			using (var c = new MySqlConnection(ServerConnectionString))
			{
				c.Open();
				using (var cmd = new MySqlCommand(sql, c)) cmd.ExecuteNonQuery();
			}
		}

		static string Env(string name, string fallback) =>
			string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)) ? fallback : Environment.GetEnvironmentVariable(name);
	}
}
