/*
 * Supplies the table view's display texts in the same way, passing each getter's MethodInfo and an
 * English default to StringsManager.GetString.
 */
using C1.Win.Localization;
using System.Reflection;

namespace C1.Win.C1Schedule.Extended.Localization
{
	public static partial class Strings
	{
		public static class TableView
		{
			public static string NullEmptyString
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "(none)"); }
			}

			public static string NoEvents
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "No events"); }
			}

			public static string Today
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Today"); }
			}

			public static string Tomorrow
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Tomorrow"); }
			}

			public static string TimeRangeFormat
			{
				// Formats two times in the short-time pattern, so a translation must keep both
				// placeholders.
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "{0:t} - {1:t}"); }
			}

			public static string EndsAtFormat
			{
				// Takes a single time, shown in the short-time pattern.
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "ends {0:t}"); }
			}
		}
	}
}
