using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using C1.C1Schedule;
using C1.Win.C1Schedule.ContextMenu;

namespace C1.Win.C1Schedule
{
    /// <summary>
    /// A grid in virtual mode listing a scheduler's appointments, a row per appointment, with
    /// a context menu made by a <see cref="ContextMenuBuilder"/>.
    /// </summary>
    public abstract class BaseTableView : DataGridView
    {
        private C1Schedule _schedule;
        private ContextMenuBuilder _builder;
        private C1.Win.C1FlexGrid.VisualStyle _visualStyle;
        private List<Appointment> _rows = new List<Appointment>();

        #region ** constructors

        protected BaseTableView()
        {
            VirtualMode = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }
        #endregion

        #region ** public properties

        /// <summary>
        /// Gets or sets the schedule whose appointments the view lists.
        /// </summary>
        public C1Schedule Schedule
        {
            get { return _schedule; }
            set
            {
                if (_schedule != null)
                    Appointments.ListChanged -= OnAppointmentsChanged;
                _schedule = value;
                if (_schedule != null)
                    Appointments.ListChanged += OnAppointmentsChanged;
                // The builder is made after the schedule is set, so its submenus hold the
                // schedule's labels and statuses.
                _builder?.Dispose();
                _builder = _schedule == null ? null : CreateContextMenuBuilder().BuildCommands();
                RefreshRows();
            }
        }

        /// <summary>
        /// Gets the appointment of the row under the pointer when a mouse button was last pressed.
        /// </summary>
        [Browsable(false)]
        public Appointment PointedAppointment { get; private set; }

        /// <summary>
        /// Gets the appointments of the selected rows.
        /// </summary>
        [Browsable(false)]
        public List<Appointment> SelectedAppointments
        {
            get { return SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => _rows[r.Index]).ToList(); }
        }

        /// <summary>
        /// Gets or sets the visual style, which the context menu follows.
        /// </summary>
        public C1.Win.C1FlexGrid.VisualStyle VisualStyle
        {
            get { return _visualStyle; }
            set
            {
                _visualStyle = value;
                if (_builder != null)
                    _builder.VisualStyle = value;
            }
        }
        #endregion

        #region ** internal members

        internal abstract ContextMenuBuilder CreateContextMenuBuilder();

        /// <summary>
        /// Returns the appointments to list, in row order.
        /// </summary>
        internal abstract IEnumerable<Appointment> GetRows(IEnumerable<Appointment> appointments);

        internal Appointment GetAppointment(int rowIndex)
        {
            return rowIndex >= 0 && rowIndex < _rows.Count ? _rows[rowIndex] : null;
        }

        /// <summary>
        /// Lists the schedule's appointments anew, keeping the selected ones selected.
        /// </summary>
        internal void RefreshRows()
        {
            var selected = SelectedAppointments;
            _rows = _schedule == null ? new List<Appointment>() : GetRows(Appointments).ToList();
            RowCount = _rows.Count;
            ClearSelection();
            for (int i = 0; i < _rows.Count; i++)
            {
                if (selected.Contains(_rows[i]))
                    Rows[i].Selected = true;
            }
            Invalidate();
        }

        private BindingList<Appointment> Appointments
        {
            get { return _schedule.DataStorage.AppointmentStorage.Appointments; }
        }

        private void OnAppointmentsChanged(object sender, ListChangedEventArgs e)
        {
            RefreshRows();
        }
        #endregion

        #region ** overrides

        /// <summary>
        /// The grid selects its first row when it binds; no row stays selected until the user
        /// selects one.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ClearSelection();
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            base.OnBindingContextChanged(e);
            ClearSelection();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            PointedAppointment = GetAppointment(HitTest(e.X, e.Y).RowIndex);
            base.OnMouseDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_schedule != null)
                    Appointments.ListChanged -= OnAppointmentsChanged;
                _builder?.Dispose();
                _builder = null;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
