/*
 * Adds to the shared schedule context menu one checkable command per field of a table view,
 * letting the user show or hide columns. Fields marked Hidden, or with a blank caption, get no
 * command. The field commands appear only when the pointer is not over an appointment. On popup
 * their checks are refreshed from each field's Visible flag, and a click toggles that flag before
 * the base handles the appointment commands.
 */
using System.Linq;
using C1.Win.C1Command;

namespace C1.Win.C1Schedule.ContextMenu
{
    internal sealed class TableViewContextMenuBuilder : ContextMenuBuilder
    {
        private readonly C1TableView _tableView;
        private C1.Win.C1Command.C1Command[] _fieldCommands;

        public TableViewContextMenuBuilder(C1TableView view)
            : base(view)
        {
            _tableView = view;
        }

        public override ContextMenuBuilder BuildCommands()
        {
            AddTableViewCommands();
            base.BuildCommands();
            return this;
        }

        private void AddTableViewCommands()
        {
            // The field list is read once, so fields added after BuildCommands get no command.
            var fields = _tableView.Fields.Values.Where(x => !x.Hidden && !string.IsNullOrWhiteSpace(x.Caption)).ToArray();
            _fieldCommands = new C1.Win.C1Command.C1Command[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                _fieldCommands[i] = new C1.Win.C1Command.C1Command
                                        {
                                            Name = string.Format("c{0}", fields[i].Name),
                                            Text = fields[i].Caption,
                                            Checked = fields[i].Visible,
                                            UserData = fields[i]
                                        };
            }
            AddCommands(_fieldCommands);
        }

        internal override void OnMenuPopup()
        {
            foreach (var c in _fieldCommands)
            {
                c.Visible = _tableView.PointedAppointment == null;
                if (_tableView.PointedAppointment == null)
                {
                    var field = (AppointmentField)c.UserData;
                    // The check is refreshed from the field because Visible may be changed
                    // elsewhere after the menu was built.
                    c.Checked = field.Visible;
                }
            }
            base.OnMenuPopup();
        }

        internal override void OnCommandClick(C1.Win.C1Command.C1Command command)
        {
            if (_fieldCommands.Contains(command))
            {
                var field = (AppointmentField)command.UserData;
                // Toggles the column. The base then ignores this command because its name matches
                // none of its own.
                field.Visible = !field.Visible;
            }
            base.OnCommandClick(command);
        }

    }
}
