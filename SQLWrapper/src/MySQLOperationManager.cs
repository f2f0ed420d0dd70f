/*
 * Runs caller-supplied MySqlCommand work on its own connection, opened from the default connection
 * string, optionally inside a transaction. Any exception's message goes to an error callback
 * instead of being thrown. The Async methods only wrap the synchronous ones in
 * Task.Factory.StartNew, so their tasks complete normally even when the work failed. The
 * loaded-data variant lets the caller set up the command, then runs it as a reader and hands every
 * row to a callback as a column-name-to-value dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;

namespace SQLWrapper{
	public class MySQLOperationManager{

		//异步对数据库进行操作，操作结果不返回，如果执行过程中出现错误，则调用errHanlder
		//当needTransaction为真时，开启一个事务，对数据库进行操作，如果有异常，则回滚
		public static Task doSQLOperationAsync(Action<MySqlCommand> operation, Action<string> errHandler, System.Data.CommandType type, bool needTransaction=false){
			return Task.Factory.StartNew(()=>{
				MySQLOperationManager.doSQLOperation(operation, errHandler, type, needTransaction);
			});
		}

		/// <summary>
		/// If operation throws, Commit is never reached and the transaction is disposed
		/// uncommitted; errHandler gets only ex.Message, so the exception type and stack trace are
		/// lost.
		/// </summary>
		public static void doSQLOperation(Action<MySqlCommand> operation, Action<string> errHandler, System.Data.CommandType type, bool needTransaction){
			try{
				if (needTransaction) { //如果需要事务管理
					using (MySql.Data.MySqlClient.MySqlConnection conn = MySQLConnectionManager.getConnByDefaultConnectionString()) {
						using (MySqlTransaction transaction = conn.BeginTransaction()) {
							using (MySqlCommand command = conn.CreateCommand()) {
								command.CommandType = type;
								command.Transaction = transaction;
								operation(command); //进行数据库操作
							}
							// Commit runs only after the command is disposed; a failed commit is
							// rolled back and rethrown to the outer catch.
							try {
								transaction.Commit();
							}catch(Exception ex) {
								transaction.Rollback();
								throw ex;
							}
						}
					}
				} else { //没有事务管理
					using (MySql.Data.MySqlClient.MySqlConnection conn = MySQLConnectionManager.getConnByDefaultConnectionString()) {
						using (MySqlCommand command = conn.CreateCommand()) {
							command.CommandType = type;
							operation(command);
						}
					}
				}
			}catch(Exception ex){
				errHandler(ex.Message);
			}
		}
		//在对数据库进行操作后进行对数据的加载，将加载的数据存储到data中去
		//----- command operation -----> -- load data -->
		public static Task doSQLOperationWithLoadedDataAsync(Action<MySqlCommand> commandOP, Action<string> errHandler, Action<List<Dictionary<string, object>>> data, System.Data.CommandType type, bool needTransaction=false){
			return Task.Factory.StartNew(()=>{
				doSQLOperationWithLoadedData(commandOP, errHandler, data, type, needTransaction);
			});
		}

		/// <summary>
		/// commandOP should only set CommandText and parameters, because ExecuteReader below runs
		/// the command; for a query returning 2 rows with columns id and name, data receives 2
		/// dictionaries keyed id and name. Duplicate column names make dict.Add throw, which ends
		/// at errHandler.
		/// </summary>
		public static void doSQLOperationWithLoadedData(Action<MySqlCommand> commandOP, Action<string> errHandler, Action<List<Dictionary<string, object>>> data, System.Data.CommandType type, bool needTransaction=false){
			try{
				if (needTransaction) { 
					using (MySql.Data.MySqlClient.MySqlConnection conn = MySQLConnectionManager.getConnByDefaultConnectionString()) {
						using (MySqlTransaction transaction = conn.BeginTransaction()) {
							using (MySqlCommand command = conn.CreateCommand()) {
								command.CommandType = type;
								command.Transaction = transaction;
								commandOP(command); //进行数据库操作
								List<Dictionary<string, object>> values = new List<Dictionary<string, object>>();
								using (MySqlDataReader reader = command.ExecuteReader()) {
									while (reader.Read()) {
										Dictionary<string, object> dict = new Dictionary<string, object>();
										for (int i = 0; i < reader.FieldCount; i++) {
											// Values are stored as strings here, with DBNull
											// becoming an empty string, while the untransacted
											// branch keeps the raw objects.
											dict.Add(reader.GetName(i), reader[i].ToString());
										}
										values.Add(dict);
									}
								}
								// data runs before Commit, so the caller may already hold rows
								// whose transaction later fails.
								data(values); //对数据库的数据操作后进行加载
							}
							try {
								transaction.Commit();
							} catch (Exception ex) {
								transaction.Rollback();
								throw ex;
							}
						}
					}
				} else { //没有事务管理
					using (MySql.Data.MySqlClient.MySqlConnection conn = MySQLConnectionManager.getConnByDefaultConnectionString()) {
						using (MySqlCommand command = conn.CreateCommand()) {
							command.CommandType = type;
							commandOP(command); //进行数据库操作
							List<Dictionary<string, object>> values = new List<Dictionary<string, object>>();
							using (MySqlDataReader reader = command.ExecuteReader()) {
								while (reader.Read()) {
									Dictionary<string, object> dict = new Dictionary<string, object>();
									for (int i = 0; i < reader.FieldCount; i++) {
										dict.Add(reader.GetName(i), reader[i]);
									}
									values.Add(dict);
								}
							}
							data(values); //对数据库的数据操作后进行加载
						}
					}
					}
			}catch(Exception ex){
				errHandler(ex.Message);
			}
		}
	}
}
