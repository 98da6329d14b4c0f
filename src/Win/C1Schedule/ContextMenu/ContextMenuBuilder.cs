/*
 * Builds and runs the right-click menu of a schedule table view. It finds or creates the command
 * holder of the view's form, attaches a context menu to the view, and fills it with appointment
 * commands: open, save, the show-time-as and label submenus, categories, contacts, resources and
 * remove. Subclasses add their own commands in BuildCommands before calling the base, and override
 * OnMenuPopup and OnCommandClick to update and handle them. Each popup shows or enables commands
 * from the appointment under the pointer, the selection and the schedule's edit options. Dispose
 * detaches the menu and handlers and disposes the holder only when this builder created it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using C1.C1Schedule;
using C1.Win.C1Command;
using C1.Win.C1FlexGrid;
using C1.Win.C1Schedule.Localization;
using System.Drawing;
using System.Globalization;

namespace C1.Win.C1Schedule.ContextMenu
{
    internal class ContextMenuBuilder : IDisposable
    {
        /// <summary>
        /// Set by the first Dispose, so later calls do nothing.
        /// </summary>
        private bool _disposedValue;

        private C1.Win.C1FlexGrid.VisualStyle _visualStyle;

        private readonly C1.Win.C1Command.C1CommandHolder _holder;
        private readonly C1.Win.C1Command.C1ContextMenu _menu;
        private readonly Dictionary<string, C1.Win.C1Command.C1Command> _commands;
        private readonly BaseTableView _view;
        /// <summary>
        /// True only when the constructor created the holder itself; a holder found on the form is
        /// left for others to dispose.
        /// </summary>
        private bool _needDisposeCommandHolder;

        public ContextMenuBuilder(BaseTableView view)
        {
            _view = view;
            // A view that is not on a form serves as its own host for the command holder.
            var f = view.FindForm() ?? (System.Windows.Forms.Control)view;
            // A holder already attached to the form is reused, so several views on one form share
            // it and its CommandClick event.
            _holder = C1CommandHolder.CommandHolderByForm(f);
            if (_holder == null)
            {
                _holder = C1CommandHolder.CreateCommandHolder(f);
                _needDisposeCommandHolder = true;
            }
            // The holder raises CommandClick for every menu it owns, which is why CommandClick
            // below filters by source view.
            _holder.CommandClick += CommandClick;
            ((ISupportInitialize)_holder).BeginInit();
            _menu = new C1ContextMenu(SCommandRuntimeKey);
            _holder.SetC1ContextMenu(view, _menu);
            _menu.Popup += MenuPopup;
            ((ISupportInitialize)_holder).EndInit();
            _commands = new Dictionary<string, C1.Win.C1Command.C1Command>();
            // Applying the style through the property updates the holder and the menu together, so
            // this must run after both exist.
            VisualStyle = view.VisualStyle;
        }

        private const string SCommandRuntimeKey = @"c1v01xIbEv8OqwrokxKh0wqLCtMKeNMOcxKw=";

        /// <summary>
        /// Undoes the constructor's wiring in the reverse roles: it unlinks the menu from the view,
        /// drops both handlers and disposes the menu.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _holder.SetC1ContextMenu(_view, null);
                    _holder.CommandClick -= CommandClick;
                    if (_needDisposeCommandHolder) { _holder.Dispose(); }
                    _menu.Popup -= MenuPopup;
                    _menu.Dispose();
                }

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public C1Schedule Schedule
        {
            get { return _view.Schedule; }
        }

        /// <summary>
        /// True only when the pointer is over an appointment and the schedule's EditOptions include
        /// AllowAppointmentEdit.
        /// </summary>
        public bool CanEditAppointment
        {
            get { return _view.PointedAppointment != null && (Schedule.EditOptions & EditOptions.AllowAppointmentEdit) != 0; }
        }

        public bool CanDeleteAppointment
        {
            get { return _view.PointedAppointment != null && (Schedule.EditOptions & EditOptions.AllowAppointmentDelete) != 0; }
        }

        public CultureInfo Culture
        {
            get { return _view.Schedule == null ? CultureInfo.CurrentUICulture : _view.Schedule.CalendarInfo.CultureInfo; }
        }

        public bool HasPointedAppointment
        {
            get { return _view.PointedAppointment != null; }
        }

        /// <summary>
        /// Decides whether the menu may act on the current appointments.
        /// </summary>
        public bool SelectionFitsPointedAppointment
        {
            get
            {
                // True when nothing is selected but an appointment is pointed, when the pointed
                // one is part of the selection, or when nothing is pointed but something is
                // selected. For example, pointing at A while B and C are selected gives false, so
                // the click handler does nothing.
                return (_view.PointedAppointment != null && _view.SelectedAppointments.Count == 0) ||
                       _view.SelectedAppointments.Contains(PointedAppointment) ||
                       (_view.PointedAppointment == null && _view.SelectedAppointments.Count > 0);
            }
        }

        /// <summary>
        /// Returns the appointments that commands act on: an empty array when the selection does
        /// not fit, the pointed appointment alone when nothing is selected, and otherwise a copy of
        /// the whole selection. Whenever the selection fits the result holds at least one
        /// appointment, so callers may index it at 0.
        /// </summary>
        public Appointment[] GetAppointmentsToEdit()
        {
            if (!SelectionFitsPointedAppointment) { return new Appointment[] { }; }
            return _view.SelectedAppointments.Count == 0 ? new[] { PointedAppointment } : _view.SelectedAppointments.ToArray();
        }


        public virtual ContextMenuBuilder BuildCommands()
        {
            // Each dictionary key equals the command's Name, and OnMenuPopup and OnCommandClick
            // look commands up by these keys. Commands whose text is "-" serve as separators.
            _commands["AppEdit"] = new C1.Win.C1Command.C1Command
            {
                Name = "AppEdit",
                Text = Strings.ContextMenu.Item("Open", Culture),
                Image = Utils.GetImage("Open.png")
            };

            _commands["AppSave"] = new C1.Win.C1Command.C1Command
            {
                Name = "AppSave",
                Text = Strings.ContextMenu.Item("SaveAs", Culture),
                Image = Utils.GetImage("save.png")
            };

            _commands["AppSeparator1"] = new C1.Win.C1Command.C1Command
            {
                Name = "AppSeparator1",
                Text = "-",
            };
            var appShowTimeAs = new C1CommandMenu()
            {
                Name = "AppShowTimeAs",
                Text = Strings.ContextMenu.Item("ShowTimeAs", Culture),
            };
            _commands["AppShowTimeAs"] = appShowTimeAs;
            var appLabel = new C1CommandMenu()
            {
                Name = "AppLabel",
                Text = Strings.ContextMenu.Item("Label", Culture),
            };
            _commands["AppLabel"] = appLabel;
            _commands["AppSeparator2"] = new C1.Win.C1Command.C1Command
            {
                Name = "AppSeparator2",
                Text = "-",
            };
            _commands["AppCategories"] = new C1.Win.C1Command.C1Command
            {
                Name = "AppCategories",
                Text = Strings.ContextMenu.Item("Categories", Culture),
            };
            _commands["AppContacts"] = new C1.Win.C1Command.C1Command
            {
                Name = "AppContacts",
                Text = Strings.ContextMenu.Item("Contacts", Culture),
            };
            _commands["AppResources"] = new C1.Win.C1Command.C1Command
            {
                Name = "AppResources",
                Text = Strings.ContextMenu.Item("Resources", Culture),
            };
            _commands["AppSeparator3"] = new C1.Win.C1Command.C1Command
                                                  {
                                                      Name = "AppSeparator3",
                                                      Text = "-",
                                                  };
            _commands["AppRemove"] = new C1.Win.C1Command.C1Command
            {
                Name = "AppRemove",
                Text = Strings.ContextMenu.Item("Remove", Culture),
                Image = Utils.GetImage("delete.png")
            };

            // The top-level commands are linked into the menu, and the two submenus are then
            // filled from the label and status storages. The storages are read only here, so
            // entries added later appear only after another call.
            AddCommands(_commands.Values.ToArray(), _menu);
            AddCommands(GetLabelCommands().ToArray(), appLabel);
            AddCommands(GetStatusCommands().ToArray(), appShowTimeAs);
            return this;
        }

        /// <summary>
        /// Lazily yields one submenu item per label in the data storage, and nothing when the
        /// schedule is null. Each item carries an 18 by 18 swatch and keeps the label in UserData
        /// for the click handler.
        /// </summary>
        private IEnumerable<C1.Win.C1Command.C1Command> GetLabelCommands()
        {
            if (Schedule != null)
            {
                foreach (var label in Schedule.DataStorage.LabelStorage.Labels)
                {
                    var bmp = new Bitmap(18, 18);
                    using (var g = Graphics.FromImage(bmp))
                    {
                        // The fill and outline use size 17 so that the outline's far edge lands on
                        // pixel 17, the last one inside the 18-pixel bitmap.
                        g.FillRectangle(label.Brush.Brush, 0, 0, 17, 17);
                        g.DrawRectangle(SystemPens.Highlight, 0, 0, 17, 17);
                    }
                    yield return new C1CommandMenu
                    {
                        Text = label.Text,
                        Image = bmp,
                        UserData = label
                    };
                }
            }
        }


        /// <summary>
        /// Lazily yields one submenu item per busy status, keeping the status in UserData, and
        /// nothing when the schedule is null.
        /// </summary>
        private IEnumerable<C1.Win.C1Command.C1Command> GetStatusCommands()
        {
            if (Schedule != null)
            {
                foreach (var status in Schedule.DataStorage.StatusStorage.Statuses)
                {
                    yield return new C1CommandMenu
                    {
                        Text = status.Text,
                        UserData = status
                    };
                }
            }
        }

        /// <summary>
        /// Registers the commands with the holder and links them into the parent menu, one link per
        /// command in array order.
        /// </summary>
        protected void AddCommands(C1.Win.C1Command.C1Command[] commands, C1CommandMenu parent)
        {
            _holder.Commands.AddRange(commands);
            var links = new C1.Win.C1Command.C1CommandLink[commands.Length];
            for (int i = 0; i < commands.Length; i++)
            {
                links[i] = new C1CommandLink { Command = commands[i] };
            }
            parent.CommandLinks.AddRange(links);
        }

        protected void AddCommands(C1.Win.C1Command.C1Command[] commands)
        {
            AddCommands(commands, _menu);
        }

        private void MenuPopup(object sender, EventArgs e)
        {
            OnMenuPopup();
        }

        /// <summary>
        /// Hides every base command when no appointment is pointed, including both submenus, so
        /// that a click on empty space shows only the commands added by a subclass.
        /// </summary>
        internal virtual void OnMenuPopup()
        {
            foreach (var c in _commands.Values)
            {
                c.Visible = HasPointedAppointment;
            }
            if (HasPointedAppointment)
            {
                _commands["AppEdit"].Enabled = CanEditAppointment;
                // Label, status, categories, contacts and resources act only on the first
                // appointment, so they are enabled only when exactly one appointment would be
                // affected.
                var fits = GetAppointmentsToEdit().Length == 1;
                foreach (C1CommandLink link in ((C1CommandMenu)_commands["AppShowTimeAs"]).CommandLinks)
                {
                    // The object-typed UserData is compared by reference, so a status is checked
                    // only when the appointment holds that very Status instance.
                    link.Command.Checked = link.Command.UserData == _view.PointedAppointment.BusyStatus;
                }
                _commands["AppLabel"].Enabled = _commands["AppShowTimeAs"].Enabled = _commands["AppCategories"].Enabled =
                    _commands["AppContacts"].Enabled = _commands["AppResources"].Enabled = fits;
                // Remove follows the delete permission alone. With two appointments selected, for
                // example, Remove stays enabled while Label is disabled.
                _commands["AppRemove"].Enabled = CanDeleteAppointment;
            }
        }

        /// <summary>
        /// Ignores clicks raised for menus of other views that share this holder.
        /// </summary>
        internal void CommandClick(object sender, CommandClickEventArgs e)
        {
            if (e.ContextInfo.Source == _view)
            {
                OnCommandClick(e.Command);
            }
        }

        /// <summary>
        /// Does nothing unless the selection fits. Otherwise every branch is tested in turn, so a
        /// command runs at most the one action whose name matches it.
        /// </summary>
        internal virtual void OnCommandClick(C1.Win.C1Command.C1Command command)
        {
            if (SelectionFitsPointedAppointment)
            {
                var appointments = GetAppointmentsToEdit();
                if (command.Name == "AppEdit")
                {
                    EditAppointments(appointments);
                }
                if (command.Name == "AppSave")
                {
                    SaveAppointments(appointments);
                }
                if (command.Name == "AppRemove")
                {
                    RemoveAppointments(appointments);
                }
                if (command.Name == "AppCategories")
                {
                    Schedule.EditApplicationCategories(appointments[0]);
                }
                if (command.Name == "AppContacts")
                {
                    Schedule.EditApplicationContacts(appointments[0]);
                }
                if (command.Name == "AppResources")
                {
                    Schedule.EditApplicationResources(appointments[0]);
                }
                // Only submenu items carry a Label or Status. Subclass commands carry other
                // UserData types, which both casts turn into null.
                if (command.UserData != null)
                {
                    var label = command.UserData as Label;
                    if (label != null) { appointments[0].Label = label; }
                    var status = command.UserData as Status;
                    if (status != null) { appointments[0].BusyStatus = status; }
                }
            }
        }

        private void EditAppointments(Appointment[] appointments)
        {
            foreach (var app in appointments)
            {
                Schedule.EditAppointment(app);
            }
        }

        private void SaveAppointments(Appointment[] appointments)
        {
            foreach (var app in appointments)
            {
                // Each appointment is exported separately, passing a localized string looked up in
                // the schedule's culture.
                Schedule.Export(app, Localization.Strings.AppointmentFormStrings.Item("SaveAppointment", _view.Schedule.CalendarInfo.CultureInfo));
            }
        }

        /// <summary>
        /// Iterates an array copied from the selection, so removals made by the schedule do not
        /// change the loop.
        /// </summary>
        private void RemoveAppointments(Appointment[] appointments)
        {
            foreach (var app in appointments)
            {
                Schedule.RemoveAppointment(app);
            }
        }

        private Appointment PointedAppointment
        {
            get { return _view.PointedAppointment; }
        }

        public C1.Win.C1FlexGrid.VisualStyle VisualStyle
        {
            get
            {
                return _visualStyle;
            }
            set
            {
                _visualStyle = value;
                // Maps the grid style to the command style by member name. A value with no
                // same-named member in the command enum makes Enum.Parse throw, and the field
                // above has already been set by then.
                _holder.VisualStyle =
                    (C1.Win.C1Command.VisualStyle)
                    Enum.Parse(typeof(C1.Win.C1Command.VisualStyle), Enum.GetName(typeof(C1.Win.C1FlexGrid.VisualStyle), value));
                // The menu takes the holder's converted style, so both always match.
                _menu.VisualStyle = _holder.VisualStyle;
            }
        }

        /// <summary>
        /// Passes the new theme on to the menu only; the holder is not touched.
        /// </summary>
        public void ThemeChanged(object newTheme)
        {
            _menu.ThemeChanged(newTheme);
        }

    }
}
