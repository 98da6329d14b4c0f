/*
 * Lists the appointments that overlap today, the seven days from today, or the schedule's calendar
 * range, ordered by start, in three read-only columns filled on demand. BaseTableView calls
 * GetRows each time it re-lists, and OnCellValueNeeded finds each row's appointment through
 * GetAppointment. Setting ViewType re-lists at once, and with no schedule the view stays empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using C1.C1Schedule;
using C1.Win.C1Schedule.ContextMenu;
using C1.Win.C1Schedule.Extended.Localization;

namespace C1.Win.C1Schedule
{
    /// <summary>
    /// Lists the appointments of a day, a week or the calendar's date range: the day, the time
    /// and the subject of each.
    /// </summary>
    public class C1AgendaView : BaseTableView
    {
        private AgendaViewType _viewType = AgendaViewType.Today;

        #region ** constructors

        public C1AgendaView()
        {
            // The headers are hidden, so the columns get empty header text.
            Columns.Add("Day", "");
            Columns.Add("Time", "");
            Columns.Add("Subject", "");
            ColumnHeadersVisible = false;
            ReadOnly = true;
        }
        #endregion

        #region ** public properties

        /// <summary>
        /// Gets or sets the range of days the view lists.
        /// </summary>
        public AgendaViewType ViewType
        {
            get { return _viewType; }
            set
            {
                _viewType = value;
                RefreshRows();
            }
        }
        #endregion

        #region ** implementation

        internal override ContextMenuBuilder CreateContextMenuBuilder()
        {
            return new AgendaViewContextMenuBuilder(this);
        }

        /// <summary>
        /// The appointments that overlap the range, by start.
        /// </summary>
        internal override IEnumerable<Appointment> GetRows(IEnumerable<Appointment> appointments)
        {
            var from = DateTime.Today;
            // Only Week widens the range, to seven whole days from today's midnight rather than a
            // calendar week; Today, and any type other than Week or DateRange, covers today alone.
            var to = from.AddDays(_viewType == AgendaViewType.Week ? 7 : 1);
            if (_viewType == AgendaViewType.DateRange)
            {
                from = Schedule.CalendarInfo.FirstDate.Date;
                // LastDate's day is included by taking the midnight after it: a LastDate of the
                // 20th at 15:00 gives an end of the 21st at 00:00.
                to = Schedule.CalendarInfo.LastDate.Date.AddDays(1);
            }
            // The bounds are half-open: an appointment ending exactly at from, or starting exactly
            // at to, is left out.
            return appointments.Where(a => a.Start < to && a.End > from).OrderBy(a => a.Start);
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            var app = GetAppointment(e.RowIndex);
            if (app != null)
            {
                var day = app.Start.Date;
                // The day comes from Start alone, so an appointment that began yesterday and runs
                // into today shows yesterday's date.
                if (e.ColumnIndex == 0)
                    e.Value = day == DateTime.Today ? Strings.AgendaView.Today
                        : day == DateTime.Today.AddDays(1) ? Strings.AgendaView.Tomorrow : day.ToShortDateString();
                else if (e.ColumnIndex == 1)
                    e.Value = app.AllDayEvent ? Strings.AgendaView.AllDay : string.Format(Strings.AgendaView.TimeRangeFormat, app.Start, app.End);
                else
                    e.Value = app.Subject;
            }
            base.OnCellValueNeeded(e);
        }
        #endregion
    }
}
