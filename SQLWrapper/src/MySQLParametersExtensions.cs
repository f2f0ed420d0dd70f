/*
 * Adds two MySqlParameterCollection.Add overloads that build a parameter, set its direction and
 * add it in one call, returning the added parameter. One takes a MySqlDbType and leaves the value
 * unset; the other takes a value.
 */
using MySql.Data.MySqlClient;
using System.Data;

namespace SQLWrapper{
	//扩展方法，用于实现自动创建mysqlparameter并直接将其添加到集合中去，从而节省代码量的目的
	public static class MySQLParametersExtensions{
		//对MySqlParameterCollection进行扩展，可以直接往该集合中添加MySqlParameter，而不需要调用构造方法创建一个
		public static MySqlParameter Add(this MySqlParameterCollection collection, string parameterName, MySqlDbType type, ParameterDirection direction)
		{
			MySqlParameter parameter = new MySqlParameter(parameterName, type);
			parameter.Direction = direction;
			return collection.Add(parameter);
		}
		public static MySqlParameter Add(this MySqlParameterCollection colletion, string parameterName, object value, ParameterDirection direction)
		{
			MySqlParameter parameter = new MySqlParameter(parameterName, value);
			parameter.Direction = direction;
			return colletion.Add(parameter);
		}
	}

}
