/*
 * Extends the shared schedule context menu with three checkable commands that switch an agenda
 * view between its view types. BuildCommands adds them before calling the base, so they are linked
 * into the menu ahead of the appointment commands. Each command carries its AgendaViewType in
 * UserData. On popup the current type gets the check, and a click writes the type back to the
 * view's ViewType.
 */
using System.Collections.Generic;
using System.Linq;
using C1.Win.C1Command;
using C1.Win.C1Schedule.Extended.Localization;

namespace C1.Win.C1Schedule.ContextMenu
{
	internal sealed class AgendaViewContextMenuBuilder : ContextMenuBuilder
	{
		private readonly C1AgendaView _view;
		private readonly Dictionary<AgendaViewType, C1.Win.C1Command.C1Command> _commands;

		public AgendaViewContextMenuBuilder(C1AgendaView view)
			: base(view)
		{
			_view = view;
			_commands = new Dictionary<AgendaViewType, C1.Win.C1Command.C1Command>();
		}

		public override ContextMenuBuilder BuildCommands()
		{
			AddAgendaViewCommands();
			base.BuildCommands();
			return this;
		}

		private void AddAgendaViewCommands()
		{
			_commands[AgendaViewType.Today] = new C1.Win.C1Command.C1Command
			{
				Name = "cToday",
				Text = Strings.AgendaView.Today,
				UserData = AgendaViewType.Today
			};
			_commands[AgendaViewType.Week] = new C1.Win.C1Command.C1Command
			{
				Name = "cWeek",
				Text = Strings.AgendaView.Week,
				UserData = AgendaViewType.Week
			};
			_commands[AgendaViewType.DateRange] = new C1.Win.C1Command.C1Command
			{
				Name = "cWeek",
				Text = "Date range",
				UserData = AgendaViewType.DateRange
			};
			AddCommands(_commands.Values.ToArray());
		}

		internal override void OnMenuPopup()
		{
			foreach (var c in _commands.Values)
			{
				// The period commands are hidden while the pointer is over an appointment that may
				// be edited, leaving the appointment commands in the menu.
				c.Visible = !CanEditAppointment;
				c.Checked = _view.ViewType == (AgendaViewType)c.UserData;
			}
			// The caption is rebuilt on every popup, so it always shows the calendar's current
			// first and last dates.
			_commands[AgendaViewType.DateRange].Text = string.Format(Strings.AgendaView.DateRangeFormat,
				Schedule.CalendarInfo.FirstDate, Schedule.CalendarInfo.LastDate);
			base.OnMenuPopup();
		}

		internal override void OnCommandClick(C1.Win.C1Command.C1Command command)
		{
			if (_commands.Values.Contains(command))
			{
				// All checks are cleared before the clicked one is set, so exactly one period
				// shows as checked.
				foreach (var c in _commands.Values) { c.Checked = false; }
				command.Checked = true;
				_view.ViewType = (AgendaViewType)command.UserData;
			}
			// The base does nothing with these commands, because none of its names match and an
			// AgendaViewType is neither a Label nor a Status.
			base.OnCommandClick(command);
		}
	}
}
