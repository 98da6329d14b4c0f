// Stand-in for the scheduler's data classes (C1.C1Schedule): the appointment properties the
// views read, labels, statuses and the storages that hold them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace C1.C1Schedule
{
    public class Appointment : INotifyPropertyChanged
    {
        private Label _label;
        private Status _busyStatus;

        public string Subject { get; set; }
        public string Location { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimeSpan Duration { get { return End - Start; } }
        public bool AllDayEvent { get; set; }
        public bool ReminderSet { get; set; }
        public bool Private { get; set; }
        public NameList Categories { get; } = new NameList();
        public NameList Contacts { get; } = new NameList();
        public NameList Resources { get; } = new NameList();
        public RecurrencePattern RecurrencePattern { get; set; }
        public bool IsRecurring { get { return RecurrencePattern != null; } }

        public Label Label
        {
            get { return _label; }
            set { _label = value; OnPropertyChanged(nameof(Label)); }
        }

        public Status BusyStatus
        {
            get { return _busyStatus; }
            set { _busyStatus = value; OnPropertyChanged(nameof(BusyStatus)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Names of categories, contacts or resources; its text is the names joined by ", ".
    /// </summary>
    public class NameList : List<string>
    {
        public override string ToString()
        {
            return string.Join(", ", this);
        }
    }

    public enum RecurrenceType { Daily, Weekly, Monthly, Yearly }

    public class RecurrencePattern
    {
        public RecurrenceType RecurrenceType { get; set; }
        public int Interval { get; set; } = 1;

        public override string ToString()
        {
            var unit = new[] { "day", "week", "month", "year" }[(int)RecurrenceType];
            return Interval == 1 ? "Every " + unit : string.Format("Every {0} {1}s", Interval, unit);
        }
    }

    /// <summary>
    /// Holds the brush a label is painted with.
    /// </summary>
    public class LabelBrush
    {
        public LabelBrush(Color color)
        {
            Brush = new SolidBrush(color);
        }

        public Brush Brush { get; private set; }
    }

    public class Label
    {
        public Label(string text, Color color)
        {
            Text = text;
            Brush = new LabelBrush(color);
        }

        public string Text { get; set; }
        public LabelBrush Brush { get; private set; }

        public override string ToString() { return Text; }
    }

    public class Status
    {
        public Status(string text) { Text = text; }

        public string Text { get; set; }

        public override string ToString() { return Text; }
    }

    public class AppointmentStorage
    {
        public BindingList<Appointment> Appointments { get; } = new BindingList<Appointment>();
    }

    public class LabelStorage
    {
        public List<Label> Labels { get; } = new List<Label>
        {
            new Label("None", Color.White), new Label("Important", Color.IndianRed),
            new Label("Business", Color.SteelBlue), new Label("Personal", Color.MediumSeaGreen)
        };
    }

    public class StatusStorage
    {
        public List<Status> Statuses { get; } = new List<Status>
        {
            new Status("Free"), new Status("Tentative"), new Status("Busy"), new Status("Out of Office")
        };
    }

    public class DataStorage
    {
        public AppointmentStorage AppointmentStorage { get; } = new AppointmentStorage();
        public LabelStorage LabelStorage { get; } = new LabelStorage();
        public StatusStorage StatusStorage { get; } = new StatusStorage();
    }
}
