using MySql.Data.MySqlClient;
using RentavioExtension;

namespace SQLWrapper{
	public static class MySQLConnectionManager{
		//从默认的配置文件里读取连接字符串进行对数据库的连接
		//示例配置文件：
		//<?xml version="1.0" encoding="utf-8"?> 
		//<configuration>
		//<appSettings>
		//<add key="connectionStr" value="data source=localhost; database=7100d; user id=<user>; password=<password>; useoldaliassyntax=true;SslMode=none" />
		//</appSettings>
		//</configuration>
		public static MySqlConnection getConnByDefaultConnectionString(){
			// Reads the "connectionStr" key from the application config; the connection returned
			// is already open and the caller must dispose it.
			return MySQLConnectionManager.getConnByConnectionString(ConfigurationExtensions.ValueOfConfig("connectionStr"));
		}
		//从参数中提供的连接字符串里读取数据得到数据库连接
		public static MySqlConnection getConnByConnectionString(string connStr){
			// The connection is opened before it is returned, so a bad string or an unreachable
			// server throws here rather than at first use.
			MySqlConnection conn = new MySqlConnection(connStr);
			conn.Open();
			return conn;
		}
	}
}
