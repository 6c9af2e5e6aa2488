/*
 * Collects the trigger capabilities a device reports for one scope type: trigger parameters,
 * supported types, multi-condition links and modes, force-trigger and disable flags, and the lists
 * of delays and filters. The constructor only stores the scope type, device name and mapping, and
 * creates empty lists. LoadFromModel fills them from the DeviceParameters model, choosing slow or
 * fast group names by scope type. Types, conditions and modes are stored as the
 * IScopeConfiguration enum entries whose Id matches a code the device lists. The lists are only
 * appended to, and the getters return the live list instances.
 */
using System;
using System.Collections.Generic;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using ScopeGUI.Services;
using ScopeGUI.Controller;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Architecture
{
    public class TriggerSettings : IParameterModelAware
    {
        #region ParametersManager Attributes Names

        /// <summary>
        /// Attribute names read from the slow or fast trigger group chosen in LoadFromModel.
        /// </summary>
        private const string _AttrCondition = "SupportedTriggerMultiConditions";
        private const string _AttrForceTrigger = "ForceTriggerSupported";
        private const string _AttrMode = "SupportedTriggerMode";
        private const string _AttrTriggerDisable = "IsTriggerDisableSupported";
        private const string _AttrMultiConditionSupported = "MultiConditionSupported";
        private const string _AttrType = "SupportedTriggerType";

        /// <summary>
        /// The Slow and Fast names mirror each other; the Slow set is used only for
        /// ScopeType.SlowScope.
        /// </summary>
        private const string _GrpFastDelay = "FastTriggerDelay";
        private const string _GrpFastFilter = "FastTriggerFilter";
        private const string _GrpFastTrigger = "FastTrigger";
        private const string _GrpFastTriggerParameters = "FastSupportedTriggerParameters";
        private const string _GrpSlowDelay = "SlowTriggerDelay";
        private const string _GrpSlowFilter = "SlowTriggerFilter";
        private const string _GrpSlowTrigger = "SlowTrigger";
        private const string _GrpSlowTriggerParameters = "SlowSupportedTriggerParameters";

        #endregion

        #region | Variables |

        private readonly string deviceName;
        private readonly ScopeType scopeType;
        /// <summary>
        /// The list instances are created once in the constructor, and their contents grow with
        /// each LoadFromModel call.
        /// </summary>
        private readonly List<RateDuration> supportedDelayList;
        private readonly List<RateDuration> supportedFilters;
        private readonly IList<IParameterInfo> triggerParameters;
        private bool isForceTriggerSupported;
        private bool isTriggerDisableSupported;
        /// <summary>
        /// These lists hold framework enum entries, not the raw device codes.
        /// </summary>
        private List<EnumDataObject> supportedConditions;
        private List<EnumDataObject> supportedModes;
        private List<EnumDataObject> supportedTypes;
        private DeviceScopeAttributeMapping scopeMapping;
        private bool multiConditionSupported;

        #endregion

        #region | Constructor - Destructor |

        public TriggerSettings(ScopeType scopeType, string deviceName, DeviceScopeAttributeMapping scopeMapping)
        {
            this.scopeType = scopeType;
            this.deviceName = deviceName;
            this.scopeMapping = scopeMapping;
            supportedConditions = new List<EnumDataObject>();
            supportedDelayList = new List<RateDuration>();
            supportedFilters = new List<RateDuration>();
            supportedModes = new List<EnumDataObject>();
            supportedTypes = new List<EnumDataObject>();
            triggerParameters = new List<IParameterInfo>();
        }

        #endregion

        #region | Public Properties |

        /// <summary>
        /// Returns the live list, so callers see later loads and share its contents.
        /// </summary>
        public List<EnumDataObject> SupportedTypes
        {
            get { return supportedTypes; }
        }

        public List<EnumDataObject> SupportedConditions
        {
            get { return supportedConditions; }
        }

        public List<EnumDataObject> SupportedModes
        {
            get { return supportedModes; }
        }

        public List<RateDuration> SupportedDelays
        {
            get { return supportedDelayList; }
        }
        public List<RateDuration> SupportedFilters
        {
            get { return supportedFilters; }
        }

        public IList<IParameterInfo> TriggerParameters
        {
            get { return triggerParameters; }
        }

        public bool IsForceTriggerSupported
        {
            get { return isForceTriggerSupported; }
        }

        public bool IsTriggerDisableSupported
        {
            get { return isTriggerDisableSupported; }
        }

        public bool MultiConditionSupported
        {
            get { return multiConditionSupported; }
        }

        #endregion

        #region | Public Methods |

        /// <summary>
        /// Returns false when the DeviceParameters model, its Scope group or the scope-type
        /// subgroup is missing, and in that case leaves every list as it was. Otherwise it maps all
        /// trigger data and returns true.
        /// </summary>
        public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager serviceManager)
        {
            IModel deviceParameterModel = parametersManagerPort.GetModel("DeviceParameters");
            if (deviceParameterModel == null)
            {
                return false;
            }
            // Fetched before navigating the model; it supplies the framework lists that device
            // codes are matched against.
            IScopeConfiguration scopeConfig = serviceManager.GetService<IScopeConfiguration>();
            if (deviceParameterModel.GetGroup("Scope") == null)
            {
                return false;
            }
            IGroup scopeGroup = deviceParameterModel.GetGroup("Scope");
            IGroup scopeTypeGroup = scopeGroup.GetSubgroup(scopeType.ToString());
            if (scopeTypeGroup == null)
            {
                return false;
            }

            #region Start mapping

            IGroup triggerParams;
            IGroup triggerGroup;
            IGroup delayTrigger;
            IGroup filterTrigger;

            // The delay and filter groups are subgroups of the trigger group, not of the
            // scope-type group.
            if (scopeType == ScopeType.SlowScope)
            {
                triggerParams = scopeTypeGroup.GetSubgroup(_GrpSlowTriggerParameters);
                triggerGroup = scopeTypeGroup.GetSubgroup(_GrpSlowTrigger);
                delayTrigger = triggerGroup.GetSubgroup(_GrpSlowDelay);
                filterTrigger = triggerGroup.GetSubgroup(_GrpSlowFilter);
            }
            else
            {
                triggerParams = scopeTypeGroup.GetSubgroup(_GrpFastTriggerParameters);
                triggerGroup = scopeTypeGroup.GetSubgroup(_GrpFastTrigger);
                delayTrigger = triggerGroup.GetSubgroup(_GrpFastDelay);
                filterTrigger = triggerGroup.GetSubgroup(_GrpFastFilter);
            }

            // Parameter infos are built the same way as the configurable parameters in
            // ScopeSettings, but wrapped as TriggerParameterInfo.
            foreach (IParameter parameter in triggerParams.GetParameters())
            {
                TriggerParameterInfo parameterInfo = new TriggerParameterInfo(parameter.Id, parameter, scopeMapping);
                triggerParameters.Add(Utility._GetParameterInfoFromModel(parameterInfo, deviceName, parameter, scopeMapping));
            }

            // The object value of the type attribute is cast to a list of code strings. For each
            // code, every framework entry whose Id equals it is added. For example, if the device
            // lists two codes and only one appears in the framework list, one entry is added, in
            // the device's order.
            foreach (string triggerType in (List<string>)triggerGroup.GetAttribute(_AttrType).AsObject())
            {
                scopeConfig.FmkTriggerConditionType.GetDisplayedValueFromCode(triggerType);
                foreach (EnumDataObject enumData in scopeConfig.FmkTriggerConditionTypeList)
                {
                    if (enumData.Id.Equals(triggerType))
                    {
                        supportedTypes.Add(enumData);
                    }
                }
            }

            // Conditions are read through the ListOfStringsAttribute accessor rather than by
            // casting AsObject, and are matched against the multi-condition link list in the same
            // way.
            foreach (string condition in ((ListOfStringsAttribute)triggerGroup.GetAttribute(_AttrCondition)).AsList())
            {
                scopeConfig.FmkTriggerMultiConditionLinks.GetDisplayedValueFromCode(condition);
                foreach (EnumDataObject enumData in scopeConfig.FmkTriggerMultiConditionLinksList)
                {
                    if (enumData.Id.Equals(condition))
                    {
                        supportedConditions.Add(enumData);
                    }
                }
            }

            // This flag is read independently of how many conditions were matched.
            multiConditionSupported = triggerGroup.GetAttribute(_AttrMultiConditionSupported).AsBoolean();

            // Modes follow the same code-to-entry matching, this time against FmkTriggerModeList.
            foreach (string trigMode in (List<string>)(triggerGroup.GetAttribute(_AttrMode).AsObject()))
            {
                scopeConfig.FmkTriggerMode.GetDisplayedValueFromCode(trigMode);
                foreach (EnumDataObject enumData in scopeConfig.FmkTriggerModeList)
                {
                    if (enumData.Id.Equals(trigMode))
                    {
                        supportedModes.Add(enumData);
                    }
                }
            }
            // Both capability flags are read without null checks, so the trigger group is expected
            // to define them.
            isForceTriggerSupported = triggerGroup.GetAttribute(_AttrForceTrigger).AsBoolean();

            isTriggerDisableSupported = triggerGroup.GetAttribute(_AttrTriggerDisable).AsBoolean();

            // Each subgroup of the delay group becomes one RateDuration through Utility, in
            // subgroup order.
            foreach (IGroup delayGroup in delayTrigger.GetSubgroups())
            {
                supportedDelayList.Add(Utility.GetRateDurationFromGroup(delayGroup));
            }

            // Filters are built the same way from the subgroups of the filter group.
            foreach (IGroup filterElem in filterTrigger.GetSubgroups())
            {
                supportedFilters.Add(Utility.GetRateDurationFromGroup(filterElem));
            }
            #endregion

            return true;
        }

        #endregion
    }
}
