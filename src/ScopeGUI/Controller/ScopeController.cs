/*
 * Runs the scope window. The constructor gets the device-parameter and scope-configuration
 * services from the service manager, subscribes to device-parameter changes, and creates the four
 * data holders. OnViewSet later attaches a sub-controller to each widget, and the trigger, channel
 * and trace widgets share one TraceController. The capability properties read the active scope's
 * capabilities from the device-parameter service. Saving goes through a file dialog and a
 * read-only check before Utility writes the shared configuration; opening validates the file
 * against a schema, checks device ids, and then copies sampling, settings, capture, channel,
 * trigger and preference values into that same configuration. Methods that call View directly need
 * OnViewSet to have run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopeGUI.Properties;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;
using FMK = DD.FM;


namespace ScopeGUI.Controller
{
    /// <summary>
    /// Main Controller of Scope GUI.
    /// </summary>
    public class ScopeController : Controller<IScopeView>
    {
        /// <summary>
        /// Device-parameter service. It supplies the per-scope capabilities, the root device model
        /// used to resolve parameter paths during loading, and the change event that reloads the
        /// view.
        /// </summary>
        private readonly IDeviceParameterService iDeviceParameterService;

        /// <summary>
        /// Shared scope configuration that holds slow and fast scope settings, channels, triggers
        /// and traces. OpenConfiguration writes into it, SaveConfig serializes it, and the trace
        /// methods read its trace list.
        /// </summary>
        private readonly IScopeConfiguration iScopeConfiguration;

        /// <summary>
        /// An object to down cast brick respectively
        /// </summary>
        private readonly ScopeGUIBrick scopeGUIBrick;

        /// <summary>
        /// Capture Data information
        /// </summary>
        private readonly ScopeGUI.ScopeData.CaptureData captureData;

        /// <summary>
        /// The channel data
        /// </summary>
        private readonly ScopeGUI.ScopeData.ChannelData channelData;

        /// <summary>
        /// The settings data
        /// </summary>
        private readonly ScopeGUI.ScopeData.SettingsData settingsData;

        /// <summary>
        /// Trigger Data information
        /// </summary>
        private readonly ScopeGUI.ScopeData.TriggerData triggerData;

        /// <summary>
        /// Path to schema definition file.
        /// </summary>
        private readonly String scopeConfigurationFileSchemaPath;

        /// <summary>
        /// Schema Path
        /// </summary>
        private const string _ScopeConfigSchemaPath = "Schemas/DtmFmk/DeviceDomain/ScopeGUI/ScopeConfig.xsd";

        /// <summary>
        /// Contains the selected Scope Type.
        /// </summary>
        private ScopeType selectedScopeType;

        /// <summary>
        /// Channel Controller Reference
        /// </summary>
        private ChannelController channelController;

        /// <summary>
        /// Trace Controller Reference
        /// </summary>
        private TraceController traceController;

        /// <summary>
        /// Container for User Preference Data
        /// </summary>
        private UserPreference userPreferenceData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeController" /> class.
        /// </summary>
        /// <param name="scopeGUIBrick">Scope brick object</param>
        /// <param name="servicesManager">The Services Manger</param>
        public ScopeController(ScopeGUIBrick scopeGUIBrick, ServiceManager servicesManager) : base(servicesManager)
        {

            // The brick is checked before any service lookup, because the schema path below is
            // built from its kernel.
            if (scopeGUIBrick == null)
            {
                throw new ArgumentNullException(Resources.Exception_NullArgs);
            }
            this.scopeGUIBrick = scopeGUIBrick;
            
            // The change handler is subscribed here, before any view exists, so the handler has to
            // tolerate a null View.
            iDeviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            /* Register DeviceParameterService Changed event */
            iDeviceParameterService.OnChanged += DeviceParameterService_OnChanged;

            // Holds the configuration object shared with the sub-controllers. Every load writes
            // into this instance rather than replacing it.
            this.iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
            // Each data holder receives the service manager here. OnViewSet then passes each one
            // to the matching widget controller.
            this.channelData = new ScopeGUI.ScopeData.ChannelData(servicesManager);
            this.settingsData = new ScopeGUI.ScopeData.SettingsData(servicesManager);
            this.triggerData = new ScopeGUI.ScopeData.TriggerData(servicesManager);
            this.captureData = new ScopeGUI.ScopeData.CaptureData(servicesManager);

            // The absolute schema path is the kernel's data directory joined with the relative
            // schema path. OpenConfiguration's SchemaValidator uses it on every load.
            this.scopeConfigurationFileSchemaPath = Path.Combine(scopeGUIBrick.Kernel.GetFullAbsoluteDataPath(), _ScopeConfigSchemaPath);
        }

       
        /// <summary>
        /// Reloads the view whenever device parameters change. The event can fire before OnViewSet
        /// has assigned a view, which is why View is checked for null.
        /// </summary>
        private void DeviceParameterService_OnChanged(object sender)
        {
            if (View != null)
            {
                View.ReloadData();
            }
        }

        /// <summary>
        /// Boolean to hold the availability the of fast scope
        /// </summary>
        public bool FastScopeSupported
        {
            get
            {
                // Reads the fast scope's own capabilities, whichever scope is currently active.
                return iDeviceParameterService.FastScopeCapabilities.ScopeTypeSupported;
            }
        }

        /// <summary>
        /// Boolean to hold the availability the of slow scope
        /// </summary>
        public bool SlowScopeSupported
        {
            get
            {
                // Reads the slow scope's own capabilities, whichever scope is currently active.
                return iDeviceParameterService.SlowScopeCapabilities.ScopeTypeSupported;
            }
        }

        /// <summary>
        /// Gets or sets the type of the selected scope.
        /// </summary>
        /// <value>
        /// The type of the selected scope.
        /// </value>
        public ScopeType SelectedScopeType
        {
          get
            {
                // The getter always returns the configuration's value. It also refreshes the
                // cached field, so the setter's comparison starts from what the configuration last
                // reported.
                if (selectedScopeType != iScopeConfiguration.ActiveScopeType)
                        selectedScopeType = iScopeConfiguration.ActiveScopeType;

                return iScopeConfiguration.ActiveScopeType;
            }
            set
            {
                // Assigning the type that is already cached does nothing. Otherwise the steps run
                // in order: clear the trace display, switch the service's active scope, store the
                // type in the configuration, then notify the view. By the time the view hears of
                // the change, both the service and the configuration already hold the new type.
                if (selectedScopeType != value)
                {
                    selectedScopeType = value;
                    if(View != null)
                    {
                        View.ClearTraceHMI();
                    }
                    iDeviceParameterService.SetActiveScope(selectedScopeType);

                    iScopeConfiguration.ActiveScopeType = selectedScopeType;
                    if(View != null)
                    {
                        View.ScopeTypeChanged(selectedScopeType);
                    }
                }
            }
        }

        /// <summary>
        /// Selects the slow scope
        /// </summary>
        public void SelectSlowScope()
        {
            // Forwards to the view with no null check, so this is only valid after a view has been
            // set.
            View.SelectSlowScope();
        }

        /// <summary>
        /// Selects the fast scope
        /// </summary>
        public void SelectFastScope()
        {
            // Forwards to the view with no null check, so this is only valid after a view has been
            // set.
            View.SelectFastScope();
        }

        /// <summary>
        /// Returns true, if Target device capabilities Capture.
        /// </summary>
        public bool CaptureSupported
        {
            get
            {
                // When the service reports no active capabilities, each capability property
                // returns false instead of dereferencing null.
                if (iDeviceParameterService.ActiveScopeCapabilities == null)
                    return false;
                return iDeviceParameterService.ActiveScopeCapabilities.CaptureDataSupported;
            }
        }

        /// <summary>
        /// Returns true, if forced trigger is supported by target device
        /// </summary>
        public bool ForceTriggerSupported
        {
            get
            {
                // Same null-to-false rule as CaptureSupported.
                if (iDeviceParameterService.ActiveScopeCapabilities == null)
                    return false;
                return iDeviceParameterService.ActiveScopeCapabilities.ForceTriggerSupported;
            }
        }

        /// <summary>
        /// Returns true, if TriggerDisableSupported is supported by target device
        /// </summary>
        public bool TriggerDisableSupported
        {
            get
            {
                // Same null-to-false rule as CaptureSupported.
                if (iDeviceParameterService.ActiveScopeCapabilities == null)
                    return false;
                return iDeviceParameterService.ActiveScopeCapabilities.TriggerDisableSupported;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [supported remaining recording time].
        /// </summary>
        /// <value>
        /// <c>true</c> if [supported remaining recording time]; otherwise, <c>false</c>.
        /// </value>
        public bool SupportedRemainingRecordingTime
        {
            get {
                // Same null-to-false rule as CaptureSupported.
                if (iDeviceParameterService.ActiveScopeCapabilities == null)
                    return false;
                return iDeviceParameterService.ActiveScopeCapabilities.RemainingTimeSupported;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [TraceDataPersistence].
        /// </summary>
        /// <value>
        /// <c>true</c> if [supported persist trace data]; otherwise, <c>false</c>.
        /// </value>
        public bool IsTraceDataPersistenceSupported
        {
            get
            {
                // Same null-to-false rule as CaptureSupported.
                if (iDeviceParameterService.ActiveScopeCapabilities == null)
                    return false;
                return iDeviceParameterService.ActiveScopeCapabilities.PersistTraceData;
            }
        }

        /// <summary>
        /// Gets or sets the User preference data.
        /// </summary>
        /// <value>
        /// The User preference data.
        /// </value>
        public UserPreference UserPreferenceData
        {
            // OpenConfiguration replaces this object whenever the loaded file has a ScopeConfig
            // root. If the file has no UserPreference element, the replacement holds default
            // values.
            get { return userPreferenceData; }
            set { userPreferenceData = value; }
        }

        /// <summary>
        /// Gets the scope brick, through which the views reach the host.
        /// </summary>
        public ScopeGUIBrick Brick
        {
            get { return scopeGUIBrick; }
        }

        /// <summary>
        /// Called when [view set].
        /// </summary>
        protected override void OnViewSet()
        {
            // Set Trace Control
            View.GetWidget<ICaptureView>(WidgetType.CaptureData).Presenter = new CaptureDataController(captureData, servicesManager);
            // Each widget gets its own controller built on the data holder created in the
            // constructor.
            View.GetWidget<ISettingsView>(WidgetType.Settings).Presenter = new SettingsController(settingsData, servicesManager);
            ITraceView traceView = View.GetTraceWidget();
            // A single TraceController is created here and shared. It becomes the trace view's
            // presenter, it is passed to the trigger and channel controllers, and it gets a
            // back-link to the channel controller.
            traceController = new TraceController(servicesManager);


            traceView.Presenter = traceController;

            // The trigger controller is built after traceController exists so that it receives the
            // shared instance and not null.
            View.GetWidget<ITriggerView>(WidgetType.Trigger).Presenter = new TriggerController(triggerData, traceController, servicesManager);

            IChannelView channelView = View.GetWidget<IChannelView>(WidgetType.Channel);
            // The channel controller also receives the shared trace controller.
            channelController = new ChannelController(channelData, traceController, servicesManager);
            channelView.Presenter = channelController;


            // The back-link can only be set once the channel controller exists, so the trace and
            // channel controllers end up referring to each other.
            traceController.Channel = channelController;
            // The base implementation runs last, after every widget already has its presenter.
            base.OnViewSet();
        }

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns>True, if successuful otherwise false.</returns>
        public bool SaveConfig(IWin32Window owner)
        {
            // The owner window is used only as a flag. When one is given, isModal is passed on as
            // isHMILoaded, so widget visibility and panel width are saved only for calls that
            // supply an owner.
            var isModal = owner != null;
            // The save dialog opens on the desktop with the untitled default name and the
            // scope-config file filter.
            string selectedScopesetting = Utility.GetFileOfTypeDialog(scopeGUIBrick.functionManager, scopeGUIBrick.Kernel, new GUILibraryInterfaces.DialogBox.FileDialogSettings("SaveFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Resources.Setting_Untitled_FileName, Resources.ScopeConfig_FileFilter, false));

            // If the dialog returns null, no file was selected; that counts as success and nothing
            // is written.
            return selectedScopesetting == null || SaveConfig(selectedScopesetting, isModal);
        }

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// True, if successuful otherwise false.
        /// </returns>
        public bool SaveConfig(IWin32Window owner, ref string fileName)
        {
            // Same as the overload above, except the chosen path is also returned through
            // fileName.
            var isModal = owner != null;

            string selectedScopesetting = Utility.GetFileOfTypeDialog(scopeGUIBrick.functionManager, scopeGUIBrick.Kernel, new GUILibraryInterfaces.DialogBox.FileDialogSettings("SaveFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Resources.Setting_Untitled_FileName, Resources.ScopeConfig_FileFilter, false));
            if (selectedScopesetting != null)
            {
                // fileName is overwritten only when a file was chosen. Otherwise the caller's
                // value stays as it was and true is returned.
                fileName = selectedScopesetting;
                return SaveConfig(selectedScopesetting, isModal);
            }

            return true;
        }

        /// <summary>
        /// Saves the configuration in the given file path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// True, if success else false.
        /// </returns>
        public bool SaveConfiguration(string fileName)
        {
            // Non-interactive save. Because isHMILoaded is false, a default UserPreference is
            // written and the view is never touched.
            return SaveConfig(fileName, false);
        }


        /// <summary>
        /// Saves the configuration in the given file path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="isHMILoaded">Whether the HMI is loaded.</param>
        /// <returns>
        /// True, if success else false.
        /// </returns>
        public bool SaveConfig(string fileName, bool isHMILoaded)
        {
            // A null or empty name returns false before any widget or file access.
            if (string.IsNullOrEmpty(fileName))
                return false;

            var userPreference = new UserPreference();
            // Widget state is read only when the HMI is loaded. Otherwise the new UserPreference
            // keeps its default values.
            if (isHMILoaded)
            {
                // save user preferences
                userPreference.CaptureVisible = View.GetWidget<ICaptureView>(WidgetType.CaptureData).IsVisible;
                userPreference.TriggerVisible = View.GetWidget<ITriggerView>(WidgetType.Trigger).IsVisible;
                userPreference.ChannelVisible = View.GetWidget<IChannelView>(WidgetType.Channel).IsVisible;
                userPreference.SettingsVisible = View.GetWidget<ISettingsView>(WidgetType.Settings).IsVisible;
                userPreference.SettingPanelWidth = View.SettingPanelWidth;
            }

            // The helper receives fileName by ref and may change it; every later step uses the
            // possibly changed name. Element 0 of the result is read as a bool flag and element 1
            // as status text.
            object[] readOnlyCheck = Utility.IsFileOpenOrReadOnly(ref fileName);
            string readOnlyStatus = (string)readOnlyCheck[1];
            // The save is blocked only when the file already exists and the helper flags it. The
            // user then sees a modal critical error with the status text after a newline, and
            // false is returned; a path that does not exist yet is saved normally.
            if (System.IO.File.Exists(fileName) && (bool)readOnlyCheck[0])
            {
                var message = new List<string>();
                message.Add(Resources.Exception_SaveConfig_Failed + "\n" + readOnlyStatus);
                DialogService.DisplayMessageDialogBox(new FMK.MsgConf(FMK.MsgIco.Critical, FMK.MsgStyle.Modal, FMK.MsgBt.OK, Resources.Message_Title_Error), scopeGUIBrick.Kernel, message);
                return false;
            }

            // Writing the file is left to Utility, and its result becomes this method's result.
            return Utility.SaveScopeConfiguration(iScopeConfiguration, fileName, userPreference);

        }

        /// <summary>
        /// Opens the Scope configuration.
        /// </summary>
        /// <param name="ownerWindow">The owner window.</param>
        /// <returns>
        /// True, if config opened successfully.
        /// </returns>
        public bool OpenConfig(IWin32Window ownerWindow)
        {
            // As with saving, the presence of an owner window decides whether the HMI is refreshed
            // after loading.
            var isModal = ownerWindow != null;

            // The open dialog starts on the desktop with no default file name and the scope-config
            // filter.
            string openScopeConfigPath = Utility.GetFileOfTypeDialog(scopeGUIBrick.functionManager, scopeGUIBrick.Kernel, new GUILibraryInterfaces.DialogBox.FileDialogSettings("OpenFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "", Resources.ScopeConfig_FileFilter, false));

            // If the dialog returns null, no file was selected; that counts as success and nothing
            // is loaded.
            return openScopeConfigPath == null || OpenConfig(openScopeConfigPath, isModal);
        }

        /// <summary>
        /// Opens the Scope configuration in the given file path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="updateHMI">Whether the HMI is reloaded.</param>
        /// <returns>True, if operation success else false</returns>
        public bool OpenConfig(string fileName, bool updateHMI)
        {

            
            // OpenConfiguration can throw DeviceMismatchException, ParameterNotFoundException or
            // InvalidScopeConfigFileException. Any of these leaves this method immediately, so
            // neither the reload nor ConfigureScopeService runs.
            var result = OpenConfiguration(fileName);

            // The view is reloaded only when a refresh was requested and the load returned true.
            if (updateHMI && result)
            {
                View.ReloadData();
                
                // Keep-trace reconfiguration runs after the reload, so the view already shows the
                // new settings when it happens.
                if (iScopeConfiguration.KeepTrace)
                {
                    iScopeConfiguration.ReconfigureKeepTrace();
                }
            }

            // Runs after every load that does not throw, including one that returned false and one
            // that skipped the HMI refresh.
            ConfigureScopeService();
            return result;
        }


        /// <summary>
        /// Opens the configuration from the given file path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        ///   true, on success otherwise false.
        /// </returns>
        public bool OpenConfiguration(string fileName)
        {
            // A null, empty or missing path returns false without throwing. Any other failure
            // during loading is reported by an exception.
            if (string.IsNullOrEmpty(fileName))
                return false;

            if (!System.IO.File.Exists(fileName))
                return false;

            try
            {
                // Schema validation comes before anything is parsed or written. A true result from
                // Validate means errors were found, and the exception it triggers is converted by
                // the catch below.
                var validator = new SchemaValidator(fileName, this.scopeConfigurationFileSchemaPath);
                var errors = validator.Validate();

                if (errors)
                    throw new InvalidScopeConfigFileException();

                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, loading the document does not fetch external resources such as
                // DTDs or external entities.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(fileName);

                // If the root element is not ScopeConfig, all device checks and value loading are
                // skipped. The trace reset and ClearTraceHMI below still run, and true is
                // returned.
                XmlNode mainNode = xmlDocument.SelectSingleNode("ScopeConfig");
                if (mainNode != null)
                {
                    // Device Mismatch Check
                    if (!iScopeConfiguration.DtmId.Equals(mainNode["DtmId"].Attributes["value"].Value))
                    {
                        // The file's DtmId must equal the configuration's DtmId (ordinal string
                        // comparison). A mismatch raises an exception that carries the current id
                        // and the current device list.
                        throw new DeviceMismatchException(iScopeConfiguration.DtmId, iScopeConfiguration.UsedDevices);
                    }

                    //Loaded Devices
                    var usedDeviceIds = new List<string>(iScopeConfiguration.UsedDevices.Split(','));
                    // Every device id in the file must appear in the current comma-separated list;
                    // current devices that the file does not mention are allowed. For example,
                    // with a current list of "A,B,C", a file list of "A,C" passes and "A,D" fails
                    // on D. Items are not trimmed, so " C" would not match "C".
                    var scopeDeviceIds = mainNode["UsedDevices"].Attributes["value"].Value.Split(',');
                    bool allDevicesFound = true;

                    foreach (var scopeDeviceId in scopeDeviceIds)
                    {
                        if (usedDeviceIds.Contains(scopeDeviceId) == false)
                            allDevicesFound = false;
                    }
                    if (allDevicesFound == false)
                        throw new DeviceMismatchException(iScopeConfiguration.DtmId, iScopeConfiguration.UsedDevices);

                    // Once the check passes, the configuration's device list is replaced by the
                    // file's list. In the example above, "A,B,C" becomes "A,C".
                    iScopeConfiguration.UsedDevices = mainNode["UsedDevices"].Attributes["value"].Value;

                    // Enum.Parse throws on an unknown name, which surfaces as
                    // InvalidScopeConfigFileException. The field is assigned directly, bypassing
                    // the property setter, so neither ScopeTypeChanged nor the trace clear in the
                    // setter runs here.
                    selectedScopeType = (ScopeType)Enum.Parse(typeof(ScopeType), mainNode["SelectedScopeType"].Attributes["value"].Value);
                    iScopeConfiguration.ActiveScopeType = selectedScopeType;
                    // The service's active scope is switched before the channel preferences below
                    // index ActiveScope, so those entries apply to the scope named in the file.
                    iDeviceParameterService.SetActiveScope(selectedScopeType);

                    // Only the listed child names are read; any other element is ignored. A
                    // missing SlowScope element makes the indexer return null, and the resulting
                    // exception is reported as an invalid file.
                    foreach (XmlNode node in mainNode["SlowScope"].ChildNodes)
                    {
                        switch (node.Name)
                        {
                            case "Sampling":
                                GetSampling(iScopeConfiguration.SlowScope.Sampling, node, ScopeType.SlowScope);
                                break;
                            case "ParametersSetting":
                                GetSettingsData(iScopeConfiguration.SlowScope.SettingsData, node);
                                break;
                            case "CaptureData":
                                GetCaptureData(iScopeConfiguration.SlowScope.Capture, node);
                                break;
                            case "SlowChannels":
                                // Channel properties are reset before the channel elements are
                                // read, so values left from the previous configuration do not
                                // survive in the entries the file describes.
                                iScopeConfiguration.ReInitializeChannelProperties(ScopeType.SlowScope);
                                GetChannels(iScopeConfiguration.SlowScope.Channels, node, ScopeType.SlowScope);
                                break;
                            case "SlowTriggers":
                                GetTriggers(iScopeConfiguration.SlowScope.Triggers, node, ScopeType.SlowScope);
                                break;
                        }
                    }

                    // The fast scope section follows the same pattern as the slow one, using the
                    // fast element names.
                    foreach (XmlNode node in mainNode["FastScope"].ChildNodes)
                    {
                        switch (node.Name)
                        {
                            case "Sampling":
                                GetSampling(iScopeConfiguration.FastScope.Sampling, node, ScopeType.FastScope);
                                break;
                            case "ParametersSetting":
                                GetSettingsData(iScopeConfiguration.FastScope.SettingsData, node);
                                break;
                            case "CaptureData":
                                GetCaptureData(iScopeConfiguration.FastScope.Capture, node);
                                break;
                            case "FastChannels":
                                // Same reset-then-read order as the slow channels.
                                iScopeConfiguration.ReInitializeChannelProperties(ScopeType.FastScope);
                                GetChannels(iScopeConfiguration.FastScope.Channels, node, ScopeType.FastScope);
                                break;
                            case "FastTriggers":
                                GetTriggers(iScopeConfiguration.FastScope.Triggers, node, ScopeType.FastScope);
                                break;
                        }
                    }

                    // The defaults stay in place when the file has no UserPreference element.
                    // Either way, this object replaces userPreferenceData below.
                    var userPreferences = new UserPreference();
                    XmlNode userPreferenceNode = mainNode["UserPreference"];
                    if (userPreferenceNode != null)
                    {
                        foreach (XmlNode node in userPreferenceNode)
                        {
                            switch (node.Name)
                            {

                                case "SettingPanel":
                                    // The width is parsed with GetInt, so unparsable text gives a
                                    // width of 0.
                                    userPreferences.SettingPanelWidth = GetInt(node.Attributes["Width"].Value);
                                    break;
                                case "Channels":
                                    userPreferences.ChannelVisible = GetBoolean(node.Attributes["Visible"].Value);
                                    // Channel preference entries are matched to the active scope's
                                    // channels by position alone, not by name or id.
                                    int channelIndex = 0;
                                    foreach (XmlNode channelNode in node)
                                    {
                                        // For a channel with no parameter, the enabled flag and
                                        // color are skipped, but the index still advances so that
                                        // later entries stay aligned with their channels.
                                        if (iScopeConfiguration.ActiveScope.Channels[channelIndex].ChannelParamInfo != null)
                                        {
                                            iScopeConfiguration.ActiveScope.Channels[channelIndex].ChannelParamInfo.ChannelEnabled = GetBoolean(channelNode.Attributes["Enabled"].Value);
                                            

                                            // The color is stored as a packed ARGB integer. Text
                                            // that cannot be parsed gives 0, which Color.FromArgb
                                            // turns into fully transparent black.
                                            iScopeConfiguration.ActiveScope.Channels[channelIndex].ChannelParamInfo.ChannelColor = Color.FromArgb(GetInt(channelNode.Attributes["Color"].Value));
                                        }
                                        channelIndex++;
                                    }
                                    break;
                                case "Trigger":
                                    userPreferences.TriggerVisible = GetBoolean(node.Attributes["Visible"].Value);
                                    break;
                                case "ParametersSetting":
                                    userPreferences.SettingsVisible = GetBoolean(node.Attributes["Visible"].Value);
                                    break;
                                case "Capture":
                                    userPreferences.CaptureVisible = GetBoolean(node.Attributes["Visible"].Value);
                                    break;
                            }
                        }
                    }
                    // The field changes only after the whole preference section has been read.
                    this.userPreferenceData = userPreferences;
                }

                // After any successful parse, each channel link's ActiveTrace is reset to 0. As a
                // result, HasTrace returns false until new traces are recorded.
                foreach (var channel in iScopeConfiguration.ChannelLinkList)
                {
                    if (channel != null)
                    {
                        channel.ActiveTrace = 0;
                    }
                }

                // Every trace is marked Free. GetFftConfiguration skips Free traces, so loaded
                // settings never re-transform old trace data.
                foreach (var trace in iScopeConfiguration.TraceDataList)
                {
                    if (trace != null)
                    {
                        trace.Type = TraceType.Free;
                    }
                }

                // View is not checked for null here. Without a view, the resulting exception is
                // reported as an invalid file.
                View.ClearTraceHMI();
                
            }
            catch (DeviceMismatchException)
            {
                // A device mismatch is rethrown unchanged, so callers can tell it apart from a
                // malformed file.
                throw;
            }
            catch (Exception exception) when (!(exception is ParameterNotFoundException))
            {
                // The filter lets ParameterNotFoundException pass through with its path. Every
                // other failure (XML errors, missing elements, enum parsing, index errors, schema
                // failures) becomes a new InvalidScopeConfigFileException with no inner exception
                // attached.
                throw new InvalidScopeConfigFileException();
            }
            return true;
        }

        /// <summary>
        /// Parses with the current culture. Text that cannot be parsed yields 0, for example "abc"
        /// gives 0, and no exception is raised.
        /// </summary>
        private static Int32 GetInt(String value)
        {
            Int32.TryParse(value, out var result);
            return result;
        }

        /// <summary>
        /// Slow and fast trigger element names are sent to the same two routines. The scopeType
        /// argument decides which device-model branch parameter paths are resolved against, and
        /// unknown child names are ignored.
        /// </summary>
        private void GetTriggers(Triggers triggers, XmlNode node, ScopeType scopeType)
        {
            foreach (XmlNode triggerNode in node)
            {
                switch (triggerNode.Name)
                {
                    case "SelectedDisplay":
                        // The display type goes through Enum.Parse, which is case-sensitive and
                        // throws on an unknown name.
                        triggers.SelectedDisplay = (TriggerType)GetEnumValue(typeof(TriggerType), triggerNode.Attributes["value"].Value);
                        break;
                    case "SlowExpertTriggers":
                        GetExpertTrigger(triggers.Expert, triggerNode, scopeType);
                        break;
                    case "SlowStandardTriggers":
                        GetStandardTrigger(triggers.Standard, triggerNode, scopeType);
                        break;
                    case "FastExpertTriggers":
                        GetExpertTrigger(triggers.Expert, triggerNode, scopeType);
                        break;
                    case "FastStandardTriggers":
                        GetStandardTrigger(triggers.Standard, triggerNode, scopeType);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the expert trigger. Element names ending in 1 map to TriggerList[0] and those
        /// ending in 2 map to TriggerList[1], with slow and fast names treated the same. Inside
        /// each trigger, any child other than delay or filter is taken as a condition.
        /// </summary>
        private void GetExpertTrigger(StandardExpertTrigger standardExpertTrigger, XmlNode triggerNode, ScopeType scopeType)
        {
            foreach (XmlNode node in triggerNode)
            {
                switch (node.Name)
                {
                    case "SelectedMode":
                        // The mode is matched without regard to case. When no entry matches, Mode
                        // is set to null rather than left unchanged.
                        standardExpertTrigger.Mode = GetEnumDataObject(iScopeConfiguration.FmkTriggerModeList, node.Attributes["value"].Value);
                        break;

                    case "SlowExpertTrigger1":
                        foreach (XmlNode trigger in node)
                        {
                            switch (trigger.Name)
                            {
                                case "SelectedDelay":
                                    // Parsed with the current culture, so a decimal separator that
                                    // culture does not accept gives 0.
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                default:
                                    // The element name itself is the condition id. If the trigger
                                    // has no condition with that id, AddCondition throws and the
                                    // load fails.
                                    AddCondition(trigger.Name, trigger, standardExpertTrigger.TriggerList[0], scopeType);
                                    break;
                            }
                        }
                        break;

                    // Same handling as trigger 1, but aimed at the second list entry.
                    case "SlowExpertTrigger2":
                        foreach (XmlNode trigger in node)
                        {
                            switch (trigger.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                default:
                                    AddCondition(trigger.Name, trigger, standardExpertTrigger.TriggerList[1], scopeType);
                                    break;
                            }
                        }
                        break;

                    // Fast variant of trigger 1, also written to TriggerList[0].
                    case "FastExpertTrigger1":
                        foreach (XmlNode trigger in node)
                        {
                            switch (trigger.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                default:
                                    AddCondition(trigger.Name, trigger, standardExpertTrigger.TriggerList[0], scopeType);
                                    break;
                            }
                        }
                        break;

                    // Fast variant of trigger 2, also written to TriggerList[1].
                    case "FastExpertTrigger2":
                        foreach (XmlNode trigger in node)
                        {
                            switch (trigger.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                default:
                                    AddCondition(trigger.Name, trigger, standardExpertTrigger.TriggerList[1], scopeType);
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Mirrors GetExpertTrigger element for element, writing into the standard trigger's mode
        /// and two-entry list.
        /// </summary>
        private void GetStandardTrigger(StandardExpertTrigger standardExpertTrigger, XmlNode triggerNode, ScopeType scopeType)
        {
            foreach (XmlNode node in triggerNode)
            {
                switch (node.Name)
                {
                    case "SelectedMode":
                        // Looked up the same way as the expert mode, so an unmatched value sets
                        // Mode to null.
                        standardExpertTrigger.Mode = GetEnumDataObject(iScopeConfiguration.FmkTriggerModeList, node.Attributes["value"].Value);
                        break;

                    case "SlowStandardTrigger1":
                        foreach (XmlNode trigger in node)
                        {
                            switch (trigger.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                default:
                                    AddCondition(trigger.Name, trigger, standardExpertTrigger.TriggerList[0], scopeType);
                                    break;
                            }
                        }
                        break;

                    case "SlowStandardTrigger2":
                        foreach (XmlNode trigger in node)
                        {
                            switch (trigger.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                default:
                                    AddCondition(trigger.Name, trigger, standardExpertTrigger.TriggerList[1], scopeType);
                                    break;
                            }
                        }
                        break;

                    case "FastStandardTrigger1":
                        foreach (XmlNode trigger in node)
                        {
                            switch (trigger.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                default:
                                    AddCondition(trigger.Name, trigger, standardExpertTrigger.TriggerList[0], scopeType);
                                    break;
                            }
                        }
                        break;

                    case "FastStandardTrigger2":
                        foreach (XmlNode trigger in node)
                        {
                            switch (trigger.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(trigger.Attributes["value"].Value);
                                    break;
                                default:
                                    AddCondition(trigger.Name, trigger, standardExpertTrigger.TriggerList[1], scopeType);
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Applies one condition element to the condition whose Id matches the element name.
        /// Children are handled in document order, and that order matters: the ParameterPath branch
        /// reads ParameterDeviceName, so the device name has to appear first. If it does not, the
        /// branch sees whatever device name the condition already held.
        /// </summary>
        private void AddCondition(string conditionId, XmlNode conditionElement, ScopeGUI.Architecture.ScopeModel.TriggerData trigger, ScopeType scopeType)
        {
            TriggerCondition triggerCondition = GetTriggerCondition(conditionId, trigger);
            if (triggerCondition == null)
                throw new InvalidScopeConfigFileException();

            foreach (XmlNode conditionNode in conditionElement)
            {
                switch (conditionNode.Name)
                {
                    case "ParameterDeviceName":
                        // Stored as given. Its only effect on loading is through the ParameterPath
                        // check that follows it.
                        triggerCondition.ParameterDeviceName = conditionNode.Attributes["value"].Value;
                        break;
                    case "ParameterPath":
                        triggerCondition.ParameterPath = conditionNode.Attributes["value"].Value;

                        // If the path or the device name is empty, the lookup is skipped and any
                        // existing TriggerParameter stays as it was.
                        if (string.IsNullOrEmpty(triggerCondition.ParameterPath) || string.IsNullOrEmpty(triggerCondition.ParameterDeviceName))
                            break;

                        // The parameter is resolved in the current root device model, within the
                        // branch for the given scope type.
                        var param = Utility.GetParameterInfoFromDeviceModel<TriggerParameterInfo>(iDeviceParameterService.RootDeviceModel, scopeType,
                            triggerCondition.ParameterDeviceName, triggerCondition.ParameterPath);

                       
                        // A resolved parameter is wrapped in a new TriggerParameterInfo built from
                        // its id, parameter, mapping and device name. An unresolved path throws
                        // ParameterNotFoundException, which passes through OpenConfiguration's
                        // filter unchanged.
                        if (param != null)
                        {
                            TriggerParameterInfo paramInfo = new TriggerParameterInfo(param.Id,param.Parameter,param.ScopeMapping);
                            paramInfo.DeviceName = param.DeviceName;
                            triggerCondition.TriggerParameter = paramInfo;
                        }
                        else
                            throw new ParameterNotFoundException(triggerCondition.ParameterPath);
                        break;
                    case "Selected":
                        // Text that cannot be parsed as a bool disables the condition.
                        triggerCondition.Enabled = GetBoolean(conditionNode.Attributes["value"].Value);
                        break;
                    case "Type":
                        // When no type entry matches, Type becomes null.
                        triggerCondition.Type = GetEnumDataObject(iScopeConfiguration.FmkTriggerConditionTypeList, conditionNode.Attributes["value"].Value);
                        break;
                    case "LinkedWithCondition":
                        // The link type is set only when link options exist and the value is
                        // non-empty. Otherwise the previous LinkType is kept.
                        if (iScopeConfiguration.FmkTriggerMultiConditionLinksList.Count != 0 && !string.IsNullOrEmpty(conditionNode.Attributes["value"].Value))
                            triggerCondition.LinkType = GetEnumDataObject(iScopeConfiguration.FmkTriggerMultiConditionLinksList, conditionNode.Attributes["value"].Value);
                        break;
                    case "Value1":
                        // Both comparison values are kept as raw strings. Nothing here parses or
                        // range-checks them.
                        triggerCondition.Value1 = conditionNode.Attributes["value"].Value;
                        break;
                    case "Value2":
                        triggerCondition.Value2 = conditionNode.Attributes["value"].Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the first condition whose Id equals the element name (ordinal, case-sensitive),
        /// or null when there is none.
        /// </summary>
        private TriggerCondition GetTriggerCondition(string conditionId, ScopeGUI.Architecture.ScopeModel.TriggerData trigger)
        {
            foreach (TriggerCondition triggerCondition in trigger.Conditions)
            {
                if (triggerCondition.Id.Equals(conditionId))
                    return triggerCondition;
            }
            return null;
        }

        private object GetEnumValue(Type type, string value)
        {
            // Case-sensitive parse. An unknown name throws, which OpenConfiguration reports as an
            // invalid file.
            return Enum.Parse(type, value);
        }

        /// <summary>
        /// Fills channel slots by position, one element per slot. A non-empty path is resolved and
        /// stored with its device name; an empty path clears the slot's parameter. For example,
        /// elements with paths "", "P1", "" clear slot 0, set slot 1 and clear slot 2.
        /// </summary>
        private void GetChannels(List<ChannelInfo> list, XmlNode nodes, ScopeType scopeType)
        {
            var index = 0;
            foreach (XmlNode node in nodes)
            {
                // Both attributes must be present. A missing one makes Attributes return null,
                // which is reported as an invalid file.
                var paramPath = node.Attributes["ParameterPath"].Value;
                var deviceName = node.Attributes["ParameterDeviceName"].Value;
                if (!string.IsNullOrEmpty(paramPath))
                {
                    var param = Utility.GetParameterInfoFromDeviceModel<ChannelParameterInfo>(iDeviceParameterService.RootDeviceModel, scopeType, deviceName, paramPath);
                    // An unresolvable path throws ParameterNotFoundException instead of leaving
                    // the slot empty.
                    if (param != null)
                    {
                        list[index].DeviceName = deviceName;
                        list[index].ParameterPath = paramPath;
                        list[index].ChannelParamInfo = param;
                    }
                    else
                        throw new ParameterNotFoundException(paramPath);

                    index++;
                }
                else
                {
                    // An empty path clears only the parameter info; the slot's DeviceName and
                    // ParameterPath are not changed.
                    list[index].ChannelParamInfo = null;
                    index++;
                }
            }
        }

        /// <summary>
        /// Copies capture settings. The parameter lists and values are stored exactly as they
        /// appear in the file, and only the enable flag is parsed.
        /// </summary>
        private void GetCaptureData(ScopeGUI.Architecture.ScopeModel.CaptureData capture, XmlNode nodes)
        {
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    case "CaptureDataEnable":
                        // Anything other than a parseable bool disables capture.
                        capture.CaptureEnable = GetBoolean(node.Attributes["value"].Value);
                        break;
                    case "ParameterDeviceNamesList":
                        capture.ModelParameterDeviceNamesList = node.Attributes["value"].Value;
                        break;
                    case "ParametersList":
                        capture.ModelParametersList = node.Attributes["value"].Value;
                        break;
                    case "ParametersValues":
                        capture.ModelParametersValues = node.Attributes["value"].Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the parameter-settings lists and values as raw strings, with no parsing or
        /// checks.
        /// </summary>
        private void GetSettingsData(ScopeParameterSettingsData scopeParameterSettingsData, XmlNode nodes)
        {
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    case "ParameterDeviceNamesList":
                        scopeParameterSettingsData.ModelParameterDeviceNamesList = node.Attributes["value"].Value;
                        break;
                    case "ParametersList":
                        scopeParameterSettingsData.ModelParametersList = node.Attributes["value"].Value;
                        break;
                    case "ParametersValues":
                        scopeParameterSettingsData.ModelParametersValues = node.Attributes["value"].Value;
                        break;

                }
            }
        }

        /// <summary>
        /// Reads duration and rate as doubles, where unparsable text gives 0, and keeps the preset
        /// rate as a string.
        /// </summary>
        private void GetSampling(SamplingData samplingData, XmlNode nodes, ScopeType scopeType)
        {
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    case "SelectedDuration":
                        samplingData.Duration = GetDouble(node.Attributes["value"].Value);
                        break;

                    case "SelectedRate":
                        samplingData.Rate = GetDouble(node.Attributes["value"].Value);
                        break;

                    case "SelectedPresetRate":
                        samplingData.PresetRate = node.Attributes["value"].Value;
                        break;
                }
            }
        }

        /// <summary>
        /// bool.TryParse ignores case and surrounding whitespace, so " TRUE " gives true. Any other
        /// text gives false without throwing.
        /// </summary>
        private static bool GetBoolean(string value)
        {
            bool.TryParse(value, out var result);
            return result;
        }

        /// <summary>
        /// Parses with the current culture; text that cannot be parsed gives 0 without throwing.
        /// </summary>
        private static double GetDouble(string value)
        {
            double.TryParse(value, out var result);
            return result;
        }

        /// <summary>
        /// Returns the first entry whose Id matches the value, ignoring case with invariant
        /// culture, so "rising" matches "Rising". Returns null when nothing matches.
        /// </summary>
        private EnumDataObject GetEnumDataObject(IEnumerable<EnumDataObject> list, string value)
        {
            EnumDataObject result = null;
            foreach (EnumDataObject enumDataObject in list)
            {
                if (enumDataObject.Id.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = enumDataObject;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Imports the Trace
        /// </summary>
        /// <param name="fileName"> TraceExport Trace file name</param>
        /// <returns>If import trace is succesfully returns true otherwise returns false</returns>
        public bool ImportTrace(string fileName)
        {
            // Importing is handled entirely by the configuration service, and its result is passed
            // straight back.
            return this.iScopeConfiguration.ImportTrace(fileName);
        }

        /// <summary>
        /// Set the TraceDataPersistence State
        /// </summary>
        /// <param name="state">State</param>
        public void SetTraceDataPersistence(bool state)
        {
            // Forwards the flag to the configuration service.
            this.iScopeConfiguration.SetTraceDataPersistenceState(state);
        }

        /// <summary>
        /// Exports the trace.
        /// </summary>
        /// <param name="domainId">Domain Id</param>
        /// <param name="fileName">Name of the file.</param>
        public void ExportTrace(string domainId, string fileName)
        {
            // Takes the configuration from the service manager and reads the DtmId, device list
            // and trace list from it.
            IScopeConfiguration scopeConfiguration = servicesManager.GetService<IScopeConfiguration>();

            // Uses the same read-only guard as SaveConfig, including the possible change to
            // fileName. Because this method returns void, the only sign of a blocked export is the
            // error dialog.
            object[] readOnlyCheck = Utility.IsFileOpenOrReadOnly(ref fileName);
            string readOnlyStatus = (string)readOnlyCheck[1];
            if (System.IO.File.Exists(fileName) && (bool)readOnlyCheck[0])
            {
                var message = new List<string>();
                message.Add(Resources.Exception_SaveTraces_Failed + "\n" + readOnlyStatus);
                DialogService.DisplayMessageDialogBox(new FMK.MsgConf(FMK.MsgIco.Critical, FMK.MsgStyle.Modal, FMK.MsgBt.OK, Resources.Message_Title_Error), scopeGUIBrick.Kernel, message);
                return;
            }
            // Writes the domain id, the DtmId, the used-device list and every trace to the file.
            ExportTraceData.WriteFile(domainId, scopeConfiguration.DtmId, scopeConfiguration.UsedDevices, scopeConfiguration.TraceDataList, fileName);
        }

        /// <summary>
        /// Shows the FFT configuration dialog and applies the chosen settings.
        /// </summary>
        public void GetFftConfiguration()
        {
            // The dialog edits a new FftSettings built from the current settings. The
            // configuration changes only after the checks below pass.
            IScopeConfiguration scopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
            FftSettings tempSettings = new FftSettings(scopeConfiguration.FftSetting);
            object[] results = DialogService.ShowDialog("FftConfiguration", scopeGUIBrick.Kernel, new object[] { tempSettings });
            // A null result means the dialog panel is not defined, and this is raised as
            // InvalidOperationException.
            if (results == null)
            {
                throw new InvalidOperationException(string.Format(Resources.Exception_DialogPanelNotDefined, "FftConfiguration"));
            }
            // results[0] is expected to be an object array holding "OK" at index 0 and the new
            // settings at index 1. Any other shape returns without changing anything.
            object[] result = results[0] as object[];
            if (result == null)
                return;
            // An empty result, or anything other than "OK", is treated as a cancel.
            if (result.Length == 0 || !((string)result[0]).Equals("OK"))
                return;

            // If the returned settings compare equal to the current ones using ==, nothing is
            // applied or recomputed.
            if (scopeConfiguration.FftSetting == (FftSettings)result[1])
                return;

            scopeConfiguration.FftSetting = (FftSettings)result[1];
            // Traces are recomputed only while the FFT display is active and a trace controller
            // exists, meaning after OnViewSet. Each trace that is not Free gets the transform
            // again and is pushed to the view, and the axes are then rescaled.
            if (scopeConfiguration.ActiveDisplayType == TraceDisplayType.FFT && traceController != null)
            {
                traceController.View.ClearDataPoints();
                foreach (ScopeGUI.Architecture.ScopeModel.TraceData trace in iScopeConfiguration.TraceDataList)
                {
                    if (trace.Type != TraceType.Free)
                    {
                        trace.ApplyFFT();
                        traceController.View.UpdateTraceData(trace.Id, trace.Data);
                    }
                }
                traceController.View.AutoScale();
            }
        }

        /// <summary>
        /// Reloads the scope hmi.
        /// </summary>
        public void ReloadScopeHmi()
        {
            // Same null-guarded reload as the device-parameter change handler.
            if (View != null)
            {
                View.ReloadData();
            }
        }

        /// <summary>
        /// Returns whether the scope has trace
        /// </summary>
        public bool HasTrace {
            get
            {
                // True when at least one channel link has an active trace and its first trace has
                // data. For example, links with ActiveTrace 0 and 2, where the second link's first
                // trace holds 5 points, give true. The loop checks every link with no early exit.
                var traceAvailable = false;

                var channelDataList = servicesManager.GetService<IScopeConfiguration>().ChannelLinkList;
                foreach (var item in channelDataList)
                {
                    if (item.ActiveTrace > 0 && item.Traces[0].Data.Count > 0)
                    {
                        traceAvailable = true;
                    }
                }

                return traceAvailable;
            } }
    }
}
