// Stand-in for the command and context-menu library (C1.Win.C1Command): a small working
// replacement on WinForms' ContextMenuStrip, with only the members the extension calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    /// <summary>
    /// Menu look; the member names match the grid's VisualStyle.
    /// </summary>
    public enum VisualStyle
    {
        Custom, System, Light, Dark
    }

    public class C1Command
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public Image Image { get; set; }
        public object UserData { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public bool Checked { get; set; }
    }

    public class C1CommandLink
    {
        public C1Command Command { get; set; }
    }

    public class C1CommandMenu : C1Command
    {
        public List<C1CommandLink> CommandLinks { get; } = new List<C1CommandLink>();
    }

    public class C1ContextMenu : C1CommandMenu, IDisposable
    {
        private readonly string _runtimeKey;
        private VisualStyle _visualStyle;

        /// <summary>
        /// The runtime key is kept as given.
        /// </summary>
        public C1ContextMenu(string runtimeKey)
        {
            _runtimeKey = runtimeKey;
        }

        internal ContextMenuStrip Strip { get; } = new ContextMenuStrip();

        public event EventHandler Popup;

        internal void OnPopup()
        {
            Popup?.Invoke(this, EventArgs.Empty);
        }

        public VisualStyle VisualStyle
        {
            get { return _visualStyle; }
            set
            {
                _visualStyle = value;
                Strip.RenderMode = value == VisualStyle.System ? ToolStripRenderMode.System : ToolStripRenderMode.Professional;
            }
        }

        public void ThemeChanged(object newTheme)
        {
        }

        public void Dispose()
        {
            Strip.Dispose();
        }
    }

    public class ContextInfo
    {
        public Control Source { get; internal set; }
    }

    public class CommandClickEventArgs : EventArgs
    {
        public C1Command Command { get; internal set; }
        public ContextInfo ContextInfo { get; } = new ContextInfo();
    }

    public class C1CommandHolder : ISupportInitialize, IDisposable
    {
        private static readonly Dictionary<Control, C1CommandHolder> s_holders = new Dictionary<Control, C1CommandHolder>();
        private readonly Control _owner;

        private C1CommandHolder(Control owner)
        {
            _owner = owner;
        }

        public static C1CommandHolder CommandHolderByForm(Control form)
        {
            C1CommandHolder holder;
            return s_holders.TryGetValue(form, out holder) ? holder : null;
        }

        public static C1CommandHolder CreateCommandHolder(Control form)
        {
            return s_holders[form] = new C1CommandHolder(form);
        }

        public List<C1Command> Commands { get; } = new List<C1Command>();

        public VisualStyle VisualStyle { get; set; }

        public event EventHandler<CommandClickEventArgs> CommandClick;

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }

        /// <summary>
        /// Gives the control the menu's strip, filled from the menu's links each time it opens;
        /// null detaches the control's menu.
        /// </summary>
        public void SetC1ContextMenu(Control control, C1ContextMenu menu)
        {
            control.ContextMenuStrip = menu?.Strip;
            if (menu != null)
            {
                menu.Strip.Opening += (s, e) =>
                {
                    menu.OnPopup();
                    menu.Strip.Items.Clear();
                    Fill(menu.Strip.Items, menu, control);
                    e.Cancel = menu.Strip.Items.Count == 0;
                };
            }
        }

        private void Fill(ToolStripItemCollection items, C1CommandMenu menu, Control control)
        {
            foreach (var link in menu.CommandLinks)
            {
                var command = link.Command;
                if (!command.Visible)
                    continue;
                if (command.Text == "-")
                {
                    items.Add(new ToolStripSeparator());
                    continue;
                }
                var item = new ToolStripMenuItem(command.Text, command.Image)
                {
                    Name = command.Name,
                    Checked = command.Checked,
                    Enabled = command.Enabled
                };
                var sub = command as C1CommandMenu;
                if (sub != null && sub.CommandLinks.Count > 0)
                    Fill(item.DropDownItems, sub, control);
                else
                    item.Click += (s, e) => OnCommandClick(command, control);
                items.Add(item);
            }
        }

        private void OnCommandClick(C1Command command, Control control)
        {
            var e = new CommandClickEventArgs { Command = command };
            e.ContextInfo.Source = control;
            CommandClick?.Invoke(this, e);
        }

        public void Dispose()
        {
            s_holders.Remove(_owner);
        }
    }
}
