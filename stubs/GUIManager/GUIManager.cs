// Stand-in for the framework's GUIManager: the host window (a menu that follows the functions' states, and slots that
// hold the bricks' panels by path), functional properties, and the dialogs the bricks ask the host to show
// (message boxes, named dialog panels, file dialogs). A test hands in its own IDialogHost that answers without a window.
namespace GUIManager.Architecture
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Architecture.Attributes;

    using DD.FM;
    using DD.FM.Architecture;

    using GUILibraryInterfaces.DialogBox;

    /// <summary>The ids under which the GUI manager serves its dialogs on the kernel's services manager.</summary>
    public static class GUIManagerServices
    {
        /// <summary>(MsgConf, IList of string lines) -> nothing.</summary>
        public const string MessageDialogBox = "DisplayMessageDialogBox";

        /// <summary>(panel name, object[] arguments) -> { object[] { "OK" or "Cancel", results... } }, or null when the panel is not defined.</summary>
        public const string DialogPanel = "ShowDialogPanel";

        /// <summary>(FileDialogSettings) -> { file name }, or { null } when cancelled.</summary>
        public const string FileDialog = "ShowFileDialog";
    }

    /// <summary>Shows the dialogs the bricks ask for.</summary>
    public interface IDialogHost
    {
        /// <summary>Shows a message.</summary>
        /// <param name="configuration">The message box configuration.</param>
        /// <param name="lines">The lines.</param>
        void ShowMessage(MsgConf configuration, IList<string> lines);

        /// <summary>Shows a named dialog panel.</summary>
        /// <param name="name">The panel name.</param>
        /// <param name="arguments">The arguments handed to the panel.</param>
        /// <returns>"OK" or "Cancel", then the panel's results; null when no such panel is defined.</returns>
        object[] ShowDialogPanel(string name, object[] arguments);

        /// <summary>Shows a file dialog.</summary>
        /// <param name="settings">The settings.</param>
        /// <returns>The file chosen, or null.</returns>
        string ShowFileDialog(FileDialogSettings settings);
    }

    /// <summary>A panel that the host shows as a dialog.</summary>
    public interface IDialogPanel
    {
        /// <summary>Hands the arguments to the panel before it is shown.</summary>
        /// <param name="arguments">The arguments.</param>
        void SetArguments(object[] arguments);

        /// <summary>Gets the results once the user chose OK.</summary>
        /// <returns>The results.</returns>
        object[] GetResults();
    }

    /// <summary>The port of the GUI manager: the controls it holds by path.</summary>
    public class GUIManagerPort : FunctionalPort
    {
        private readonly Dictionary<string, Control> controls = new Dictionary<string, Control>();

        /// <summary>Initializes a new instance of the <see cref="GUIManagerPort"/> class.</summary>
        /// <param name="owner">The owning brick.</param>
        public GUIManagerPort(IArchitectureElement owner)
            : base(owner)
        {
        }

        /// <summary>Gets the held controls, by path.</summary>
        public IDictionary<string, Control> Controls
        {
            get { return this.controls; }
        }

        /// <summary>Holds a control at a path, such as DeviceView.TabsPanel.ScopePanel.</summary>
        /// <param name="path">The path.</param>
        /// <param name="control">The control.</param>
        public void Hold(string path, Control control)
        {
            this.controls[path] = control;
        }

        /// <summary>Sets the property of that name on the control held at that path.</summary>
        /// <param name="path">The path.</param>
        /// <param name="name">The property name.</param>
        /// <param name="value">The value.</param>
        public void SetFunctionalProperty(string path, string name, object value)
        {
            Control control;
            if (!this.controls.TryGetValue(path, out control))
            {
                throw new KeyNotFoundException("No control is held at " + path);
            }

            control.GetType().GetProperty(name).SetValue(control, value);
        }

        /// <summary>Nothing to release.</summary>
        protected override void DoRelease()
        {
        }
    }

    /// <summary>The GUI manager brick: provides the GUI manager port and the functions manager, and serves the dialogs.</summary>
    public class GUIManagerBrick : Brick
    {
        /// <summary>The GUI manager port.</summary>
        public GUIManagerPort guiManagerPort;

        /// <summary>The functions manager port.</summary>
        [ProvidedPort("FunctionsManager")]
        public FunctionsManagerPort functionsManagerPort;

        private readonly IDialogHost dialogs;

        /// <summary>Initializes a new instance of the <see cref="GUIManagerBrick"/> class.</summary>
        /// <param name="dialogs">Who shows the dialogs.</param>
        public GUIManagerBrick(IDialogHost dialogs)
        {
            this.dialogs = dialogs;
            this.guiManagerPort = new GUIManagerPort(this);
            this.functionsManagerPort = new FunctionsManagerPort(this);
        }

        /// <summary>Serves the dialogs on the kernel's services manager.</summary>
        /// <param name="doc">Not used.</param>
        protected override void Loading(System.Xml.XmlDocument doc)
        {
            this.kernel.ServicesManager.RegisterService(GUIManagerServices.MessageDialogBox, a => { this.dialogs.ShowMessage((MsgConf)a[0], (IList<string>)a[1]); return new object[0]; });
            this.kernel.ServicesManager.RegisterService(GUIManagerServices.DialogPanel, a => this.dialogs.ShowDialogPanel((string)a[0], (object[])a[1]) is object[] r ? new object[] { r } : null);
            this.kernel.ServicesManager.RegisterService(GUIManagerServices.FileDialog, a => new object[] { this.dialogs.ShowFileDialog((FileDialogSettings)a[0]) });
        }
    }

    /// <summary>Shows the dialogs as windows.</summary>
    public class WindowDialogHost : IDialogHost
    {
        private readonly Dictionary<string, Func<Control>> panels = new Dictionary<string, Func<Control>>();

        /// <summary>Defines a dialog panel: a control that implements IDialogPanel.</summary>
        /// <param name="name">The panel name.</param>
        /// <param name="factory">Creates the panel.</param>
        public void DefineDialogPanel(string name, Func<Control> factory)
        {
            this.panels[name] = factory;
        }

        /// <summary>Shows a message box.</summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="lines">The lines.</param>
        public void ShowMessage(MsgConf configuration, IList<string> lines)
        {
            MessageBox.Show(string.Join(Environment.NewLine, lines), configuration.Title, MessageBoxButtons.OK, configuration.Icon == MsgIco.Critical ? MessageBoxIcon.Error : MessageBoxIcon.Information);
        }

        /// <summary>Shows a dialog panel in a window with OK and Cancel.</summary>
        /// <param name="name">The panel name.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>"OK" and the panel's results, or "Cancel"; null when the panel is not defined.</returns>
        public object[] ShowDialogPanel(string name, object[] arguments)
        {
            Func<Control> factory;
            if (!this.panels.TryGetValue(name, out factory))
            {
                return null;
            }

            Control panel = factory();
            ((IDialogPanel)panel).SetArguments(arguments);
            using (Form form = new Form { Text = name, StartPosition = FormStartPosition.CenterParent, Width = 420, Height = 420 })
            {
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                panel.Dock = DockStyle.Fill;
                form.Controls.Add(panel);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return new object[] { "Cancel" };
                }

                return new object[] { "OK" }.Concat(((IDialogPanel)panel).GetResults()).ToArray();
            }
        }

        /// <summary>Shows an open or save file dialog.</summary>
        /// <param name="settings">The settings.</param>
        /// <returns>The file chosen, or null.</returns>
        public string ShowFileDialog(FileDialogSettings settings)
        {
            using (FileDialog dialog = settings.DialogType == "SaveFileDialog" ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
            {
                dialog.InitialDirectory = settings.InitialDirectory;
                dialog.FileName = settings.FileName;
                dialog.Filter = settings.Filter;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }
    }

    /// <summary>
    /// The host window: a menu of functions that follow the functions manager's states, and the held panels in tabs.
    /// </summary>
    public class HostWindow : Form
    {
        private readonly Dictionary<string, ToolStripMenuItem> items = new Dictionary<string, ToolStripMenuItem>();
        private readonly FunctionsManagerPort functions;
        private readonly MenuStrip menu = new MenuStrip();
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        /// <summary>Initializes a new instance of the <see cref="HostWindow"/> class.</summary>
        /// <param name="functions">The functions manager whose states the menu follows.</param>
        public HostWindow(FunctionsManagerPort functions)
        {
            this.Text = "Drive commissioning";
            this.Width = 1200;
            this.Height = 800;
            this.Controls.Add(this.tabs);
            this.Controls.Add(this.menu);
            this.MainMenuStrip = this.menu;
            this.functions = functions;
            functions.FunctionStateChanged += this.OnFunctionStateChanged;
        }

        /// <summary>Adds a function to the menu.</summary>
        /// <param name="menuName">The top menu.</param>
        /// <param name="group">The function group.</param>
        /// <param name="function">The function id.</param>
        /// <param name="text">The text shown.</param>
        /// <param name="checkOnClick">Whether a click toggles its check.</param>
        /// <param name="onClick">Called on a click, with the checked state.</param>
        public void AddFunction(string menuName, string group, string function, string text, bool checkOnClick, Action<bool> onClick)
        {
            ToolStripMenuItem top = this.menu.Items.OfType<ToolStripMenuItem>().FirstOrDefault(i => i.Text == menuName);
            if (top == null)
            {
                top = new ToolStripMenuItem(menuName);
                this.menu.Items.Add(top);
            }

            ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = function, CheckOnClick = checkOnClick };
            item.Click += (s, e) => onClick(item.Checked);
            top.DropDownItems.Add(item);
            this.items[group + "." + function] = item;
            foreach (string property in new[] { "Status.enabled", "Status.checked" })
            {
                this.OnFunctionStateChanged(group, function, property, this.functions.GetFunctionState(group, function, property));
            }
        }

        /// <summary>Shows a held panel in a tab.</summary>
        /// <param name="title">The tab title.</param>
        /// <param name="panel">The panel.</param>
        public void AddPanel(string title, Control panel)
        {
            TabPage page = new TabPage(title);
            panel.Dock = DockStyle.Fill;
            page.Controls.Add(panel);
            this.tabs.TabPages.Add(page);
        }

        private void OnFunctionStateChanged(string group, string function, string property, string value)
        {
            ToolStripMenuItem item;
            bool state;
            if (this.items.TryGetValue(group + "." + function, out item) && bool.TryParse(value, out state))
            {
                if (property == "Status.enabled")
                {
                    item.Enabled = state;
                }
                else if (property == "Status.checked")
                {
                    item.Checked = state;
                }
            }
        }
    }
}
