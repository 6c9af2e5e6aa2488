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
        private readonly string id;
        private StringAttribute modelLinkWithNextCondition;

        private bool enabled;
        private BooleanAttribute modelSelected;

        private EnumDataObject linkType;

        private EnumDataObject type;
        private StringAttribute modelType;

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
            this.modelParameterDeviceName = (StringAttribute)this.parameter.GetAttribute("ParameterDeviceName");
            this.modelParameterPath = (StringAttribute)this.parameter.GetAttribute("ParameterPath");
            this.parameterDeviceName = this.modelParameterDeviceName.Value;
            this.parameterPath = this.modelParameterPath.Value;

            this.modelSelected = (BooleanAttribute)this.parameter.GetAttribute("Selected");
            this.enabled = this.modelSelected.Value;

            this.modelType = (StringAttribute)this.parameter.GetAttribute("Type");
            string key = this.modelType.AsString();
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
            this.modelValue1.Value = string.Empty;

            this.modelType.Value = string.Empty;

            // Enabled default value = false.
            this.modelSelected.Value = false;

            this.modelParameterDeviceName.Value = string.Empty;
            this.modelParameterPath.Value = string.Empty;
            this.modelLinkWithNextCondition.Value = string.Empty;
        }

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

    /// <summary>
    /// TriggerData handle.
    /// </summary>
    public class TriggerData
    {
        private readonly IConfiguration triggerConfiguration;
        private readonly List<TriggerCondition> conditions = new List<TriggerCondition>();

        private double delay;
        private DoubleAttribute modelDelay;

        private DoubleAttribute modelFilter;
        private readonly string triggerId;
        private readonly ServiceManager serviceManager;
        private readonly ScopeType scopeType;
        
        private double filter;

        /// <summary>
        /// TriggerData.
        /// </summary>
        /// <param name="triggerConfiguration"></param>
        /// <param name="serviceManager"></param>
        /// <param name="scopeType"></param>
        public TriggerData(IConfiguration triggerConfiguration, ServiceManager serviceManager, ScopeType scopeType)
        {
            this.triggerConfiguration = triggerConfiguration;
            this.triggerId = triggerConfiguration.Id;
            this.serviceManager = serviceManager;
            this.scopeType = scopeType;
            LoadModel();
        }

        /// <summary>
        /// Delay property.
        /// </summary>
        public double Delay
        {
            set
            {
                if (this.delay != value)
                {
                    this.delay = value;

                    // Store value in parameter manager.
                    this.modelDelay.Value = this.delay;
                }
            }
            get { return this.delay; }
        }

        /// <summary>
        /// Filter property.
        /// </summary>
        public double Filter
        {
            set
            {
                if (this.filter != value)
                {
                    this.filter = value;

                    // Store value in parameter manager.
                    this.modelFilter.Value = this.filter;
                }
            }
            get { return this.filter; }
        }

        /// <summary>
        /// Conditions property.
        /// </summary>
        public List<TriggerCondition> Conditions
        {
            get { return this.conditions; }
        }

        /// <summary>
        /// TriggerId.
        /// </summary>
        public string TriggerId
        {
            get
            {
                return this.triggerId;
            }
        }

        /// <summary>
        /// Load model.
        /// </summary>
        private void LoadModel()
        {
            // Get Parameter values.
            this.modelDelay =
                (DoubleAttribute)this.triggerConfiguration.GetAttribute(Constants.SelectedDelay);
            this.delay = this.modelDelay.Value;

            // Trigger Filter.
            this.modelFilter =
                this.triggerConfiguration.GetAttribute(Constants.SelectedFilter) as DoubleAttribute;
            this.filter = this.modelFilter.Value;

            foreach (IParameter p in this.triggerConfiguration.GetParameters())
            {
                conditions.Add(new TriggerCondition(p, this.serviceManager, this.scopeType));
            }
        }
        #region Get/Set functions

        /// <summary>
        /// Add TriggerParameter.
        /// </summary>
        /// <param name="parameterInfo"></param>
        /// <returns></returns>
        internal bool AddParameter(TriggerParameterInfo parameterInfo)
        {
            int i = 0;

            foreach (TriggerCondition c in this.conditions)
            {
                if (string.IsNullOrEmpty(c.ParameterDeviceName) &&
                    string.IsNullOrEmpty(c.ParameterPath))
                {
                    c.ParameterPath = parameterInfo.Path;
                    c.Enabled = parameterInfo.Enabled;
                    c.Linked = false;
                    c.Type = parameterInfo.Type;
                    c.Value1 = parameterInfo.HighLevel;
                    c.Value2 = parameterInfo.LowLevel;
                    c.ParameterDeviceName = parameterInfo.DeviceName;
                    c.ParameterId = parameterInfo.Id;
                    c.LinkType = parameterInfo.ConditionLinkWithNext;
                    c.TriggerParameter = parameterInfo;
                    if (i > 0)
                        this.conditions[i - 1].Linked = true;
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Add TriggerParameter.
        /// </summary>
        /// <param name="parameterInfo"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        internal bool AddParameter(TriggerParameterInfo parameterInfo, int index)
        {
            TriggerCondition c = null;
            if (this.conditions.Count > 0)
                c = this.conditions[index];

            if (c != null)
            {
                c.ParameterPath = parameterInfo.Path;
                c.Enabled = parameterInfo.Enabled;
                c.Linked = false;
                c.Type = parameterInfo.Type;
                c.Value1 = parameterInfo.HighLevel;
                c.Value2 = parameterInfo.LowLevel;
                c.ParameterDeviceName = parameterInfo.DeviceName;
                c.ParameterId = parameterInfo.Id;
                c.LinkType = parameterInfo.ConditionLinkWithNext;
                c.TriggerParameter = parameterInfo;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Modify TriggerParameter.
        /// </summary>
        /// <param name="oldParameterInfo"></param>
        /// <param name="newParameterInfo"></param>
        /// <returns></returns>
        internal bool ModifyParameter(TriggerParameterInfo oldParameterInfo, TriggerParameterInfo newParameterInfo)
        {
            foreach (TriggerCondition c in this.conditions)
            {
                if (string.IsNullOrEmpty(c.ParameterDeviceName) == false &&
                    string.IsNullOrEmpty(c.ParameterPath) == false &&
                    c.ParameterPath.Equals(oldParameterInfo.Path) &&
                    c.ParameterDeviceName.Equals(oldParameterInfo.DeviceName))
                {
                    c.ParameterPath = newParameterInfo.Path;
                    c.Enabled = newParameterInfo.Enabled;
                    c.Linked = false;
                    c.Type = newParameterInfo.Type;
                    c.Value1 = newParameterInfo.HighLevel;
                    c.Value2 = newParameterInfo.LowLevel;
                    c.ParameterDeviceName = newParameterInfo.DeviceName;
                    c.ParameterId = newParameterInfo.Id;
                    c.LinkType = newParameterInfo.ConditionLinkWithNext;
                    c.TriggerParameter = newParameterInfo;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Remove TriggerParameter.
        /// </summary>
        /// <param name="parameterInfo"></param>
        /// <returns></returns>
        internal bool RemoveParameter(TriggerParameterInfo parameterInfo)
        {
            bool beginShiftTriggerParameters = false;

            for (int i = 0; i + 1 < this.conditions.Count; i++)
            {
                if (this.conditions[i].ParameterPath.Equals(parameterInfo.Path) &&
                    this.conditions[i].ParameterDeviceName.Equals(parameterInfo.DeviceName))
                {
                    beginShiftTriggerParameters = true;
                }

                if (beginShiftTriggerParameters)
                {
                    this.conditions[i].ParameterPath = this.conditions[i + 1].ParameterPath;
                    this.conditions[i].Enabled = this.conditions[i + 1].Enabled;
                    this.conditions[i].Type = this.conditions[i + 1].Type;
                    this.conditions[i].Linked = this.conditions[i + 1].Linked;
                    this.conditions[i].Value1 = this.conditions[i + 1].Value1;
                    this.conditions[i].Value2 = this.conditions[i + 1].Value2;
                    this.conditions[i].Value3 = this.conditions[i + 1].Value3;
                    this.conditions[i].Value4 = this.conditions[i + 1].Value4;
                    this.conditions[i].Value5 = this.conditions[i + 1].Value5;
                    this.conditions[i].LinkType = this.conditions[i + 1].LinkType;
                    this.conditions[i].ParameterDeviceName = this.conditions[i + 1].ParameterDeviceName;
                    this.conditions[i].ParameterId = this.conditions[i + 1].ParameterId;
                    this.conditions[i].TriggerParameter = this.conditions[i + 1].TriggerParameter;
                }
            }
            int lastIndex = this.conditions.Count - 1;
            this.conditions[lastIndex].ParameterPath = string.Empty;
            this.conditions[lastIndex].Enabled = false;
            this.conditions[lastIndex].Linked = false;
            this.conditions[lastIndex].Value1 = string.Empty;
            this.conditions[lastIndex].Value2 = string.Empty;
            this.conditions[lastIndex].Value3 = string.Empty;
            this.conditions[lastIndex].Value4 = string.Empty;
            this.conditions[lastIndex].Value5 = string.Empty;
            this.conditions[lastIndex].ParameterDeviceName = string.Empty;
            this.conditions[lastIndex].ParameterId = string.Empty;
            this.conditions[lastIndex].TriggerParameter = null;

            return false;
        }

        #endregion // Get/Set functions
    }

    /// <summary>
    /// Triggers handle.
    /// </summary>
    public class Triggers
    {
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IParametersManagerPort scopeParameter;
        private readonly ScopeType scopeType;

        private StandardExpertTrigger expertTrigger;

        private StringAttribute modelSelectedDisplay;
        private TriggerType selectedDisplay;

        private StandardExpertTrigger standardTrigger;
        private ServiceManager serviceManager;

        /// <summary>
        /// Triggers.
        /// </summary>
        public Triggers(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager serviceManager)
        {
            this.scopeType = scopeType;

            this.scopeParameter = scopeParameter;
            this.serviceManager = serviceManager;
            this.iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();

            LoadModel();
        }

        /// <summary>
        /// ActiveTrigger property.
        /// </summary>
        public StandardExpertTrigger ActiveTrigger
        {
            get
            {
                if (selectedDisplay == TriggerType.Expert)
                {
                    return this.expertTrigger;
                }
                else
                {
                    return this.standardTrigger;
                }
            }
        }

        /// <summary>
        /// SelectedDisplay.
        /// </summary>
        public TriggerType SelectedDisplay
        {
            set
            {
                if (this.selectedDisplay.Equals(value) == false)
                {
                    this.selectedDisplay = value;
                    this.modelSelectedDisplay.Value = this.selectedDisplay.ToString();
                }
            }

            get { return this.selectedDisplay; }
        }

        /// <summary>
        /// Expert.
        /// </summary>
        public StandardExpertTrigger Expert
        {
            get { return this.expertTrigger; }
        }

        /// <summary>
        /// Standard.
        /// </summary>
        public StandardExpertTrigger Standard
        {
            get { return this.standardTrigger; }
        }

        /// <summary>
        /// Load model.
        /// </summary>
        private void LoadModel()
        {
            IModel model = this.scopeParameter.GetModel(Constants.ScopeModelName);

            if (model == null)
            {
                return;
            }
            if (model.GetConfiguration(Constants.ScopeConfig) == null)
            {
                return;
            }

            // Get ScopeConfiguration.
            IConfiguration scopeConfiguration = model.GetConfiguration(scopeType.ToString());

            IConfiguration triggersConfiguration;
            if (scopeType == ScopeType.SlowScope)
            {
                triggersConfiguration = scopeConfiguration.GetSubConfiguration(Constants.SlowTriggers);

                if (triggersConfiguration == null)
                {
                    return;
                }
                this.expertTrigger = new StandardExpertTrigger(scopeType, Constants.Expert, triggersConfiguration, this.serviceManager);
                this.standardTrigger = new StandardExpertTrigger(scopeType, Constants.Standard, triggersConfiguration, this.serviceManager);
            }
            else
            {
                triggersConfiguration = scopeConfiguration.GetSubConfiguration(Constants.FastTriggers);

                if (triggersConfiguration == null)
                {
                    return;
                }
                this.expertTrigger = new StandardExpertTrigger(scopeType, Constants.Expert, triggersConfiguration, this.serviceManager);
                this.standardTrigger = new StandardExpertTrigger(scopeType, Constants.Standard, triggersConfiguration, this.serviceManager);
            }
            this.modelSelectedDisplay =
                (StringAttribute)triggersConfiguration.GetAttribute(Constants.SelectedDisplay);
            string triggerType = this.modelSelectedDisplay.Value;

            this.selectedDisplay = triggerType.Equals(Constants.Expert) ? TriggerType.Expert : TriggerType.Standard;
        }

        #region get/Set functions

        internal List<ParameterInfo> GetSelectedParameterList()
        {
            var ret = new List<ParameterInfo>();
            foreach (TriggerCondition c in this.ActiveTrigger.TriggerList[0].Conditions)
            {
                if (string.IsNullOrEmpty(c.ParameterDeviceName) == false && string.IsNullOrEmpty(c.ParameterPath) == false)
                {
                    ret.Add(c.TriggerParameter);
                }
            }
            return ret;
        }

        internal List<ParameterInfo> GetSelectedStartStopParameterList()
        {
            var ret = new List<ParameterInfo>();
            foreach (TriggerCondition c in this.ActiveTrigger.TriggerList[0].Conditions)
            {
                if (string.IsNullOrEmpty(c.ParameterDeviceName) == false && string.IsNullOrEmpty(c.ParameterPath) == false)
                {
                    ret.Add(c.TriggerParameter);
                }
            }
            foreach (TriggerCondition c in this.ActiveTrigger.TriggerList[1].Conditions)
            {
                if (string.IsNullOrEmpty(c.ParameterDeviceName) == false && string.IsNullOrEmpty(c.ParameterPath) == false)
                {
                    ret.Add(c.TriggerParameter);
                }
            }
            return ret;
        }

        internal void ReloadParameterList(ScopeType scopeType)
        {

            foreach (var t in this.standardTrigger.TriggerList)
            {
                foreach (TriggerCondition c in t.Conditions)
                {
                    c.ReloadParameterList(scopeType, this.serviceManager);
                }
            }
            foreach (var t in this.expertTrigger.TriggerList)
            {
                foreach (TriggerCondition c in t.Conditions)
                {
                    c.ReloadParameterList(scopeType, this.serviceManager);
                }
            }
        }

        #endregion
    }
}
