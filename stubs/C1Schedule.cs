// Stand-in for the scheduler control (C1.Win.C1Schedule.C1Schedule), a host program that is not
// rebuilt here: it draws nothing, keeps the data the views read, and where the real control
// opens a dialog it writes one line naming the request to standard output.
using System;
using System.Drawing;
using System.Globalization;
using C1.C1Schedule;

namespace C1.Win.C1Schedule
{
    [Flags]
    public enum EditOptions
    {
        None = 0,
        AllowAppointmentEdit = 1,
        AllowAppointmentDelete = 2
    }

    public class CalendarInfo
    {
        public DateTime FirstDate { get; set; } = DateTime.Today;
        public DateTime LastDate { get; set; } = DateTime.Today.AddMonths(1);
        public CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentCulture;
    }

    public class C1Schedule
    {
        public EditOptions EditOptions { get; set; } = EditOptions.AllowAppointmentEdit | EditOptions.AllowAppointmentDelete;
        public CalendarInfo CalendarInfo { get; } = new CalendarInfo();
        public DataStorage DataStorage { get; } = new DataStorage();

        public void RemoveAppointment(Appointment app)
        {
            DataStorage.AppointmentStorage.Appointments.Remove(app);
        }

        public void EditAppointment(Appointment app) { Request("EditAppointment", app); }

        public void Export(Appointment app, string title) { Request("Export: " + title, app); }

        public void EditApplicationCategories(Appointment app) { Request("EditApplicationCategories", app); }

        public void EditApplicationContacts(Appointment app) { Request("EditApplicationContacts", app); }

        public void EditApplicationResources(Appointment app) { Request("EditApplicationResources", app); }

        private static void Request(string request, Appointment app)
        {
            Console.WriteLine(request + ": " + app.Subject);
        }
    }

    public static class Utils
    {
        /// <summary>
        /// The menu art is not shipped: a blank 16x16 placeholder.
        /// </summary>
        public static Image GetImage(string name)
        {
            return new Bitmap(16, 16);
        }
    }
}
