/*
 * Adds conversion helpers on object: JSON through Json.NET, integer parsing that yields null
 * rather than throwing, and enum parsing. IDGenerator maps a string to a repeatable long.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace BartonExtension
{
	public static class ObjectExtensions
	{
		public static string ToJson(this object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
		public static long? toInt64(this object obj)
		{
			long value;
			return long.TryParse(Convert.ToString(obj), out value) ? value : (long?)null;
		}
		public static int? toInt32(this object obj)
		{
			int value;
			return int.TryParse(Convert.ToString(obj), out value) ? value : (int?)null;
		}
		public static T toEnum<T>(this object obj) where T : struct
		{
			return (T)Enum.Parse(typeof(T), Convert.ToString(obj));
		}
	}
	public static class IDGenerator
	{
		public static long StringToInteger(string str)
		{
			using (MD5 md5 = MD5.Create())
			{
				// The first eight hash bytes become a long, and masking off the sign bit keeps
				// every result within 0..long.MaxValue.
				return BitConverter.ToInt64(md5.ComputeHash(Encoding.UTF8.GetBytes(str)), 0) & long.MaxValue;
			}
		}
	}
}
