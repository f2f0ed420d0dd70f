/*
 * Tests MySQLOperationManager on a real table. xUnit builds a new instance for each test, so each
 * test gets its own Guid name to tag its rows. Every error callback writes into the error field
 * that the asserts check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;
using SQLWrapper;
using Xunit;

namespace Tests
{
	public class SQLWrapperTests
	{
		string name = Guid.NewGuid().ToString("N");
		string error;

		public SQLWrapperTests()
		{
			MySQLOperationManager.doSQLOperation(cmd =>
			{
				cmd.CommandText = "CREATE TABLE IF NOT EXISTS wrapper_test (ID INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(64))";
				cmd.ExecuteNonQuery();
			}, e => error = e, CommandType.Text, false);
			Assert.Null(error);
		}

		void Insert(MySqlCommand cmd)
		{
			cmd.CommandText = "INSERT INTO wrapper_test (name) VALUES (?name)";
			cmd.Parameters.Add("?name", name, ParameterDirection.Input);
			cmd.ExecuteNonQuery();
		}

		List<Dictionary<string, object>> Load(bool needTransaction)
		{
			List<Dictionary<string, object>> rows = null;
			// Blocks on the task so the rows are set before returning.
			MySQLOperationManager.doSQLOperationWithLoadedDataAsync(cmd =>
			{
				cmd.CommandText = "SELECT ID, name FROM wrapper_test WHERE name = ?name";
				cmd.Parameters.Add("?name", MySqlDbType.VarChar, ParameterDirection.Input).Value = name;
			}, e => error = e, data => rows = data, CommandType.Text, needTransaction).Wait();
			return rows;
		}

		[Fact]
		public async Task OperationRunsAndLoadedDataComesBack()
		{
			await MySQLOperationManager.doSQLOperationAsync(Insert, e => error = e, CommandType.Text);
			// The same ID column reads back as an int without a transaction and as a string inside
			// one.
			Assert.IsType<int>(Load(false)[0]["ID"]);
			Assert.Equal(name, Load(false)[0]["name"]);
			Assert.IsType<string>(Load(true)[0]["ID"]);
			Assert.Null(error);
		}

		[Fact]
		public void ThrowInsideATransactionIsReportedAndNotCommitted()
		{
			// The inserted row is not committed because the operation throws, and the exception's
			// message reaches the error callback.
			MySQLOperationManager.doSQLOperation(cmd =>
			{
				Insert(cmd);
				throw new InvalidOperationException("stop");
			}, e => error = e, CommandType.Text, true);
			Assert.Equal("stop", error);
			Assert.Empty(Load(false));
		}

		[Fact]
		public void BadSqlReachesErrHandler()
		{
			// MySQL's syntax error text reaches the error callback rather than escaping as an
			// exception.
			MySQLOperationManager.doSQLOperationWithLoadedData(cmd => cmd.CommandText = "SELEC 1", e => error = e, data => { }, CommandType.Text);
			Assert.Contains("SQL syntax", error);
		}
	}
}
