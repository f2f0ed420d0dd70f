/*
 * Looks up an appSettings entry by key; absent keys give null.
 */
using System.Configuration;

namespace RentavioExtension{
	public static class ConfigurationExtensions{
		public static string ValueOfConfig(string key){
			return ConfigurationManager.AppSettings[key];
		}
	}
}
