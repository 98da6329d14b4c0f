/*
 * Drives the example's MainForm in-process. Each test gets a new form, shown and pumped once, and
 * Console output is captured so commands that only print can be checked. Point raises a right
 * mouse-down over a row or over empty space, Open shows the view's ContextMenuStrip and returns
 * its items, and Item picks an entry by Name or Text. The tests call Point before Open, then click
 * entries and assert on rows, columns, cell texts, item states and printed lines.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1Schedule;
using Example;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The example's form under Xvfb; menus are opened and clicked through the views' strips.
    /// </summary>
    public class ViewTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class again for each test, so deletions and option changes made by one
        /// test never reach another.
        /// </summary>
        private readonly MainForm _form = new MainForm();
        private readonly StringWriter _output = new StringWriter();

        public ViewTests()
        {
            _form.Show();
            // Processes the messages queued by Show before any test measures row rectangles or
            // opens a menu.
            Application.DoEvents();
            // Redirected after the form is shown, so the StringWriter holds only what the test
            // itself triggers.
            Console.SetOut(_output);
        }

        public void Dispose()
        {
            _form.Dispose();
            // AutoFlush keeps later writes to the real standard output from waiting in a buffer.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }

        /// <summary>
        /// Presses the right button over a row, or over empty space when row is -1.
        /// </summary>
        private static void Point(BaseTableView view, int row)
        {
            // For -1 a 2x2 box sits 40 pixels in from the bottom-right corner. On a 400x300 view
            // that is (360,260), so the press lands at (380,261), below the last row.
            var r = row < 0 ? new Rectangle(view.Width - 40, view.Height - 40, 2, 2) : view.GetRowDisplayRectangle(row, false);
            // OnMouseDown is protected, so reflection raises it without real input: right button,
            // one click, 20 pixels in and at mid-height of the box.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Right, 1, r.X + 20, r.Y + r.Height / 2, 0) });
        }

        private static ToolStripItemCollection Open(BaseTableView view)
        {
            // Items are read after Show, so they include whatever the view sets up when its menu
            // opens.
            view.ContextMenuStrip.Show(view, 10, 10);
            return view.ContextMenuStrip.Items;
        }

        private static ToolStripMenuItem Item(ToolStripItemCollection items, string nameOrText)
        {
            // Single throws when no entry or more than one entry matches, so a missing or
            // duplicated entry fails the test.
            return items.OfType<ToolStripMenuItem>().Single(i => i.Name == nameOrText || i.Text == nameOrText);
        }

        private static string Cell(DataGridView view, int row, string column)
        {
            return (string)view.Rows[row].Cells[column].Value;
        }

        [Fact]
        public void TableViewListsAppointmentsWithFieldColumns()
        {
            var view = _form.TableView;
            Assert.Equal(_form.Schedule.DataStorage.AppointmentStorage.Appointments.Count, view.RowCount);
            Assert.Equal(15, view.Columns.Count);
            Assert.Equal("Show time as", view.Columns["BusyStatus"].HeaderText);
            Assert.Equal("Dentist", Cell(view, 0, "Subject"));
            Assert.Equal("(none)", Cell(view, 0, "Location"));
            Assert.Equal("Work", Cell(view, 1, "Categories"));
            Assert.Empty(view.SelectedAppointments);
        }

        [Fact]
        public void CellEditIsWrittenBackAndBadTextIsIgnored()
        {
            var view = _form.TableView;
            var app = _form.Schedule.DataStorage.AppointmentStorage.Appointments[0];
            var start = app.Start;
            // The unparsable text must pass without an exception. The valid text must then move
            // Start one hour, for example from 9:00 to 10:00.
            foreach (var text in new[] { "not a date", start.AddHours(1).ToString() })
            {
                view.CurrentCell = view.Rows[0].Cells["Start"];
                view.BeginEdit(true);
                view.EditingControl.Text = text;
                view.EndEdit();
            }
            Assert.Equal(start.AddHours(1), app.Start);
        }

        [Fact]
        public void FieldTogglesOverEmptySpaceHideAndShowColumns()
        {
            var view = _form.TableView;
            // Over empty space there are no appointment entries, only column toggles named "c"
            // plus the field name.
            Point(view, -1);
            var items = Open(view);
            Assert.False(items.ContainsKey("AppEdit"));
            Assert.True(Item(items, "cLocation").Checked);
            Item(items, "cLocation").PerformClick();
            Assert.False(view.Columns["Location"].Visible);
            // The menu is opened again to see the toggle's check follow the hidden column.
            Assert.False(Item(Open(view), "cLocation").Checked);
        }

        [Fact]
        public void AppointmentCommandsReachTheSchedule()
        {
            var view = _form.TableView;
            // Row 1 of the table view is "Team meeting", so each command prints one line naming
            // it, in this order.
            foreach (var name in new[] { "AppEdit", "AppSave", "AppCategories", "AppContacts", "AppResources" })
            {
                Point(view, 1);
                Item(Open(view), name).PerformClick();
            }
            // A view given its schedule again replaces its builder; the old one must not answer.
            _form.AgendaView.Schedule = _form.Schedule;
            // The exact list below allows a single "Dentist" line, so a second answer from the
            // replaced builder would fail it.
            Point(_form.AgendaView, 0);
            Item(Open(_form.AgendaView), "AppEdit").PerformClick();
            // RemoveEmptyEntries drops the empty piece after the final newline.
            Assert.Equal(new[] { "EditAppointment: Team meeting", "Export: Save Appointment As: Team meeting",
                "EditApplicationCategories: Team meeting", "EditApplicationContacts: Team meeting",
                "EditApplicationResources: Team meeting", "EditAppointment: Dentist" }, _output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void DeleteRemovesTheRow()
        {
            var view = _form.AgendaView;
            Point(view, 0);
            Item(Open(view), "AppRemove").PerformClick();
            // The agenda goes from two rows to one, and the table view from six to five, so the
            // deletion reaches the shared storage.
            Assert.Equal(1, view.RowCount);
            Assert.Equal("Team meeting", Cell(view, 0, "Subject"));
            Assert.Equal(5, _form.TableView.RowCount);
        }

        [Fact]
        public void LabelAndStatusEntriesSetTheAppointment()
        {
            var view = _form.TableView;
            Point(view, 0);
            var items = Open(view);
            Assert.True(Item(Item(items, "AppShowTimeAs").DropDownItems, "Busy").Checked);
            Item(Item(items, "AppShowTimeAs").DropDownItems, "Free").PerformClick();
            // Each entry acts on the pointed appointment, so row 0 is pointed again before the
            // second menu.
            Point(view, 0);
            Item(Item(Open(view), "AppLabel").DropDownItems, "Personal").PerformClick();
            Assert.Equal("Free", Cell(view, 0, "BusyStatus"));
            Assert.Equal("Personal", Cell(view, 0, "Label"));
        }
    
        [Fact]
        public void EditAndDeleteFollowTheScheduleEditOptions()
        {
            var view = _form.AgendaView;
            // With only AllowAppointmentEdit set, Edit stays enabled and Remove does not.
            _form.Schedule.EditOptions = EditOptions.AllowAppointmentEdit;
            Point(view, 0);
            var items = Open(view);
            Assert.True(Item(items, "AppEdit").Enabled);
            Assert.False(Item(items, "AppRemove").Enabled);
            Assert.False(items.ContainsKey("cToday"));
            _form.Schedule.EditOptions = EditOptions.None;
            // Reopened without a new Point after the options change to None.
            items = Open(view);
            Assert.False(Item(items, "AppEdit").Enabled);
            Assert.True(Item(items, "Today").Checked);
        }

        [Fact]
        public void TwoSelectedAppointmentsDisableSingleEntriesAndAPointOutsideDoesNothing()
        {
            var view = _form.TableView;
            Point(view, 0);
            // Both rows are selected after pointing row 0. Save stays enabled, entries meant for
            // one appointment are disabled, and Edit prints once per selected appointment.
            view.Rows[0].Selected = view.Rows[1].Selected = true;
            var items = Open(view);
            Assert.True(Item(items, "AppSave").Enabled);
            Assert.All(new[] { "AppLabel", "AppShowTimeAs", "AppCategories", "AppContacts", "AppResources" },
                name => Assert.False(Item(items, name).Enabled));
            Item(items, "AppEdit").PerformClick();
            // Splitting on '\n' alone still works, since StartsWith ignores a trailing '\r'.
            Assert.Equal(2, _output.ToString().Split('\n').Count(l => l.StartsWith("EditAppointment")));
            // The pointed row 2 lies outside the selection (row 0), and Remove is expected to
            // delete nothing, leaving all six rows.
            Point(view, 2);
            view.ClearSelection();
            view.Rows[0].Selected = true;
            Item(Open(view), "AppRemove").PerformClick();
            Assert.Equal(6, view.RowCount);
        }

        [Fact]
        public void AgendaRangeEntriesSwitchTheRows()
        {
            var view = _form.AgendaView;
            var calendar = _form.Schedule.CalendarInfo;
            Point(view, -1);
            var items = Open(view);
            // The third entry spans CalendarInfo's first to last date; "{0:d}" gives the same text
            // as ToShortDateString used below.
            Assert.Equal(new[] { "Today", "Week", string.Format("{0:d} - {1:d}", calendar.FirstDate, calendar.LastDate) },
                items.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.True(Item(items, "Today").Checked);
            Item(items, "Week").PerformClick();
            Assert.Equal(AgendaViewType.Week, view.ViewType);
            // Day texts repeat for each row of a day, and the all-day row is the fifth of five.
            Assert.Equal(new[] { "Today", "Today", "Tomorrow" }, Enumerable.Range(0, 3).Select(i => Cell(view, i, "Day")));
            Assert.Equal("All day", Cell(view, 4, "Time"));
            Assert.Equal(5, view.RowCount);
            Assert.True(Item(Open(view), "Week").Checked);
            Item(Open(view), calendar.FirstDate.ToShortDateString() + " - " + calendar.LastDate.ToShortDateString()).PerformClick();
            // The full date range shows all six appointments again.
            Assert.Equal(6, view.RowCount);
        }

        [Fact]
        public void VisualStyleReachesTheMenu()
        {
            // System maps to System rendering, while Dark maps to Professional.
            _form.TableView.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            Assert.Equal(ToolStripRenderMode.System, _form.TableView.ContextMenuStrip.RenderMode);
            _form.TableView.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Dark;
            Assert.Equal(ToolStripRenderMode.Professional, _form.TableView.ContextMenuStrip.RenderMode);
        }
    
        /// <summary>
        /// Reads subjects in the rows' current display order.
        /// </summary>
        private string[] Subjects()
        {
            return Enumerable.Range(0, _form.TableView.RowCount).Select(i => Cell(_form.TableView, i, "Subject")).ToArray();
        }

        [Fact]
        public void SortAndGroupIndexOrderTheRows()
        {
            var fields = _form.TableView.Fields;
            fields["Subject"].Sort = SortFlags.Descending;
            Assert.Equal(new[] { "Team meeting", "Lunch with Ann", "Holiday", "Dentist", "Conference", "Code review" }, Subjects());
            // Grouping by Label keeps the descending subjects within each group: Dentist,
            // Conference, then Team meeting, Code review, then Lunch with Ann, Holiday.
            fields["Label"].GroupIndex = 0;
            Assert.Equal(new[] { "Dentist", "Conference", "Team meeting", "Code review", "Lunch with Ann", "Holiday" }, Subjects());
        }

        [Fact]
        public void FieldsLoadBackAsSaved()
        {
            var view = _form.TableView;
            // Saved with Start descending; the changes made after saving must all be undone by
            // loading.
            view.Fields["Start"].Sort = SortFlags.Descending;
            var saved = new MemoryStream();
            view.SaveFields(saved);
            view.Fields["Start"].Sort = SortFlags.None;
            view.Fields["Location"].Visible = false;
            view.Fields["Subject"].Caption = "Title";
            // Renaming "Private" to "Unknown" checks that LoadFields skips a field name it does
            // not know and still loads the rest.
            var xml = System.Text.Encoding.UTF8.GetString(saved.ToArray()).Replace("Name=\"Private\"", "Name=\"Unknown\"");
            view.LoadFields(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));
            Assert.Equal("Subject", view.Columns["Subject"].HeaderText);
            Assert.True(view.Columns["Location"].Visible);
            // Conference is expected first once the descending Start sort is restored.
            Assert.Equal("Conference", Subjects()[0]);
        }
    }
}
