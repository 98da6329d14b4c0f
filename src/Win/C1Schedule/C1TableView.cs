/*
 * Shows appointments as a table, one text column per AppointmentField, with each field stored
 * under its column's name. Cells are read and written through the field: OnCellValueNeeded shows
 * the property value as text, and OnCellValuePushed converts edited text back with the type's
 * TypeConverter. A field's PropertyChanged updates its column's header and visibility, and a
 * change to Sort or GroupIndex re-lists the rows through GetRows, which orders them by grouped
 * fields, then by sorted ones. SaveFields and LoadFields carry the field settings through XML,
 * applying loaded settings only to fields the view already has.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using C1.C1Schedule;
using C1.Win.C1FlexGrid;
using C1.Win.C1Schedule.ContextMenu;
using C1.Win.C1Schedule.Extended.Localization;

namespace C1.Win.C1Schedule
{
    /// <summary>
    /// Lists appointments as a table, a column per appointment field.
    /// </summary>
    public class C1TableView : BaseTableView
    {
        /// <summary>
        /// The key doubles as the column's Name; the cell handlers rely on this to find a column's
        /// field.
        /// </summary>
        private readonly Dictionary<string, AppointmentField> _fields = new Dictionary<string, AppointmentField>();

        #region ** constructors

        public C1TableView()
        {
            // The calls' order is the column order; a name added twice would throw from
            // Dictionary.Add.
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
            // The dictionary itself is returned, so callers change the live fields; an entry added
            // here gets no column, since only AddField makes one.
            get { return _fields; }
        }
        #endregion

        #region ** public methods

        /// <summary>
        /// Writes the fields' settings to the stream as XML.
        /// </summary>
        public void SaveFields(Stream stream)
        {
            // XmlSerializer writes each field's public read-write properties; only those survive a
            // save and load.
            new XmlSerializer(typeof(AppointmentField[])).Serialize(stream, _fields.Values.ToArray());
        }

        /// <summary>
        /// Reads fields' settings written by <see cref="SaveFields"/> and applies each onto the
        /// view's field of the same name; names the view has no field for are passed over.
        /// </summary>
        public void LoadFields(Stream stream)
        {
            // XmlSerializer reports malformed or foreign XML as InvalidOperationException, which
            // is not caught here.
            foreach (var loaded in (AppointmentField[])new XmlSerializer(typeof(AppointmentField[])).Deserialize(stream))
            {
                AppointmentField field;
                // If a name appears twice in the stream, both copies are applied in turn and the
                // later one wins.
                if (loaded.Name != null && _fields.TryGetValue(loaded.Name, out field))
                    loaded.CopyTo(field);
            }
        }
        #endregion

        #region ** implementation

        /// <summary>
        /// Adds a field and its column, which follows the field's caption and visibility.
        /// </summary>
        private void AddField(string name, Type dataType, string caption, bool editable)
        {
            // The column's ReadOnly is read once here; later changes to the field reach only the
            // header text and visibility.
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
            // The handler runs on any property change, so header and visibility are always reset,
            // but rows are re-listed only for Sort or GroupIndex.
            field.PropertyChanged += (s, e) =>
            {
                column.HeaderText = field.Caption;
                column.Visible = field.Visible;
                if (e.PropertyName == nameof(AppointmentField.Sort) || e.PropertyName == nameof(AppointmentField.GroupIndex))
                    RefreshRows();
            };
        }

        internal override ContextMenuBuilder CreateContextMenuBuilder()
        {
            return new TableViewContextMenuBuilder(this);
        }

        /// <summary>
        /// Orders the rows by the grouped fields in GroupIndex order, then by the sorted fields.
        /// </summary>
        internal override IEnumerable<Appointment> GetRows(IEnumerable<Appointment> appointments)
        {
            // Grouped fields come first by GroupIndex, then every field with a sort flag. A field
            // both grouped and sorted appears twice, and its second comparison only repeats the
            // first. A grouped field without a sort flag compares ascending: with Label grouped
            // and Start sorted Descending, rows go label by label, latest start first within each
            // label.
            var keys = _fields.Values.Where(f => f.GroupIndex >= 0).OrderBy(f => f.GroupIndex)
                .Concat(_fields.Values.Where(f => (f.Sort & (SortFlags.Ascending | SortFlags.Descending)) != 0)).ToList();
            // OrderBy is stable, so rows equal on every key keep their order in the storage.
            return appointments.OrderBy(a => a, Comparer<Appointment>.Create((x, y) =>
            {
                foreach (var field in keys)
                {
                    // Values are read anew on each comparison, through the field rather than from
                    // the cells.
                    var c = Compare(field.GetPropertyValue(x), field.GetPropertyValue(y));
                    if (c != 0)
                        return (field.Sort & SortFlags.Descending) != 0 ? -c : c;
                }
                return 0;
            }));
        }

        /// <summary>
        /// Compares values of one type as IComparable, else by their text.
        /// </summary>
        private static int Compare(object x, object y)
        {
            // Values of different types, or of types without IComparable such as name lists,
            // compare by their text. Convert.ToString turns null into an empty string, so a
            // missing value sorts before any non-empty text.
            var comparable = x as IComparable;
            if (comparable != null && y != null && x.GetType() == y.GetType())
                return comparable.CompareTo(y);
            return string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCulture);
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            var app = GetAppointment(e.RowIndex);
            if (app != null)
            {
                // Null or empty text shows the view's placeholder string instead of a blank cell.
                var text = Convert.ToString(_fields[Columns[e.ColumnIndex].Name].GetPropertyValue(app));
                e.Value = string.IsNullOrEmpty(text) ? Strings.TableView.NullEmptyString : text;
            }
            base.OnCellValueNeeded(e);
        }

        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
        {
            var app = GetAppointment(e.RowIndex);
            // The field is looked up before the appointment is checked, so a column whose name has
            // no field throws here even for a row out of range.
            var field = _fields[Columns[e.ColumnIndex].Name];
            // Text is null both for a null value and for a value that is not a string; either is
            // passed on unchanged, without conversion.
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
