using System;
using System.IO;
using System.Windows.Forms;
using C1.C1Schedule;
using C1.Win.C1Schedule;

namespace Example
{
    /// <summary>
    /// A form with a schedule's appointments in a table view and an agenda view, side by side.
    /// </summary>
    public class MainForm : Form
    {
        public readonly C1Schedule Schedule = new C1Schedule();
        public readonly C1TableView TableView = new C1TableView { Dock = DockStyle.Fill };
        public readonly C1AgendaView AgendaView = new C1AgendaView { Dock = DockStyle.Right, Width = 360 };

        public MainForm()
        {
            Text = "Table view and agenda view";
            Width = 1100;
            Height = 420;
            var today = DateTime.Today;
            Schedule.CalendarInfo.FirstDate = today.AddDays(-3);
            Schedule.CalendarInfo.LastDate = today.AddDays(20);
            Add("Dentist", today.AddHours(9), 1, 2, 2);
            Add("Team meeting", today.AddHours(14), 2, 1, 2).Categories.Add("Work");
            Add("Lunch with Ann", today.AddDays(1).AddHours(12), 1, 3, 0).Contacts.Add("Ann");
            Add("Code review", today.AddDays(3).AddHours(10), 1, 1, 1).RecurrencePattern = new RecurrencePattern();
            Add("Holiday", today.AddDays(4), 24, 3, 3).AllDayEvent = true;
            Add("Conference", today.AddDays(12).AddHours(9), 8, 2, 2).Resources.Add("Hall A");
            Controls.Add(TableView);
            Controls.Add(AgendaView);
            // The table's field settings (captions, visibility, sort and grouping) are kept in
            // fields.xml in the current folder from one run to the next. They are loaded before
            // the schedule is set, so the menu's field toggles read the loaded captions.
            if (File.Exists(FieldsFile))
                using (var stream = File.OpenRead(FieldsFile))
                    TableView.LoadFields(stream);
            TableView.Schedule = Schedule;
            AgendaView.Schedule = Schedule;
            FormClosed += (s, e) =>
            {
                using (var stream = File.Create(FieldsFile))
                    TableView.SaveFields(stream);
            };
        }

        private const string FieldsFile = "fields.xml";

        private Appointment Add(string subject, DateTime start, int hours, int label, int status)
        {
            var storage = Schedule.DataStorage;
            var app = new Appointment
            {
                Subject = subject,
                Start = start,
                End = start.AddHours(hours),
                Label = storage.LabelStorage.Labels[label],
                BusyStatus = storage.StatusStorage.Statuses[status]
            };
            storage.AppointmentStorage.Appointments.Add(app);
            return app;
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
