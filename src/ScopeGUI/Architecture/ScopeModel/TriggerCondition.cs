/*
 * Wraps one trigger condition stored as an IParameter, keeping a field copy of each of its
 * attributes next to the attribute object it came from. The constructor calls LoadModel, which
 * fetches each attribute by id, resolves the condition type and link against lists from
 * IScopeConfiguration, and, when a device name and path are set, looks up the parameter info in
 * the root device model for the given scope type. From then on the property setters write each
 * change back to its attribute, while TriggerParameter returns that info refreshed with the
 * current type, levels, enabled state and link. ReloadParameterList repeats the device lookup.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;
using System.CodeDom;
using ParametersManager.Valorizations;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// TriggerCondition handle.
    /// </summary>
    public class TriggerCondition
    {
        /// <summary>
        /// Each value field below mirrors the attribute object paired with it: LoadModel fills
        /// both, the setters update both, and ClearData writes only the attributes.
        /// </summary>
        private readonly string id;
        private StringAttribute modelLinkWithNextCondition;

        private bool enabled;
        private BooleanAttribute modelSelected;

        /// <summary>
        /// linkType and type are picked in LoadModel from the configuration's link and condition
        /// type lists, and stay null when the stored id matches no entry.
        /// </summary>
        private EnumDataObject linkType;

        private EnumDataObject type;
        private StringAttribute modelType;

        /// <summary>
        /// Cached device parameter info. It is null until a device name and path resolve in
        /// LoadModel or ReloadParameterList, or until the TriggerParameter setter assigns one.
        /// </summary>
        private TriggerParameterInfo triggerParameter;

        private string parameterDeviceName; // package device name
        private StringAttribute modelParameterDeviceName;

        private string parameterPath; // Full parameter package path to get data
        private StringAttribute modelParameterPath;

        private readonly IParameter parameter;
        private string value1;
        private StringAttribute modelValue1;

        private string value2;
        private StringAttribute modelValue2;
        /// <summary>
        /// serviceManager and scopeType are read only by LoadModel, since ReloadParameterList takes
        /// its own service manager and scope type.
        /// </summary>
        private readonly ServiceManager serviceManager;
        private readonly ScopeType scopeType;

        private string value3;
        private StringAttribute modelValue3;

        private string value4;
        private StringAttribute modelValue4;

        private string value5;
        private StringAttribute modelValue5;

        /// <summary>
        /// TriggerCondition.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="serviceManager"></param>
        /// <param name="scopeType"></param>
        public TriggerCondition(IParameter parameter, ServiceManager serviceManager, ScopeType scopeType)
        {
            // LoadModel must run here before any property is set, because every setter writes to
            // an attribute field that only LoadModel assigns.
            this.parameter = parameter;

            this.id = parameter.Id;
            this.serviceManager = serviceManager;
            this.scopeType = scopeType;
            LoadModel();
        }

        /// <summary>
        /// Type property.
        /// </summary>
        public EnumDataObject Type
        {
            set
            {
                // A null type stores an empty id, which a later LoadModel reads back as the first
                // entry of the condition type list rather than as null.
                this.type = value;

                // Set type attribute
                this.modelType.Value = this.type != null ? this.type.Id : string.Empty;
            }

            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Enabled property.
        /// </summary>
        public bool Enabled
        {
            set
            {
                this.enabled = value;

                // Set selected attribute
                this.modelSelected.Value = this.enabled;
            }

            get { return this.enabled; }
        }

        /// <summary>
        /// Linked with next condition.
        /// </summary>
        public bool Linked { set; get; }

        /// <summary>
        /// LinkType property.
        /// </summary>
        public EnumDataObject LinkType
        {
            set
            {
                // As with Type, a null link stores an empty id, which LoadModel turns into the
                // first entry of the links list.
                this.linkType = value;

                // Set link attribute
                modelLinkWithNextCondition.Value = this.linkType != null ? this.linkType.Id : string.Empty;
            }

            get { return this.linkType; }
        }

        /// <summary>
        /// Id of TriggerParameter.
        /// </summary>
        public string Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Package device parameter path.
        /// </summary>
        public string ParameterPath
        {
            set
            {
                // The setter writes only when the value differs. An empty or null path calls
                // ClearData, which resets the stored attributes, device name included, but leaves
                // in-memory fields such as parameterDeviceName, value1 and type unchanged.
                if (parameterPath.Equals(value) == false)
                {
                    this.parameterPath = value;

                    // Store value in parameter manager.
                    this.modelParameterPath.Value = this.parameterPath;

                    if (string.IsNullOrEmpty(this.parameterPath))
                    {
                        ClearData();
                    }
                }
            }
            get { return this.parameterPath; }
        }

        /// <summary>
        /// Package device name.
        /// </summary>
        public string ParameterDeviceName
        {
            set
            {
                // This mirrors ParameterPath: changing to an empty or null name clears the stored
                // attributes through ClearData, the stored path included.
                if (parameterDeviceName.Equals(value) == false)
                {
                    this.parameterDeviceName = value;

                    // Store value in parameter manager.
                    this.modelParameterDeviceName.Value = this.parameterDeviceName;

                    if (string.IsNullOrEmpty(this.parameterDeviceName))
                    {
                        ClearData();
                    }
                }
            }
            get { return this.parameterDeviceName; }
        }

        /// <summary>
        /// Value1.
        /// </summary>
        public string Value1
        {
            set
            {
                // Null is stored as an empty string, so Value1 never reads back as null after a
                // set; Value2 to Value5 follow the same rule.
                this.value1 = value ?? "";
                // Store value in parameter manager.
                this.modelValue1.Value = this.value1;
            }
            get { return this.value1; }
        }

        /// <summary>
        /// Value2.
        /// </summary>
        public string Value2
        {
            set
            {
                this.value2 = value ?? "";
                // Store value in parameter manager.
                this.modelValue2.Value = this.value2;
            }
            get { return this.value2; }
        }

        /// <summary>
        /// Value3.
        /// </summary>
        public string Value3
        {
            set
            {
                this.value3 = value ?? "";
                // Store value in parameter manager.
                this.modelValue3.Value = this.value3;
            }
            get { return this.value3; }
        }

        /// <summary>
        /// Value4.
        /// </summary>
        public string Value4
        {
            set
            {
                this.value4 = value ?? "";
                // Store value in parameter manager.
                this.modelValue4.Value = this.value4;
            }
            get { return this.value4; }
        }

        /// <summary>
        /// Value5.
        /// </summary>
        public string Value5
        {
            set
            {
                this.value5 = value ?? "";
                // Store value in parameter manager.
                this.modelValue5.Value = this.value5;
            }
            get { return this.value5; }
        }

        /// <summary>
        /// TriggerParameter.
        /// </summary>
        public TriggerParameterInfo TriggerParameter
        {
            get
            {
                // Returns null while the device name or path is empty, or while no info has been
                // resolved. Otherwise it writes the current type, Value1 as HighLevel, Value2 as
                // LowLevel, the enabled state and the link into the cached info. It returns that
                // same object each time, so every holder sees the values from the latest read.
                // Value3 to Value5 are not copied.
                if (string.IsNullOrEmpty(this.parameterDeviceName)
                    || string.IsNullOrEmpty(this.parameterPath))
                {
                    return null;
                }
                if (triggerParameter == null)
                    return null;
                triggerParameter.Type = this.type;
                triggerParameter.HighLevel = this.value1;
                triggerParameter.LowLevel = this.value2;
                triggerParameter.Enabled = this.enabled;
                triggerParameter.ConditionLinkWithNext = linkType;
                return triggerParameter;
            }
            set
            {
                // Assigning an info copies its DeviceName and Path straight into the fields
                // without writing the stored attributes or calling ClearData. Assigning null keeps
                // the current name and path.
                this.triggerParameter = value;
                if (this.triggerParameter != null)
                {
                    this.parameterDeviceName = value.DeviceName;
                    this.parameterPath = value.Path;
                }
            }
        }

        /// <summary>
        /// Parameter id.
        /// </summary>
        public string ParameterId { set; get; }

        /// <summary>
        /// Load model datas.
        /// </summary>
        private void LoadModel()
        {
            IScopeConfiguration conf = serviceManager.GetService<IScopeConfiguration>();
            // Each GetAttribute result is cast to the expected attribute class, so an attribute of
            // another type throws InvalidCastException here.
            this.modelParameterDeviceName = (StringAttribute)this.parameter.GetAttribute("ParameterDeviceName");
            this.modelParameterPath = (StringAttribute)this.parameter.GetAttribute("ParameterPath");
            this.parameterDeviceName = this.modelParameterDeviceName.Value;
            this.parameterPath = this.modelParameterPath.Value;

            this.modelSelected = (BooleanAttribute)this.parameter.GetAttribute("Selected");
            this.enabled = this.modelSelected.Value;

            this.modelType = (StringAttribute)this.parameter.GetAttribute("Type");
            string key = this.modelType.AsString();
            // An empty stored key picks the first list entry; otherwise the entry whose Id equals
            // the key is taken. For example, with list [A, B], key "" gives A, while key "C"
            // matches nothing and leaves type null. An empty list also leaves it null.
            foreach (EnumDataObject conditionType in conf.FmkTriggerConditionTypeList)
            {
                if (string.IsNullOrEmpty(key))
                {
                    this.type = conditionType;
                    break;
                }
                if (conditionType.Id.Equals(key))
                {
                    this.type = conditionType;
                    break;
                }
            }

            this.modelLinkWithNextCondition = (StringAttribute)this.parameter.GetAttribute("LinkWithNextCondition");
            foreach (EnumDataObject link in conf.FmkTriggerMultiConditionLinksList)
            {
                if (string.IsNullOrEmpty(this.modelLinkWithNextCondition.Value))
                {
                    this.linkType = link;
                    break;
                }
                if (link.Id.Equals(this.modelLinkWithNextCondition.Value))
                {
                    this.linkType = link;
                    break;
                }
            }

            this.modelValue1 = (StringAttribute)this.parameter.GetAttribute("Value1");
            this.value1 = this.modelValue1.Value;

            this.modelValue2 = (StringAttribute)this.parameter.GetAttribute("Value2");
            this.value2 = this.modelValue2.Value;

            this.modelValue3 = (StringAttribute)this.parameter.GetAttribute("Value3");
            this.value3 = this.modelValue3.Value;

            this.modelValue4 = (StringAttribute)this.parameter.GetAttribute("Value4");
            this.value4 = this.modelValue4.Value;

            this.modelValue5 = (StringAttribute)this.parameter.GetAttribute("Value5");
            this.value5 = this.modelValue5.Value;

            // A lookup runs only when both path and device name are set, using this instance's
            // scope type. When nothing is found, triggerParameter stays null and TriggerParameter
            // returns null.
            if (string.IsNullOrEmpty(this.parameterPath) == false
                && string.IsNullOrEmpty(this.parameterDeviceName) == false)
            {
                var p = Utility.GetParameterInfoFromDeviceModel<TriggerParameterInfo>(
                    serviceManager.GetService<IDeviceParameterService>().RootDeviceModel,
                    this.scopeType,
                    this.parameterDeviceName,
                    this.parameterPath);
                if (p != null)
                {
                    // The lookup result is not kept; a new object is built from it, so later
                    // writes through TriggerParameter do not affect p.
                    this.triggerParameter = new TriggerParameterInfo(p.Id, p.Parameter, p.ScopeMapping);
                    this.triggerParameter.Type = this.type;
                    this.triggerParameter.HighLevel = this.value1;
                    this.triggerParameter.LowLevel = this.value2;
                    this.triggerParameter.Enabled = this.enabled;
                    this.triggerParameter.DeviceName = p.DeviceName;
                    this.triggerParameter.Tooltip = p.Tooltip;
                    this.triggerParameter.ConditionLinkWithNext = this.linkType;
                }
            }
        }

        /// <summary>
        /// Clear TriggerParameter data.
        /// </summary>
        private void ClearData()
        {
            // Store default values in parameter manager - All value = "".
            this.modelValue2.Value = string.Empty;
            // Value3 to Value5 are not reset here, and no in-memory field changes, so the
            // properties return their old values until set again.
            this.modelValue1.Value = string.Empty;

            this.modelType.Value = string.Empty;

            // Enabled default value = false.
            this.modelSelected.Value = false;

            this.modelParameterDeviceName.Value = string.Empty;
            this.modelParameterPath.Value = string.Empty;
            this.modelLinkWithNextCondition.Value = string.Empty;
        }

        /// <summary>
        /// This returns early when the path is empty, but not when only the device name is empty.
        /// Unlike LoadModel, it keeps the lookup result as returned, null included, and applies no
        /// cached values to it; the TriggerParameter getter writes them on its next read.
        /// </summary>
        internal void ReloadParameterList(ScopeType scopeType, ServiceManager servicesManager)
        {
            if (string.IsNullOrEmpty(this.parameterPath)) return;
            var deviceParameterService = servicesManager.GetService<IDeviceParameterService>();

            this.triggerParameter = Utility.GetParameterInfoFromDeviceModel<TriggerParameterInfo>(
                deviceParameterService.RootDeviceModel,
                scopeType,
                this.parameterDeviceName,
                this.parameterPath);
        }
    }
}
