namespace ScopeGUI
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using ArchitectureLayer.Architecture;

    using DD.FM.Architecture;

    using GUIManager.Architecture;

    using ParametersManager.Architecture;

    using ScopeGUI.Architecture;
    using ScopeGUI.Architecture.ScopeModel;
    using ScopeGUI.Controller;
    using ScopeGUI.Properties;
    using ScopeGUI.Services;
    using ScopeGUI.tools;

    using ArchitectureLayer.Architecture.Attributes;

    /// <summary>
    /// Definition for ScopeGui Brick
    /// </summary>
    public class ScopeGUIBrick : Brick
    {
        #region Fields

        /// <summary>
        /// Exception message for not a valid brick context.
        /// </summary>
        protected const string ErrorMsgNotAValidBrickContext = "{0}-{1} : the context for this brick is not valid.";

        /// <summary>
        /// Common Function Name "OnLoadContext"
        /// </summary>
        protected const string FunctionNameOnLoadContext = "OnLoadContext";

        /// <summary>
        /// Name of the DevicesPMPort
        /// </summary>
        private const string _DEVICES_PM_PORT_NAME = "DevicesPMPort";

        /// <summary>
        /// ScopePMPort
        /// </summary>
        private const string _SCOPE_PM_PORT = "ScopePMPort";

        /// <summary>
        /// The device number TreeElement
        /// </summary>
        public ITreeElement devicesTreeParametersManagerPort;

        /// <summary>
        /// The Service Manager
        /// </summary>
        private ServiceManager serviceManager;

        /// <summary>
        /// The GuiManager
        /// </summary>
        private GUIManagerPort guiManager;

        /// <summary>
        /// The brick is Already Started
        /// </summary>
        private  bool brickIsAlreadyStarted;

        /// <summary>
        /// The Scope Controller
        /// </summary>
        private ScopeController scopeController;

        /// <summary>
        /// The Address Of Source Scope Parameter Service
        /// </summary>
        private IScopeConfiguration scopeConfiguration;

        /// <summary>
        /// The Device Parameter Service
        /// </summary>
        private IDeviceParameterService deviceParameterService;

        /// <summary>
        /// The scope controller functional property name
        /// </summary>
        private const string _ScopeController = "ScopeController";

        /// <summary>
        /// The functions manager port name.
        /// </summary>
        private const string _FunctionsManagerPortName = "FunctionsManager";

        #endregion
        #region Properties

        /// <summary>
        /// The devices PM port.
        /// </summary>
        [ProvidedPort(_DEVICES_PM_PORT_NAME)]
        public IDevicesPMPort devicesPMPort;

        /// <summary>
        /// The scope parameters manager port.
        /// </summary>
        [ConsumedPort(_SCOPE_PM_PORT)]
        public IParametersManagerPort scopeParametersManagerPort;

        /// <summary>
        /// The function manager.
        /// </summary>
        [ConsumedPort(_FunctionsManagerPortName)]
        public IFunctionsProvider functionManager;

        /// <summary>
        /// Gets IsBrick Already Started.
        /// </summary>
        /// <value>The brick is Already Started.</value>
        public bool BrickIsAlreadyStarted
        {
            get
            {
                return this.brickIsAlreadyStarted;
            }
        }

        /// <summary>
        /// Gets the Service Manager
        /// </summary>
        /// <value>The services manager.</value>
        public ServiceManager ServicesManager
        {
            get
            {
                return this.serviceManager;
            }
        }

        /// <summary>
        /// Gets the function manager.
        /// </summary>
        /// <value>The function manager.</value>
        public IFunctionsProvider FunctionManager
        {
            get
            {
                return this.functionManager;
            }
        }

        /// <summary>
        /// Gets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public ScopeController Controller
        {
            get
            {
                return this.scopeController;
            }
        }

        /// <summary>
        /// Gets the address Of Source Scope Parameter Service.
        /// </summary>
        /// <value>The scope configuration.</value>
        public IScopeConfiguration ScopeConfiguration
        {
            get
            {
                return this.scopeConfiguration;
            }
        }

        #endregion

        #region Brick Management

        /// <summary>
        /// Loading the brick: creates the devices PM port.
        /// </summary>
        /// <param name="doc">An <see cref="XmlDocument"/>.</param>
        protected override void Loading(System.Xml.XmlDocument doc)
        {
            // Start requires devicesTreeParametersManagerPort, which SetDevicesPM sets, so this
            // port must exist before Start runs.
            this.devicesPMPort = new DevicesPMPort(this);
        }

        /// <summary>
        /// Initializing the Brick ScopeGUI
        /// </summary>
        protected override void Initializing()
        {
            // Only the first GUIManagerBrick is used; if there is none, guiManager stays null, and
            // Start relies on it being set.
            IList<GUIManagerBrick> guimanagerbricks = this.kernel.ElementsProvider.GetElements<GUIManagerBrick>();
            if (guimanagerbricks != null && guimanagerbricks.Count > 0)
            {
                GUIManagerBrick guimanagerbrick = guimanagerbricks[0];
                this.guiManager = guimanagerbrick.guiManagerPort;
            }
        }

        /// <summary>
        /// Loading the Brick
        /// </summary>
        /// <param name="dataElement">An Data Element</param>
        protected override void LoadingData(System.Xml.XmlElement dataElement)
        {
            // This does nothing until Start has created the controller.
            this.ReloadCompleteScopeHmi();
        }

        /// <summary>
        /// Releasing the Brick
        /// </summary>
        protected override void Releasing()
        {
            // Both reload methods test scopeController, so once it is null they do nothing.
            this.scopeController = null;
            this.scopeConfiguration = null;
            this.deviceParameterService = null;
            this.devicesTreeParametersManagerPort = null;
            this.serviceManager = null;
        }

        /// <summary>
        /// Saving the Brick
        /// </summary>
        /// <param name="savedDataElement">The saved data element.</param>
        protected override void Saving(System.Xml.XmlElement savedDataElement)
        {
        }

        /// <summary>
        /// Port Releasing event.
        /// </summary>
        /// <param name="consumedPortId">The consumed port id.</param>
        /// <param name="releasingFunctionalPort">The releasing functional port.</param>
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
        }

        /// <summary>
        /// Before release the ScopeGUI.
        /// </summary>
        public override void BeforeRelease()
        {
        }

        /// <summary>
        /// Start the Brick => create the scope services and controller
        /// </summary>
        public override void Start()
        {
            // Start may be called again: services and controller are built once, but the scope
            // menu is refreshed on every call.
            if (!this.BrickIsAlreadyStarted)
            {
                if (this.devicesTreeParametersManagerPort == null)
                {
                    // Both ports are checked before anything is created, so a failing Start builds
                    // no services.
                    throw new NullReferenceException(Resources.Exception_DevicePMNull);
                }

                if (this.scopeParametersManagerPort == null)
                {
                    throw new NullReferenceException(Resources.Exception_ScopePMNull);
                }
                
                this.serviceManager = new ServiceManager();

                // We create our own scope parameter manager service on brick start
                ScopeParameterManagerService parameterManagerService = new ScopeParameterManagerService(this.kernel);
                this.serviceManager.RegisterService<ScopeParameterManagerService>(parameterManagerService);

                // We create our own mapping device scope attribute Scope service on brick start after
                // That the PMPort to use his PM brick have been set 
                DeviceScopeAttributeMapping deviceScopeAttributeMapping =
                    new DeviceScopeAttributeMapping(this);
                this.serviceManager.RegisterService<DeviceScopeAttributeMapping>(deviceScopeAttributeMapping); 
                
                // The configuration gets the service manager and is registered before LoadModel,
                // and the device service is only built after the model is loaded.
                this.scopeConfiguration = new ScopeConfiguration(this.scopeParametersManagerPort, this.kernel.GetFullAbsoluteDataPath(null, string.Empty), this.serviceManager, this.kernel);
                this.serviceManager.RegisterService<IScopeConfiguration>(this.scopeConfiguration);
                this.scopeConfiguration.LoadModel();
                this.deviceParameterService = new DeviceParameterService(this.devicesTreeParametersManagerPort, this.serviceManager);
                // Every change in the device parameters re-evaluates the scope menu states.
                this.deviceParameterService.OnChanged += this.deviceParameterService_OnChanged;
                this.serviceManager.RegisterService<IDeviceParameterService>(this.deviceParameterService);

                IScopeServices scopeService = new ScopeServices(this);
                this.serviceManager.RegisterService<IScopeServices>(scopeService);

                // The controller is built last so that every service it may resolve is already
                // registered.
                this.scopeController = new ScopeController(this, this.serviceManager);

                // Only the first device model is used, as the root; its name becomes the DtmId.
                if (this.deviceParameterService.DeviceModels.Count > 0)
                {
                    this.scopeConfiguration.DtmId = this.deviceParameterService.DeviceModels[0].DeviceName;
                    // Collects the root and all its sub-devices depth first, each followed by a
                    // comma. For example, root "A" with children "B" and "C" gives "A,B,C,", and
                    // the trailing comma is then removed to give "A,B,C".
                    StringBuilder sb = new StringBuilder();
                    this.LoadUsedDeviceName(this.deviceParameterService.DeviceModels[0], sb);
                    if (sb.Length > 0)
                    {
                        sb.Remove(sb.Length - 1, 1);
                        this.scopeConfiguration.UsedDevices = sb.ToString();
                    }
                }

                // The following call to guiManager must be done while there is only one ScopeGUIBrick
                this.guiManager.SetFunctionalProperty("DeviceView.TabsPanel.ScopePanel", _ScopeController, this.scopeController);

                // Raise flag brick is already started
                this.brickIsAlreadyStarted = true;
            }

            // Runs on every Start, not just the first.
            this.ManageScopeMenu();
        }

        /// <summary>
        /// Reloads the scope HMI.
        /// </summary>
        public void ReloadScopeHmi()
        {
            if (this.scopeController != null)
            {
                // The model is reloaded first, because the active scope type is then read from it.
                this.scopeConfiguration.ReLoadModel();
                this.deviceParameterService.SetActiveScope(this.scopeConfiguration.ActiveScopeType);
                this.ManageScopeMenu();
                this.scopeController.ReloadScopeHmi();
            }
        }

        /// <summary>
        /// Reloads the complete scope HMI.
        /// </summary>
        public void ReloadCompleteScopeHmi()
        {
            if (this.scopeController != null)
            {
                // Unlike ReloadScopeHmi, this does not ask the controller to reload its HMI.
                this.scopeConfiguration.ReLoadModel(true);
                this.deviceParameterService.SetActiveScope(this.scopeConfiguration.ActiveScopeType);
                this.ManageScopeMenu();
            }
        }

        /// <summary>
        /// Handles the OnChanged event of the deviceParameterService control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        private void deviceParameterService_OnChanged(object sender)
        {
            this.ManageScopeMenu();
        }

        /// <summary>
        /// Manages the scope menu.
        /// </summary>
        private void ManageScopeMenu()
        {
            // The menu is only updated when the root device has sub-devices and the functions
            // manager is connected; otherwise the current states are left unchanged.
            if (this.deviceParameterService.DeviceModels.Count > 0)
            {
                if (this.deviceParameterService.DeviceModels[0].DeviceModels.Count > 0)
                {
                    if (this.functionManager != null)
                    {
                        // Enabled states follow what the device supports for each scope type.
                        this.functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions, ScopeFunctionServiceConstants.ScopeFastService, "Status.enabled", this.deviceParameterService.FastScopeCapabilities.ScopeTypeSupported.ToString());
                        this.functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions, ScopeFunctionServiceConstants.ScopeSlowService, "Status.enabled", this.deviceParameterService.SlowScopeCapabilities.ScopeTypeSupported.ToString());

                        // Exactly one of slow and fast is checked; any other scope type leaves
                        // both check states unchanged.
                        switch (this.deviceParameterService.ActiveScopeCapabilities.ScopeType)
                        {
                            case ScopeType.SlowScope:
                                this.functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions, ScopeFunctionServiceConstants.ScopeSlowService, "Status.checked", "true");
                                this.functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions, ScopeFunctionServiceConstants.ScopeFastService, "Status.checked", "false");
                                break;
                            case ScopeType.FastScope:
                                this.functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions, ScopeFunctionServiceConstants.ScopeSlowService, "Status.checked", "false");
                                this.functionManager.ChangeFunctionState(ScopeFunctionServiceConstants.SystemFunctions, ScopeFunctionServiceConstants.ScopeFastService, "Status.checked", "true");
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the name of the used device.
        /// </summary>
        /// <param name="iDeviceModel">The i device model.</param>
        /// <param name="sb">The sb.</param>
        private void LoadUsedDeviceName(IDeviceModel iDeviceModel, StringBuilder sb)
        {
            // Pre-order: a device's name comes before its sub-devices' names.
            sb.Append(iDeviceModel.DeviceName);
            sb.Append(",");
            foreach (IDeviceModel item in iDeviceModel.DeviceModels)
            {
                this.LoadUsedDeviceName(item, sb);
            }
        }

        /// <summary>
        /// Stops the Brick ScopeGUI
        /// </summary>
        public override void Stop()
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Inherited from Brick, nothing to load from the context.
        /// </summary>
        /// <param name="elementContext">The element context.</param>
        protected override void OnLoadContext(System.Xml.XmlElement elementContext)
        {
        }

        /// <summary>
        /// Ports Initialized event.
        /// </summary>
        /// <param name="consumedPortId">The consumed port id.</param>
        /// <param name="initializedFunctionalPort">The initialized functional port.</param>
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        #endregion

        #region DevicesPMPort implementation

        /// <summary>
        /// Setting the Device PM brick
        /// </summary>
        /// <param name="devicesPM">An Device PM Brick</param>
        internal void SetDevicesPM(ITreeElement devicesPM)
        {
            this.devicesTreeParametersManagerPort = devicesPM;
        }

        /// <summary>
        /// Unseting the Device PM brick
        /// </summary>
        internal void UnSetDevicesPM()
        {
            // The port is only checked in Start before the first successful start; services
            // already built keep what they were given.
            this.devicesTreeParametersManagerPort = null;
        }

        #endregion

        #region IExchangeData interface

        /// <summary>
        /// Domains the informations list changed.
        /// </summary>
        /// <param name="domainId">The domain id.</param>
        /// <param name="addedInformations">The added informations.</param>
        /// <param name="removedInformations">The removed informations.</param>
        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
            // No Action
        }

        /// <summary>
        /// Remotes the domain added.
        /// </summary>
        /// <param name="addedRemoteDomainId">The added remote domain id.</param>
        /// <param name="addedRemoteDomainInformationsList">The added remote domain informations list.</param>
        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
            // No Action
        }

        /// <summary>
        /// Remotes the domain removed.
        /// </summary>
        /// <param name="removedRemoteDomainId">The removed remote domain id.</param>
        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
            // No Action
        }

        #endregion
    }
}
