using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using C1.C1Schedule;
using C1.Win.C1Schedule.ContextMenu;
using C1.Win.C1Schedule.Extended.Localization;

namespace C1.Win.C1Schedule
{
    /// <summary>
    /// Lists appointments as a table, a column per appointment field.
    /// </summary>
    public class C1TableView : BaseTableView
    {
        private readonly Dictionary<string, AppointmentField> _fields = new Dictionary<string, AppointmentField>();

        #region ** constructors

        public C1TableView()
        {
            AddField("Subject", typeof(string), Strings.AppointmentFieldCaptions.Subject, true);
            AddField("Location", typeof(string), Strings.AppointmentFieldCaptions.Location, true);
            AddField("Start", typeof(DateTime), Strings.AppointmentFieldCaptions.Start, true);
            AddField("End", typeof(DateTime), Strings.AppointmentFieldCaptions.End, true);
            AddField("Duration", typeof(TimeSpan), Strings.AppointmentFieldCaptions.Duration, false);
            AddField("AllDayEvent", typeof(bool), Strings.AppointmentFieldCaptions.AllDayEvent, true);
            AddField("Label", typeof(C1.C1Schedule.Label), Strings.AppointmentFieldCaptions.Label, false);
            AddField("BusyStatus", typeof(Status), Strings.AppointmentFieldCaptions.ShowTimeAs, false);
            AddField("Categories", typeof(NameList), Strings.AppointmentFieldCaptions.Categories, false);
            AddField("Contacts", typeof(NameList), Strings.AppointmentFieldCaptions.Contacts, false);
            AddField("Resources", typeof(NameList), Strings.AppointmentFieldCaptions.Resources, false);
            AddField("ReminderSet", typeof(bool), Strings.AppointmentFieldCaptions.ReminderSet, true);
            AddField("Private", typeof(bool), Strings.AppointmentFieldCaptions.Private, true);
            AddField("IsRecurring", typeof(bool), Strings.AppointmentFieldCaptions.Recurrence, false);
            AddField("RecurrencePattern", typeof(RecurrencePattern), Strings.AppointmentFieldCaptions.RecurrencePattern, false);
        }
        #endregion

        #region ** public properties

        /// <summary>
        /// Gets the view's fields keyed by name, a column each.
        /// </summary>
        public Dictionary<string, AppointmentField> Fields
        {
            get { return _fields; }
        }
        #endregion

        #region ** implementation

        /// <summary>
        /// Adds a field and its column, which follows the field's caption and visibility.
        /// </summary>
        private void AddField(string name, Type dataType, string caption, bool editable)
        {
            var field = new AppointmentField(name, dataType, editable) { Caption = caption };
            _fields.Add(name, field);
            var column = new DataGridViewTextBoxColumn
            {
                Name = name,
                HeaderText = field.Caption,
                Visible = field.Visible,
                ReadOnly = field.ReadOnly
            };
            Columns.Add(column);
            field.PropertyChanged += (s, e) =>
            {
                column.HeaderText = field.Caption;
                column.Visible = field.Visible;
            };
        }

        internal override ContextMenuBuilder CreateContextMenuBuilder()
        {
            return new TableViewContextMenuBuilder(this);
        }

        internal override IEnumerable<Appointment> GetRows(IEnumerable<Appointment> appointments)
        {
            return appointments;
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            var app = GetAppointment(e.RowIndex);
            if (app != null)
            {
                var text = Convert.ToString(_fields[Columns[e.ColumnIndex].Name].GetPropertyValue(app));
                e.Value = string.IsNullOrEmpty(text) ? Strings.TableView.NullEmptyString : text;
            }
            base.OnCellValueNeeded(e);
        }

        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
        {
            var app = GetAppointment(e.RowIndex);
            var field = _fields[Columns[e.ColumnIndex].Name];
            var text = e.Value as string;
            try
            {
                // The edited text is converted to the field's type; text that does not convert
                // leaves the value as it was.
                if (app != null)
                    field.SetPropertyValue(app, text == null || field.DataType == typeof(string) ? e.Value
                        : TypeDescriptor.GetConverter(field.DataType).ConvertFromString(text));
            }
            catch (FormatException)
            {
            }
            base.OnCellValuePushed(e);
        }
        #endregion
    }
}
