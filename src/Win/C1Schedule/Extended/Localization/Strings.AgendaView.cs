/*
 * Supplies the agenda view's display texts. Each property passes its own getter's MethodInfo and
 * an English default to StringsManager.GetString.
 */
using C1.Win.Localization;
using System.Reflection;

namespace C1.Win.C1Schedule.Extended.Localization
{
	public static partial class Strings
	{
		public static class AgendaView
		{
			public static string AllDay
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "All day"); }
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
				// Takes one time, shown in the short-time pattern.
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "ends {0:t}"); }
			}

			public static string Week
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Week"); }
			}

			/// <summary>
			/// The agenda context menu fills this with the calendar's first and last dates in the
			/// short-date pattern, so a translation must keep both placeholders.
			/// </summary>
			public static string DateRangeFormat
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "{0:d} - {1:d}"); }
			}
		}
	}
}
