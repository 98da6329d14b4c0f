using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace C1.Win.Localization
{
	/// <summary>
	/// Looks up localized strings for the nested classes of a Strings class.
	/// </summary>
	internal static class StringsManager
	{
		/// <summary>
		/// Returns the string for a Strings property getter: the key is the nested class and the
		/// property, e.g. "AgendaView.Today", looked up in the outer class's ResourceManager and
		/// UICulture.
		/// </summary>
		public static string GetString(MethodBase method, string defaultValue)
		{
			var name = method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name;
			return GetString(method.DeclaringType.DeclaringType, method.DeclaringType.Name + "." + name, defaultValue);
		}

		/// <summary>
		/// Returns the string for the key from the ResourceManager and UICulture properties of the
		/// strings class, or the default when there is no manager or no such string.
		/// </summary>
		public static string GetString(Type stringsType, string key, string defaultValue)
		{
			var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
			var rm = stringsType?.GetProperty("ResourceManager", flags)?.GetValue(null, null) as ResourceManager;
			if (rm == null)
				return defaultValue;
			var culture = stringsType.GetProperty("UICulture", flags)?.GetValue(null, null) as CultureInfo;
			try
			{
				return rm.GetString(key, culture) ?? defaultValue;
			}
			catch (MissingManifestResourceException)
			{
				return defaultValue;
			}
		}
	}
}
