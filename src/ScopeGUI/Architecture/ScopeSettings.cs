/*
 * Reads which scope features a device supports for one scope type from the DeviceParameters model,
 * and gathers channel, trigger and capture settings. The longer constructor loads at once when
 * given a model provider. The shorter one passes nulls, so nothing loads and the three
 * sub-settings stay null until LoadFromModel is called. LoadFromModel creates the sub-settings,
 * walks from the Scope group to the subgroup named after the scope type, reads the common flags
 * and configurable parameters, and then lets each sub-settings object load itself from the same
 * port.
 */
using System.Collections.Generic;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using ScopeGUI.Architecture;
using ScopeGUI.Controller;
using ScopeGUI.Services;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Architecture
{
    public class ScopeSettings : IParameterModelAware
    {
        #region | Members |

        #region ParametersManager Attributes Names

        /// <summary>
        /// Slow and fast scopes keep their configurable parameters in separate subgroups;
        /// LoadFromModel picks one by scope type.
        /// </summary>
        private const string _GrpFastSettingsParameter = "FastSupportedParametersSettings";
        private const string _GrpSlowSettingsParameter = "SlowSupportedParametersSettings";
        private const string _RemainingRecordingTimeType = "RemainingRecordingTimeType";
        private const string _RemainingRecordingTimeSupported = "SupportedRemainingRecordingTime";
        private const string _ScopeTypeSupported = "ScopeTypeSupported";
        private const string _PersistTraceData = "PersistTraceData";

        #endregion

        /// <summary>
        /// Null when built through the short constructor; it is passed on to the sub-settings and
        /// the parameter-info helper.
        /// </summary>
        private readonly string deviceName;
        private readonly ScopeType scopeType;
        private ChannelSettings channels;
        /// <summary>
        /// LoadFromModel only appends to this list and never clears it.
        /// </summary>
        private IList<IParameterInfo> configurableParameters;
        private CaptureSettings dataCapture;
        private bool remainingTimeSupported;
        private string remainingTimeUnit;
        private bool scopeTypeSupported;
        private bool persistTraceData;
        private TriggerSettings triggers;
        private DeviceScopeAttributeMapping scopeMapping;

        #endregion

        #region | Constructor - Destructor |

        public ScopeSettings(ScopeType scopeType, ServiceManager servicesManager)
            : this(scopeType, null, null, servicesManager) { }

        public ScopeSettings(ScopeType scopeType, IParametersManagerPort modelProvider, string deviceName, ServiceManager servicesManager)
        {
            this.scopeType = scopeType;
            configurableParameters = new List<IParameterInfo>();
            this.deviceName = deviceName;
            // The mapping is resolved before loading because LoadFromModel hands it to every
            // sub-settings object and parameter info.
            scopeMapping = servicesManager.GetService<DeviceScopeAttributeMapping>();
            if (modelProvider != null)
            {
                // The boolean result is not kept here; a failed load leaves the partial state
                // described on LoadFromModel.
                LoadFromModel(modelProvider, servicesManager);
            }
        }

        #endregion

        #region | Public Properties |

        public bool RemainingTimeSupported
        {
            get { return remainingTimeSupported; }
            set { remainingTimeSupported = value; }
        }

        public string RemainingTimeUnit
        {
            get { return remainingTimeUnit; }
            set { remainingTimeUnit = value; }
        }

        /// <summary>
        /// The setter replaces the list, and later LoadFromModel calls append to whichever list is
        /// current at that time.
        /// </summary>
        public IList<IParameterInfo> ConfigurableParameters
        {
            get { return configurableParameters; }
            set { configurableParameters = value; }
        }

        public bool ScopeTypeSupported
        {
            get { return scopeTypeSupported; }
            set { scopeTypeSupported = value; }
        }

        public ChannelSettings Channels
        {
            get { return channels; }
            set { channels = value; }
        }

        public CaptureSettings DataCapture
        {
            get { return dataCapture; }
            set { dataCapture = value; }
        }

        public TriggerSettings Triggers
        {
            get { return triggers; }
            set { triggers = value; }
        }

        /// <summary>
        /// Stays false unless the model provides the optional PersistTraceData attribute.
        /// </summary>
        public bool PersistTraceData
        {
            get { return persistTraceData; }
            set { persistTraceData = value; }
        }

        #endregion

        #region | Public Methods |

        /// <summary>
        /// Returns false as soon as the DeviceParameters model, its Scope group or the scope-type
        /// subgroup is missing, or the type is flagged unsupported. In each of those cases the
        /// three sub-settings have already been replaced by fresh unloaded instances. Returns true
        /// after all three sub-settings are loaded, whose own results are not checked.
        /// </summary>
        public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager servicesManager)
        {
            Channels = new ChannelSettings(scopeType, deviceName, scopeMapping);
            Triggers = new TriggerSettings(scopeType, deviceName, scopeMapping);
            DataCapture = new CaptureSettings(scopeType, deviceName, scopeMapping);

            IModel deviceParameterModel = parametersManagerPort.GetModel("DeviceParameters");
            if (deviceParameterModel == null)
            {
                return false;
            }
            if (deviceParameterModel.GetGroup("Scope") == null)
            {
                return false;
            }

            // The subgroup name is the enum member name, so ScopeType.SlowScope looks up a
            // subgroup called SlowScope.
            IGroup scopeTypeGroup = deviceParameterModel.GetGroup("Scope").GetSubgroup(scopeType.ToString());
            if (scopeTypeGroup == null)
            {
                return false;
            }

            // Start common parameter reading
            ScopeTypeSupported = scopeTypeGroup.GetAttribute(_ScopeTypeSupported).AsBoolean();
            // An unsupported type stops here, leaving remaining time, the persist flag, the
            // parameters and the sub-settings unread.
            if (!ScopeTypeSupported)
            {
                return false;
            }

            RemainingTimeSupported = scopeTypeGroup.GetAttribute(_RemainingRecordingTimeSupported).AsBoolean();
            RemainingTimeUnit = scopeTypeGroup.GetAttribute(_RemainingRecordingTimeType).AsString();

            // This is the only attribute here read with a null check; when it is absent,
            // PersistTraceData keeps its previous value.
            var persistTraceDataAttribute = scopeTypeGroup.GetAttribute(_PersistTraceData);
            if (persistTraceDataAttribute != null)
            {
                PersistTraceData = persistTraceDataAttribute.AsBoolean();
            }

            // Every scope type other than SlowScope uses the fast parameter subgroup.
            var configurableParameterGroup =
                scopeType == ScopeType.SlowScope
                    ? scopeTypeGroup.GetSubgroup(_GrpSlowSettingsParameter)
                    : scopeTypeGroup.GetSubgroup(_GrpFastSettingsParameter);

            foreach (IParameter parameter in configurableParameterGroup.GetParameters())
            {
                // Each parameter is wrapped with its id and the mapping, then Utility builds the
                // info object that is stored.
                SettingParameterInfo parameterInfo = new SettingParameterInfo(parameter.Id, parameter, scopeMapping);
                configurableParameters.Add(Utility._GetParameterInfoFromModel(parameterInfo, deviceName, parameter, scopeMapping));
            }

            #region Loading settings

            // Each sub-settings object navigates the model again on its own, using the scope type,
            // device name and mapping given at its construction.
            Channels.LoadFromModel(parametersManagerPort, servicesManager);
            Triggers.LoadFromModel(parametersManagerPort, servicesManager);
            DataCapture.LoadFromModel(parametersManagerPort, servicesManager);
            #endregion
            return true;
        }

        #endregion
    }
}
