/*
 * Holds the shared part of the partial Strings class: a settable ResourceManager slot, the current
 * UI culture and the captions of appointment fields. Each caption property passes its own getter's
 * MethodInfo and an English default to StringsManager.GetString, the same pattern as the
 * view-specific parts. The other partial declarations nest their own classes into this one.
 */
using C1.Win.Localization;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace C1.Win.C1Schedule.Extended.Localization
{
	[global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public static partial class Strings
	{
		/// <summary>
		/// Stays null until a caller assigns it; in this code only the property below reads or
		/// writes it.
		/// </summary>
		private static ResourceManager s_ResourceManager;

		public static ResourceManager ResourceManager
		{
			get { return Strings.s_ResourceManager; }
			set { Strings.s_ResourceManager = value; }
		}

		/// <summary>
		/// Reads the current thread's UI culture on every call rather than keeping a copy.
		/// </summary>
		public static CultureInfo UICulture
		{
			get { return CultureInfo.CurrentUICulture; }
		}

		/// <summary>
		/// Captions for appointment fields, each falling back to the English text shown when no
		/// translation is found.
		/// </summary>
		public static class AppointmentFieldCaptions
		{
			public static string Subject
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Subject"); }
			}

			public static string Location
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Location"); }
			}

			public static string Start
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Start"); }
			}

			public static string End
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "End"); }
			}

			public static string RecurrencePattern
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Recurrence pattern"); }
			}

			public static string Recurrence
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Recurrence"); }
			}

			public static string Categories
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Categories"); }
			}

			public static string AllDayEvent
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "All day event"); }
			}

			public static string Contacts
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Contacts"); }
			}

			public static string Duration
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Duration"); }
			}

			public static string Label
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Label"); }
			}

			/// <summary>
			/// The default text is shorter than the property name, so translations should follow
			/// the text and not the name.
			/// </summary>
			public static string ReminderSet
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Reminder"); }
			}

			public static string Resources
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Resources"); }
			}

			public static string Private
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Private"); }
			}

			public static string ShowTimeAs
			{
				get { return StringsManager.GetString(MethodInfo.GetCurrentMethod(), "Show time as"); }
			}
		}
	}
}
