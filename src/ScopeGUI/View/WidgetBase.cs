using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ScopeGUI.Architecture;
using ScopeGUI.IView;
using ScopeGUI.Properties;
using ScopeGUI.Services;
using FMK = DD.FM;

namespace ScopeGUI.View
{
    /// <summary>
    /// Base of the scope widgets: a title, the Add, Delete and Edit buttons, the list of the selected parameters,
    /// then rows of labelled controls.
    /// </summary>
    public abstract class WidgetBase : UserControl, IWidgetBase
    {
        #region Fields

        /// <summary>
        /// The selected parameters; each item's Tag is its ParameterInfo.
        /// </summary>
        protected readonly ListView Parameters = new ListView { View = System.Windows.Forms.View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };

        /// <summary>
        /// True while the view fills its controls: their events are then ignored.
        /// </summary>
        protected bool Loading;

        private readonly Label title = new Label { Location = new Point(4, 4), AutoSize = true };
        private bool isVisible = true;
        private int bottom;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetBase"/> class.
        /// </summary>
        /// <param name="titleText">The title</param>
        /// <param name="columns">The columns of the parameter list</param>
        protected WidgetBase(string titleText, params string[] columns)
        {
            this.Width = 320;
            this.Dock = DockStyle.Top;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.title.Font = new Font(this.Font, FontStyle.Bold);
            this.TitleText = titleText;
            this.Controls.Add(this.title);
            FlowLayoutPanel buttons = this.AddRow(string.Empty, new FlowLayoutPanel { Height = 30, Left = 4 });
            buttons.Controls.Add(NewButton("Add", (s, e) => this.AddItem()));
            buttons.Controls.Add(NewButton("Delete", (s, e) => this.DeleteItem()));
            buttons.Controls.Add(NewButton("Edit", (s, e) => this.EditItem()));
            foreach (string column in columns)
            {
                this.Parameters.Columns.Add(column, 300 / columns.Length);
            }

            this.AddRow(string.Empty, this.Parameters).Height = 100;
            this.Parameters.Left = 4;
            this.Parameters.Width = this.Width - 8;
        }

        #region IWidgetBase

        /// <inheritdoc />
        public string TitleText
        {
            get { return this.title.Text; }
            set { this.title.Text = value; }
        }

        /// <inheritdoc />
        public bool IsVisible
        {
            get { return this.isVisible; }
            set { this.Visible = this.isVisible = value; }
        }

        /// <inheritdoc />
        public abstract void AddItem();

        /// <inheritdoc />
        public abstract void DeleteItem();

        /// <inheritdoc />
        public abstract void EditItem();

        #endregion

        /// <summary>
        /// Reloads the widget from its controller.
        /// </summary>
        internal abstract void Reload();

        /// <summary>
        /// Gets or sets the scope brick, through which the widget reaches the host.
        /// </summary>
        internal ScopeGUIBrick Brick { get; set; }

        /// <summary>
        /// Gets the parameter of the selected item, or null.
        /// </summary>
        protected ParameterInfo SelectedParameter
        {
            get { return this.Parameters.SelectedItems.Count > 0 ? this.Parameters.SelectedItems[0].Tag as ParameterInfo : null; }
        }

        #region Helpers

        /// <summary>
        /// Gives the caption of a parameter, as the parameter trees show it.
        /// </summary>
        internal static string Caption(ParameterInfo info)
        {
            return info.ParameterCaption(0) + (string.IsNullOrEmpty(info.ParameterCaption(1)) ? string.Empty : " : " + info.ParameterCaption(1));
        }

        /// <summary>
        /// Shows a dialog panel of the host.
        /// </summary>
        /// <returns>The panel's results when the user chose OK, otherwise null.</returns>
        internal static object[] ShowDialog(ScopeGUIBrick brick, string panelName, params object[] arguments)
        {
            object[] results = DialogService.ShowDialog(panelName, brick.Kernel, arguments);
            if (results == null)
            {
                throw new InvalidOperationException(string.Format(Resources.Exception_DialogPanelNotDefined, panelName));
            }

            object[] result = results[0] as object[];
            if (result == null || result.Length < 2 || !"OK".Equals(result[0]))
            {
                return null;
            }

            object[] chosen = new object[result.Length - 1];
            Array.Copy(result, 1, chosen, 0, chosen.Length);
            return chosen;
        }

        /// <summary>
        /// Tells the user a message through the host.
        /// </summary>
        internal static void Tell(ScopeGUIBrick brick, string message, bool error)
        {
            DialogService.DisplayMessageDialogBox(new FMK.MsgConf(error ? FMK.MsgIco.Critical : FMK.MsgIco.Information, FMK.MsgStyle.Modal, FMK.MsgBt.OK, error ? Resources.Message_Title_Error : Resources.Message_Title_Info), brick.Kernel, new List<string> { message });
        }

        /// <summary>
        /// Lets the user choose a parameter in the tree of the controller.
        /// </summary>
        /// <returns>The parameter chosen, or null.</returns>
        protected ParameterInfo ChooseParameter(TreeNode tree)
        {
            object[] chosen = ShowDialog(this.Brick, Constants.DialogPanelSelectParameter, tree);
            return chosen == null ? null : chosen[0] as ParameterInfo;
        }

        /// <summary>
        /// Tells the user that no more parameter can be taken, or that the parameter is already chosen.
        /// </summary>
        /// <param name="chosen">True when the parameter is already chosen</param>
        protected void Refuse(bool chosen = false)
        {
            Tell(this.Brick, chosen ? "The parameter is already chosen." : Resources.Exception_NoFreeChannel, false);
        }

        /// <summary>
        /// Adds a parameter chosen in the tree, when the list has room and the presenter takes it; otherwise tells the user.
        /// </summary>
        /// <param name="max">The most parameters (0: no limit)</param>
        /// <param name="tree">Gives the parameter tree</param>
        /// <param name="find">Finds a parameter of the list by path and device name</param>
        /// <param name="add">Adds the parameter; false when refused</param>
        protected void AddChosen<T>(int max, Func<TreeNode> tree, Func<string, string, T> find, Func<T, bool> add) where T : ParameterInfo
        {
            if (max > 0 && this.Parameters.Items.Count >= max)
            {
                this.Refuse();
                return;
            }

            T info = this.ChooseParameter(tree()) as T;
            if (info != null)
            {
                if (!add(info))
                {
                    this.Refuse(find(info.Path, info.DeviceName) != null);
                }

                this.Reload();
            }
        }

        /// <summary>
        /// Replaces the selected parameter by one chosen in the tree, unless the list holds that one already.
        /// </summary>
        /// <param name="tree">Gives the parameter tree</param>
        /// <param name="find">Finds a parameter of the list by path and device name</param>
        /// <param name="modify">Replaces the old parameter by the new one</param>
        protected void EditChosen<T>(Func<TreeNode> tree, Func<string, string, T> find, Func<T, T, bool> modify) where T : ParameterInfo
        {
            T old = this.SelectedParameter as T;
            T info = old == null ? null : this.ChooseParameter(tree()) as T;
            if (info != null && info != old)
            {
                if (find(info.Path, info.DeviceName) != null)
                {
                    this.Refuse(true);
                    return;
                }

                modify(old, info);
                this.Reload();
            }
        }

        /// <summary>
        /// Removes the selected parameter.
        /// </summary>
        /// <param name="remove">Removes the parameter</param>
        protected void DeleteSelected<T>(Func<T, bool> remove) where T : ParameterInfo
        {
            T info = this.SelectedParameter as T;
            if (info != null)
            {
                remove(info);
                this.Reload();
            }
        }

        /// <summary>
        /// Fills the parameter list.
        /// </summary>
        /// <param name="infos">The parameters</param>
        /// <param name="value">Gives the last column, or null</param>
        protected void FillList(IEnumerable<ParameterInfo> infos, Func<ParameterInfo, string> value)
        {
            this.Parameters.Items.Clear();
            foreach (ParameterInfo info in infos)
            {
                if (info != null)
                {
                    ListViewItem item = this.Parameters.Items.Add(Caption(info));
                    item.Tag = info;
                    item.SubItems.Add(info.DeviceName);
                    if (value != null)
                    {
                        item.SubItems.Add(value(info));
                    }
                }
            }
        }

        /// <summary>
        /// Adds a row: a label, then the control across the widget.
        /// </summary>
        protected T AddRow<T>(string text, T control) where T : Control
        {
            if (text.Length > 0)
            {
                this.Controls.Add(new Label { Text = text, Location = new Point(4, this.bottom + 4), AutoSize = true });
            }

            control.Location = new Point(text.Length > 0 ? 110 : 0, this.bottom == 0 ? 22 : this.bottom);
            control.Width = this.Width - control.Left - 4;
            control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Controls.Add(control);
            this.bottom = control.Bottom + 3;
            this.Height = this.bottom + 2;
            return control;
        }

        /// <summary>
        /// Adds a drop-down list row whose choice calls the handler (not while loading).
        /// </summary>
        protected ComboBox AddCombo(string text, string displayMember, EventHandler changed)
        {
            ComboBox combo = this.AddRow(text, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = displayMember });
            combo.SelectedIndexChanged += (s, e) =>
            {
                if (!this.Loading && combo.SelectedItem != null)
                {
                    changed(combo, e);
                }
            };
            return combo;
        }

        /// <summary>
        /// Fills a drop-down list and selects the first item that matches, or the first item.
        /// </summary>
        /// <returns>True if an item matched.</returns>
        protected static bool Fill<T>(ComboBox combo, IEnumerable<T> items, Predicate<T> match)
        {
            combo.Items.Clear();
            int selected = -1;
            foreach (T item in items)
            {
                if (selected < 0 && match(item))
                {
                    selected = combo.Items.Count;
                }

                combo.Items.Add(item);
            }

            combo.SelectedIndex = selected >= 0 ? selected : combo.Items.Count > 0 ? 0 : -1;
            return selected >= 0;
        }

        /// <summary>
        /// Creates a button.
        /// </summary>
        internal static Button NewButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        #endregion
    }
}
