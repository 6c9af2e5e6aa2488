/*
 * Builds the scope panel: a split container whose fixed left side holds the four settings widgets
 * and whose right side holds the trace view. It also implements the menu actions of IScopeView.
 * Assigning ScopeController gives the controller's brick to each settings widget, makes this panel
 * the controller's view and applies user preferences. Most actions then delegate to the
 * controller. Widget visibility and the slow or fast choice are mirrored as checked states of menu
 * functions through the brick's FunctionManager, when there is one. File actions choose a path
 * through the brick's file dialog and check its extension before calling the controller.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopeGUI.Properties;

namespace ScopeGUI.View
{
    /// <summary>
    /// The scope panel that the host holds at DeviceView.TabsPanel.ScopePanel: the settings panel with the channel, trigger,
    /// settings and capture widgets, and the trace view beside it. The host's menu calls its IScopeView members.
    /// </summary>
    public class ScopeView : UserControl, IScopeView
    {
        #region Fields

        /// <summary>
        /// Export accepts these extensions, compares them with the lowercased extension of the
        /// chosen file, and builds its dialog filter from them.
        /// </summary>
        private static readonly string[] TraceFileExtensions = { Constants.TRACE_FILE_EXT_PS3TRACE, Constants.TRACE_FILE_EXT_TXT, Constants.TRACE_FILE_EXT_CSV, Constants.TRACE_FILE_EXT_ASCII, Constants.TRACE_FILE_EXT_XLS };

        // By WidgetType: Channel, Settings, Trigger, CaptureData, Trace
        private static readonly string[] WidgetFunctions = { ScopeFunctionServiceConstants.ScopeChannelService, ScopeFunctionServiceConstants.ScopeParameterSettingsService, ScopeFunctionServiceConstants.ScopeTriggerService, ScopeFunctionServiceConstants.ScopeCaptureDataService };

        /// <summary>
        /// Indexed by (int)widgetType in step with WidgetFunctions, so both arrays must keep the
        /// same order; the trace widget is kept apart in traceView.
        /// </summary>
        private readonly WidgetBase[] widgets = { new ChannelView(), new SettingsView(), new TriggerView(), new CaptureView() };
        private readonly TraceView traceView = new TraceView { Dock = DockStyle.Fill };
        private readonly SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
        private ScopeController scopeController;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeView"/> class.
        /// </summary>
        public ScopeView()
        {
            this.Size = new Size(1100, 700);
            this.Controls.Add(this.split);
            // Together with FixedPanel.Panel1, this keeps the settings side at 340 pixels while
            // the trace side takes up resizing.
            this.split.SplitterDistance = 340;
            this.split.Panel1.AutoScroll = true;
            this.split.Panel1.Controls.AddRange(new Control[] { this.widgets[3], this.widgets[1], this.widgets[2], this.widgets[0] });
            this.split.Panel2.Controls.Add(this.traceView);
        }

        /// <summary>
        /// Gets or sets the scope controller; setting it makes this panel the controller's view.
        /// </summary>
        public ScopeController ScopeController
        {
            get
            {
                return this.scopeController;
            }

            set
            {
                // The field is set before ApplyUserPreference runs, because ToggleWidget reaches
                // SetFunctionState, which reads the brick through this field.
                this.scopeController = value;
                foreach (WidgetBase widget in this.widgets)
                {
                    widget.Brick = value.Brick;
                }

                value.View = this;
                // Without saved preferences, a default UserPreference sets widget visibility but
                // leaves the splitter where it is; saved preferences restore the width as well.
                this.ApplyUserPreference(value.UserPreferenceData ?? new UserPreference(), value.UserPreferenceData != null);
                this.traceView.ForceTriggerEnabled = value.ForceTriggerSupported;
            }
        }

        #region IScopeView

        /// <inheritdoc />
        public int SettingPanelWidth
        {
            get { return this.split.SplitterDistance; }
            // Clamps between Panel1MinSize and the widest left side that still leaves
            // Panel2MinSize and the splitter. With the default minimums of 25 and a splitter width
            // of 4 on a split 1100 pixels wide, 2000 becomes 1071 and 10 becomes 25.
            set { this.split.SplitterDistance = Math.Max(this.split.Panel1MinSize, Math.Min(value, this.split.Width - this.split.Panel2MinSize - this.split.SplitterWidth)); }
        }

        /// <inheritdoc />
        public void ToggleWidget(WidgetType widgetType, bool show)
        {
            // The trace view has no entry in WidgetFunctions, so it returns early; indexing with
            // Trace would fall outside the four-entry arrays.
            if (widgetType == WidgetType.Trace)
            {
                this.traceView.Visible = show;
                return;
            }

            this.widgets[(int)widgetType].IsVisible = show;
            // Keeps the matching menu item checked exactly while the widget is visible.
            this.SetFunctionState(WidgetFunctions[(int)widgetType], show);
        }

        /// <inheritdoc />
        public void ShowTraceFull(bool show)
        {
            this.split.Panel1Collapsed = show;
        }

        /// <inheritdoc />
        public T GetWidget<T>(WidgetType widgetType)
        {
            // The cast through object lets the generic return compile; if T does not match the
            // widget's actual type, an InvalidCastException is thrown.
            return (T)(object)(widgetType == WidgetType.Trace ? (Control)this.traceView : this.widgets[(int)widgetType]);
        }

        /// <inheritdoc />
        public ITraceView GetTraceWidget()
        {
            return this.traceView;
        }

        /// <inheritdoc />
        public void ScopeTypeChanged(ScopeType scopeType)
        {
            // The scope type argument is unused; a full reload refreshes everything.
            this.ReloadData();
        }

        /// <inheritdoc />
        public void ReloadData()
        {
            // The trace view reloads first, then each settings widget, then the force-trigger
            // state and menu checks are read again from the controller.
            this.traceView.Reload();
            foreach (WidgetBase widget in this.widgets)
            {
                widget.Reload();
            }

            this.traceView.ForceTriggerEnabled = this.scopeController.ForceTriggerSupported;
            this.CheckScopeMenu();
        }

        /// <inheritdoc />
        public void ClearTraceHMI()
        {
            this.traceView.Clear();
        }

        /// <inheritdoc />
        public void AddTraceComment()
        {
            ((ChannelView)this.widgets[0]).AddComment();
        }

        /// <inheritdoc />
        public void SaveCopyTraceImage()
        {
            // A null file name saves nothing.
            string fileName = this.ChooseFile("SaveFileDialog", "Trace.png", "PNG image|*.png");
            if (fileName != null)
            {
                this.traceView.SaveImage(fileName);
            }
        }

        /// <inheritdoc />
        public void GetFftConfiguration()
        {
            this.scopeController.GetFftConfiguration();
        }

        /// <inheritdoc />
        public void OpenScopeConfiguration()
        {
            // Cleared first so that a non-null value after OpenConfig means that call set new
            // preferences, which are then applied with their panel width.
            this.scopeController.UserPreferenceData = null;
            try
            {
                this.scopeController.OpenConfig(this);
                if (this.scopeController.UserPreferenceData != null)
                {
                    this.ApplyUserPreference(this.scopeController.UserPreferenceData, true);
                }
            }
            catch (DeviceMismatchException exception)
            {
                // Each known configuration error is reported through the brick as an error and
                // followed by a full reload; any other exception propagates to the caller.
                WidgetBase.Tell(this.scopeController.Brick, "The configuration does not match the device " + exception.DeviceName + " (" + exception.UsedDevices + ").", true);
                this.ReloadData();
            }
            catch (ParameterNotFoundException exception)
            {
                WidgetBase.Tell(this.scopeController.Brick, "Parameter not found: " + exception.ParameterPath, true);
                this.ReloadData();
            }
            catch (InvalidScopeConfigFileException)
            {
                WidgetBase.Tell(this.scopeController.Brick, "The file is not a valid scope configuration.", true);
                this.ReloadData();
            }
        }

        /// <inheritdoc />
        public void SaveScopeConfiguration()
        {
            this.scopeController.SaveConfig(this);
        }

        /// <inheritdoc />
        public void ExportScopeTrace()
        {
            // Each extension gives one filter pair: its text without the first character as the
            // label and '*' plus the extension as the pattern, all joined with '|'.
            string filter = string.Join("|", Array.ConvertAll(TraceFileExtensions, e => e.Substring(1) + "|*" + e));
            string fileName = this.ChooseFile("SaveFileDialog", "Traces" + Constants.TRACE_FILE_EXT_PS3TRACE, filter);
            if (fileName == null)
            {
                return;
            }

            // A typed name can carry any extension, so it is lowercased and looked up in the list;
            // entries in the list must be lowercase to match.
            if (Array.IndexOf(TraceFileExtensions, Path.GetExtension(fileName).ToLowerInvariant()) < 0)
            {
                WidgetBase.Tell(this.scopeController.Brick, Resources.Scope_WrongExtension, true);
                return;
            }

            // Passes the root device model's DeviceLabel together with the chosen file name.
            this.scopeController.ExportTrace(this.scopeController.Brick.ServicesManager.GetService<IDeviceParameterService>().RootDeviceModel.DeviceLabel, fileName);
        }

        /// <inheritdoc />
        public void ImportScopeTrace()
        {
            string fileName = this.ChooseFile("OpenFileDialog", string.Empty, "ps3trace|*" + Constants.TRACE_FILE_EXT_PS3TRACE);
            if (fileName == null)
            {
                return;
            }

            // Import accepts only the ps3trace extension, compared ignoring case.
            if (!Constants.TRACE_FILE_EXT_PS3TRACE.Equals(Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase))
            {
                WidgetBase.Tell(this.scopeController.Brick, Resources.Scope_WrongExtension, true);
                return;
            }

            this.scopeController.ImportTrace(fileName);
        }

        /// <inheritdoc />
        public void SelectSlowScope()
        {
            this.SelectScope(ScopeType.SlowScope, this.scopeController.SlowScopeSupported);
        }

        /// <inheritdoc />
        public void SelectFastScope()
        {
            this.SelectScope(ScopeType.FastScope, this.scopeController.FastScopeSupported);
        }

        #endregion

        private void SelectScope(ScopeType scopeType, bool supported)
        {
            // An unsupported type, or the type already selected, leaves the controller unchanged.
            // The menu checks are refreshed in every case, so they match SelectedScopeType.
            if (supported && this.scopeController.SelectedScopeType != scopeType)
            {
                this.scopeController.SelectedScopeType = scopeType;
            }

            this.CheckScopeMenu();
        }

        private void CheckScopeMenu()
        {
            // At most one of the two items is checked, and neither is when the selected type is
            // something else.
            this.SetFunctionState(ScopeFunctionServiceConstants.ScopeSlowService, this.scopeController.SelectedScopeType == ScopeType.SlowScope);
            this.SetFunctionState(ScopeFunctionServiceConstants.ScopeFastService, this.scopeController.SelectedScopeType == ScopeType.FastScope);
        }

        /// <summary>
        /// The width flag decides whether the splitter position is also applied; the default
        /// preference passes false.
        /// </summary>
        private void ApplyUserPreference(UserPreference userPreference, bool width)
        {
            this.ToggleWidget(WidgetType.Channel, userPreference.ChannelVisible);
            this.ToggleWidget(WidgetType.Trigger, userPreference.TriggerVisible);
            this.ToggleWidget(WidgetType.Settings, userPreference.SettingsVisible);
            this.ToggleWidget(WidgetType.CaptureData, userPreference.CaptureVisible);
            if (width)
            {
                this.SettingPanelWidth = userPreference.SettingPanelWidth;
            }
        }

        private string ChooseFile(string dialogType, string fileName, string filter)
        {
            // Each dialog starts in the user's Desktop folder and is opened through the brick's
            // FunctionManager and Kernel.
            return Utility.GetFileOfTypeDialog(this.scopeController.Brick.FunctionManager, this.scopeController.Brick.Kernel, new FileDialogSettings(dialogType, Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName, filter, false));
        }

        private void SetFunctionState(string function, bool isChecked)
        {
            // Without a FunctionManager, no menu state is changed; otherwise the checked status is
            // sent as the text of isChecked.ToString().
            if (this.scopeController.Brick.FunctionManager != null)
            {
                this.scopeController.Brick.FunctionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions, function, "Status.checked", isChecked.ToString());
            }
        }
    }
}
