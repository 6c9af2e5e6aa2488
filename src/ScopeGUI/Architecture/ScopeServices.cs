/*
 * Connects the scope GUI to device services that are stored as enumerated state attributes in the
 * ScopeServices configuration of the ExtraDataPM model. Start, stop, configure and force-trigger
 * requests are made by writing a state string into the matching attribute. One shared handler
 * reacts to whatever state value an attribute changes to. A failed execution shows the last
 * acquisition error from IScopeConfiguration in a dialog, and a prepare state on the
 * start-acquisition attribute raises PrepareToExecute. The constructor caches each attribute's
 * Enable property, and start's ProcessKeepTrace, then keeps them current through change handlers
 * that also raise the matching public event.
 */
using ArchitectureLayer.Architecture;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

using ScopeGUI.Architecture;
using ScopeGUI.Services;
using ScopeGUI.Architecture.ScopeModel;

using System;
using System.Xml;

namespace ScopeGUI.Architecture
{
    public class ScopeServices : IScopeServices
    {
        #region Parameters Manager Attributes Names

        /// <summary>
        /// Property names looked up on the service attributes; Enable is read on all five, while
        /// ProcessKeepTrace is read only on the start-acquisition attribute.
        /// </summary>
        private const string _Property_Enable_Id = "Enable";
        private const string _Property_ProcessKeepTrace_Id = "ProcessKeepTrace";
        /// <summary>
        /// Attribute ids inside the ScopeServices configuration; the start-acquisition id is also
        /// compared, ignoring case, in the shared state handler.
        /// </summary>
        private const string _ServiceConfigureScope = "SystemConfigureScope";
        private const string _ServiceGetScopeData = "SystemGetScopeData";
        private const string _ServiceStartAcquisition = "SystemStartAcquisition";
        private const string _ServiceStartForceTrigger = "SystemForceTriggerStart";
        private const string _ServiceStopAcquisition = "SystemStopAcquisition";
        private const string _ServiceStopForceTrigger = "SystemForceTriggerStop";

        #endregion

        #region Constants

        // Configurations Names
        private const string CONFIG_NAME_SCOPE_SERVICES = "ScopeServices";

        /// <summary>
        /// State strings written through ChangeFromString and compared with AsString in the shared
        /// handler, where the comparison is exact and case-sensitive.
        /// </summary>
        public const string HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED = "ExecuteServiceAsked";
        public const string HMI_SERVICE_STATE_EXECUTION_HAS_FAILED = "ExecutionFailed";
        public const string HMI_SERVICE_STATE_EXECUTION_HAS_SUCCEEDED = "ExecutionSucceeded";
        public const string HMI_SERVICE_STATE_PREPARE_TO_EXECUTE_SERVICE = "PrepareToExecuteService";
        public const string HMI_SERVICE_STATE_NONE = "None";
        /// <summary>
        /// Model name requested from the brick's parameters manager port; if it is absent, no
        /// attribute is bound.
        /// </summary>
        private const string SCOPE_MODEL_NAME = "ExtraDataPM";

        #endregion

        #region Events

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler<ScopeStateEnableEventArgs> ScopeStartEnable = delegate { };

        public event EventHandler<ScopeStateEnableEventArgs> ScopeStopEnable = delegate { };

        public event EventHandler<ScopeStateEnableEventArgs> ScopeConfigureEnable = delegate { };

        public event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStartEnable = delegate { };

        public event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStopEnable = delegate { };

        public event EventHandler<PrepareToExecuteEventArgs> PrepareToExecute = delegate { };
        public event EventHandler<ScopeStateEnableEventArgs> ProcessKeepTrace = delegate { };

        #endregion

        #region Variables

        /// <summary>
        /// Cached enable states; they stay false when the attribute or its Enable property is
        /// missing, and otherwise follow the property's value.
        /// </summary>
        private bool configureEnable;
        private bool forceStartEnable;
        private bool forceStopEnable;
        private bool startEnable;
        private bool stopEnable;
        /// <summary>
        /// Null when the configuration lacks the attribute or holds one of another type, because
        /// the constructor binds them with 'as'.
        /// </summary>
        private readonly UInt32EnumAttribute systemConfigureScopeAttr;
        private readonly UInt32EnumAttribute systemForceTriggerStartAttr;
        private readonly UInt32EnumAttribute systemForceTriggerStopAttr;
        private readonly UInt32EnumAttribute systemStartAcquisitionAttr;
        private readonly UInt32EnumAttribute systemStopAcquisitionAttr;
        private readonly IKernel kernel;
        private readonly ServiceManager servicesManager;
        /// <summary>
        /// Updated by ProcessKeepTraceChanged but not exposed through a property; listeners learn
        /// of it only through the ProcessKeepTrace event.
        /// </summary>
        private bool processKeepTrace;

        #endregion


        /// <summary>
        /// Kernel and service manager are taken from the brick even when the model is missing; in
        /// that case all five attributes stay null and every enable flag stays false.
        /// </summary>
        public ScopeServices(ScopeGUIBrick scopeGUIBrick)
        {
            IModel scopeModel = scopeGUIBrick.scopeParametersManagerPort.GetModel(SCOPE_MODEL_NAME);
            kernel = scopeGUIBrick.Kernel;
            servicesManager = scopeGUIBrick.ServicesManager;

            if (scopeModel != null)
            {
                // No null check follows, so whenever ExtraDataPM exists it is expected to contain
                // the ScopeServices configuration.
                IConfiguration servicesConfiguration = scopeModel.GetConfiguration(CONFIG_NAME_SCOPE_SERVICES);
                systemStartAcquisitionAttr = servicesConfiguration.GetAttribute(_ServiceStartAcquisition) as UInt32EnumAttribute;
                systemStopAcquisitionAttr = servicesConfiguration.GetAttribute(_ServiceStopAcquisition) as UInt32EnumAttribute;
                systemConfigureScopeAttr = servicesConfiguration.GetAttribute(_ServiceConfigureScope) as UInt32EnumAttribute;
                systemForceTriggerStartAttr = servicesConfiguration.GetAttribute(_ServiceStartForceTrigger) as UInt32EnumAttribute;
                systemForceTriggerStopAttr = servicesConfiguration.GetAttribute(_ServiceStopForceTrigger) as UInt32EnumAttribute;

                //
                // Configuration des Services
                //

                // Start 
                if (systemStartAcquisitionAttr != null)
                {
                    // All service attributes share one state handler, while each Enable property
                    // gets its own handler and its own cached flag.
                    systemStartAcquisitionAttr.ValueChanged += systemServiceAttr_ValueChanged;
                    IAttribute startProperty = systemStartAcquisitionAttr.GetProperty(_Property_Enable_Id);
                    if (startProperty != null)
                    {
                        // The value is read before subscribing, so the cache is already valid
                        // before the first change notification arrives.
                        startEnable = startProperty.AsBoolean();
                        startProperty.ValueChanged += StartEnableChanged;
                    }
                    // The same local is reused for the ProcessKeepTrace property, which has its
                    // own cached field and handler.
                    startProperty = systemStartAcquisitionAttr.GetProperty(_Property_ProcessKeepTrace_Id);
                    if (startProperty != null)
                    {
                        processKeepTrace = startProperty.AsBoolean();
                        startProperty.ValueChanged += ProcessKeepTraceChanged;
                    }
                }

                // Stop
                if (systemStopAcquisitionAttr != null)
                {
                    systemStopAcquisitionAttr.ValueChanged += systemServiceAttr_ValueChanged;
                    IAttribute stopProperty = systemStopAcquisitionAttr.GetProperty(_Property_Enable_Id);
                    if (stopProperty != null)
                    {
                        stopEnable = stopProperty.AsBoolean();
                        stopProperty.ValueChanged += (StopEnableChanged);
                    }
                }

                // Configure
                if (systemConfigureScopeAttr != null)
                {
                    systemConfigureScopeAttr.ValueChanged += systemServiceAttr_ValueChanged;
                    IAttribute configProperty = systemConfigureScopeAttr.GetProperty(_Property_Enable_Id);
                    if (configProperty != null)
                    {
                        configureEnable = configProperty.AsBoolean();
                        configProperty.ValueChanged += ConfigureEnableChanged;
                    }
                }

                // Start Force Trigger
                if (systemForceTriggerStartAttr != null)
                {
                    systemForceTriggerStartAttr.ValueChanged += systemServiceAttr_ValueChanged;
                    IAttribute forceTriggerStartProperty = systemForceTriggerStartAttr.GetProperty(_Property_Enable_Id);
                    if (forceTriggerStartProperty != null)
                    {
                        forceStartEnable = forceTriggerStartProperty.AsBoolean();
                        forceTriggerStartProperty.ValueChanged += ForceTriggerStartEnableChanged;
                    }
                }

                // Stop Force Trigger
                if (systemForceTriggerStopAttr != null)
                {
                    systemForceTriggerStopAttr.ValueChanged += systemServiceAttr_ValueChanged;
                    IAttribute forceTriggerStopProperty = systemForceTriggerStopAttr.GetProperty(_Property_Enable_Id);
                    if (forceTriggerStopProperty != null)
                    {
                        forceStopEnable = forceTriggerStopProperty.AsBoolean();
                        forceTriggerStopProperty.ValueChanged += ForceTriggerStopEnableChanged;
                    }
                }
            }
        }

        #region | Public Properties |

        /// <summary>
        /// These getters return the cached flags, which are the same values last sent with the
        /// matching enable events.
        /// </summary>
        public bool StartEnable
        {
            get
            {
                return startEnable;
            }
        }

        public bool StopEnable
        {
            get
            {
                return stopEnable;
            }
        }

        public bool ForceStartEnable
        {
            get
            {
                return forceStartEnable;
            }
        }

        public bool ForceStopEnable
        {
            get
            {
                return forceStopEnable;
            }
        }

        public bool ConfigureEnable
        {
            get { return configureEnable; }
        }

        #endregion

        #region IScopeServices Interface

        /// <summary>
        /// Writes the prepare state into the start-acquisition attribute; when the attribute takes
        /// that state, the shared handler raises PrepareToExecute. StartAcquisition then writes the
        /// execute-request state into the same attribute.
        /// </summary>
        public void PrepareStartAcquisition()
        {
            systemStartAcquisitionAttr.ChangeFromString(this, HMI_SERVICE_STATE_PREPARE_TO_EXECUTE_SERVICE);
        }

        public void StartAcquisition()
        {
            systemStartAcquisitionAttr.ChangeFromString(this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);
        }

        public void StopAcquisition()
        {
            systemStopAcquisitionAttr.ChangeFromString(this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);
        }

        /// <summary>
        /// After requesting the configure service, an OnParameterChanged notification is posted
        /// through the kernel's services manager.
        /// </summary>
        public void ConfigureScope()
        {
            systemConfigureScopeAttr.ChangeFromString(this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);
            NotifyToFDTOnParameterChanged();
        }

        public void GetScopeData()
        {
        }

        public void ForceTriggerStart()
        {
            systemForceTriggerStartAttr.ChangeFromString(this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);
        }

        public void ForceTriggerStop()
        {
            systemForceTriggerStopAttr.ChangeFromString(this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);
        }

        #endregion

        #region | Private Methods |

        /// <summary>
        /// Ignores attributes that are not UInt32EnumAttribute. Any state other than succeeded,
        /// failed or prepare, such as None or ExecuteServiceAsked, falls through with no action.
        /// </summary>
        private void systemServiceAttr_ValueChanged(object sender, IAttribute attribute)
        {
            UInt32EnumAttribute systemAttr = attribute as UInt32EnumAttribute;
            if (systemAttr != null)
            {
                if (systemAttr.AsString() == HMI_SERVICE_STATE_EXECUTION_HAS_SUCCEEDED)
                {
                    // nothing to do
                }
                else if (systemAttr.AsString() == HMI_SERVICE_STATE_EXECUTION_HAS_FAILED)
                {
                    // The dialog is shown only when IScopeConfiguration is registered. Its text is
                    // read from the acquisition section whichever service failed.
                    IScopeConfiguration scopeConfig = servicesManager.GetService<IScopeConfiguration>();
                    if (scopeConfig != null)
                    {
                        string errorMessage = scopeConfig.Acquisition.LastErrorMessage;
                        string errorService = scopeConfig.Acquisition.LastErrorService;
                        DD.FM.MsgConf msgConf = new DD.FM.MsgConf(DD.FM.MsgIco.Information, DD.FM.MsgStyle.Ok, DD.FM.MsgBt.OK, Properties.Resources.Message_Title_Info);
                        // The dialog lists the failing service first and then its error message.
                        var messageToDisplay = new System.Collections.Generic.List<string> { errorService, errorMessage };
                        Services.DialogService.DisplayMessageDialogBox(msgConf, kernel, messageToDisplay);
                    }
                }
                else if (systemAttr.AsString() == HMI_SERVICE_STATE_PREPARE_TO_EXECUTE_SERVICE)
                {
                    // Only the start-acquisition attribute raises PrepareToExecute; a prepare
                    // state on any other service is ignored. The event carries the attribute's own
                    // Id, whose casing may differ from the constant.
                    if (systemAttr.Id.Equals(_ServiceStartAcquisition, StringComparison.InvariantCultureIgnoreCase))
                    {
                        PrepareToExecute(this, new PrepareToExecuteEventArgs(systemAttr.Id));
                    }
                }
            }
        }

        /// <summary>
        /// Each enable handler follows the same pattern: a null attribute is ignored and keeps the
        /// old value; otherwise the cache is refreshed and the event is raised with the new value.
        /// </summary>
        private void StartEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                startEnable = attribute.AsBoolean();
                ScopeStartEnable(this, new ScopeStateEnableEventArgs(startEnable));
            }
        }

        private void ProcessKeepTraceChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                processKeepTrace = attribute.AsBoolean();
                // Only a change to true is announced; a change to false updates the field without
                // raising the event.
                if (processKeepTrace == true)
                {
                    ProcessKeepTrace(this, new ScopeStateEnableEventArgs(processKeepTrace));
                }
            }
        }

        private void StopEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                stopEnable = attribute.AsBoolean();
                ScopeStopEnable(this, new ScopeStateEnableEventArgs(stopEnable));
            }
        }

        private void ConfigureEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                configureEnable = attribute.AsBoolean();
                ScopeConfigureEnable(this, new ScopeStateEnableEventArgs(configureEnable));
            }
        }

        private void ForceTriggerStartEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                forceStartEnable = attribute.AsBoolean();
                ScopeForceTriggerStartEnable(this, new ScopeStateEnableEventArgs(forceStartEnable));
            }
        }

        private void ForceTriggerStopEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                forceStopEnable = attribute.AsBoolean();
                ScopeForceTriggerStopEnable(this, new ScopeStateEnableEventArgs(forceStopEnable));
            }
        }

        /// <summary>
        /// Builds an XML document whose only content is an empty OnParameterChanged element and
        /// sends its markup as the payload of an event with the same name.
        /// </summary>
        private void NotifyToFDTOnParameterChanged()
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            XmlElement displayElement = xmlDoc.CreateElement("OnParameterChanged");
            xmlDoc.AppendChild(displayElement);

            kernel.ServicesManager.NotifyEvent("OnParameterChanged", xmlDoc.InnerXml);
        }
        #endregion
    }
}
