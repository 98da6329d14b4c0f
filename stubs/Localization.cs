// Stand-in for the scheduler's own strings (C1.Win.C1Schedule.Localization): English texts for
// the keys the context menu uses.
using System.Collections.Generic;
using System.Globalization;

namespace C1.Win.C1Schedule.Localization
{
    public static class Strings
    {
        public static class ContextMenu
        {
            private static readonly Dictionary<string, string> s_texts = new Dictionary<string, string>
            {
                { "Open", "Open" }, { "SaveAs", "Save As" }, { "ShowTimeAs", "Show Time As" }, { "Label", "Label" },
                { "Categories", "Categories..." }, { "Contacts", "Contacts..." }, { "Resources", "Resources..." },
                { "Remove", "Delete" }
            };

            public static string Item(string key, CultureInfo culture) { return Find(s_texts, key); }
        }

        public static class AppointmentFormStrings
        {
            private static readonly Dictionary<string, string> s_texts = new Dictionary<string, string>
            {
                { "SaveAppointment", "Save Appointment As" }
            };

            public static string Item(string key, CultureInfo culture) { return Find(s_texts, key); }
        }

        private static string Find(Dictionary<string, string> texts, string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
