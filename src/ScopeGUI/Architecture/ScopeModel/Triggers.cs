/*
 * Loads the slow or fast scope's trigger settings from the parameter-manager model and exposes two
 * StandardExpertTrigger sets, expert and standard, built from the same triggers configuration. It
 * also keeps which of the two is shown. The constructor stores its inputs and then calls
 * LoadModel, which returns early when the model, the scope configuration or the triggers
 * sub-configuration is missing; that leaves both sets and the display attribute null.
 * SelectedDisplay chooses what ActiveTrigger returns and writes the choice back as text. The
 * internal helpers gather the filled slots of the active set's first one or two TriggerData, or
 * reload parameter lists in both sets.
 */
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// Triggers handle.
    /// </summary>
    public class Triggers
    {
        private readonly IDeviceParameterService iDeviceParameterService;
        /// <summary>
        /// Port from which LoadModel fetches the scope model by name.
        /// </summary>
        private readonly IParametersManagerPort scopeParameter;
        private readonly ScopeType scopeType;

        /// <summary>
        /// Built in LoadModel with Constants.Expert as its name; null if LoadModel returned early.
        /// </summary>
        private StandardExpertTrigger expertTrigger;

        /// <summary>
        /// Attribute holding the display choice as text; LoadModel reads it, and SelectedDisplay
        /// writes the enum name into it.
        /// </summary>
        private StringAttribute modelSelectedDisplay;
        /// <summary>
        /// Set from modelSelectedDisplay in LoadModel; keeps the enum default if LoadModel returns
        /// early.
        /// </summary>
        private TriggerType selectedDisplay;

        /// <summary>
        /// Built in LoadModel with Constants.Standard as its name, from the same configuration as
        /// expertTrigger.
        /// </summary>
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

            // Runs after the fields are assigned because LoadModel uses scopeParameter, scopeType
            // and serviceManager.
            LoadModel();
        }

        /// <summary>
        /// ActiveTrigger property.
        /// </summary>
        public StandardExpertTrigger ActiveTrigger
        {
            get
            {
                // Any value other than Expert selects the standard set.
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
                // Writes only on change. The stored text is the enum name, which LoadModel later
                // compares with Constants.Expert to restore the choice.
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

            // Each missing piece ends loading quietly, with both trigger sets and the display
            // attribute left null.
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
            // SlowScope reads the SlowTriggers sub-configuration; every other scope type reads
            // FastTriggers.
            if (scopeType == ScopeType.SlowScope)
            {
                triggersConfiguration = scopeConfiguration.GetSubConfiguration(Constants.SlowTriggers);

                if (triggersConfiguration == null)
                {
                    return;
                }
                // Both sets share triggersConfiguration and differ only in the name passed in.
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
            // A hard cast, so a SelectedDisplay attribute of another type throws
            // InvalidCastException.
            this.modelSelectedDisplay =
                (StringAttribute)triggersConfiguration.GetAttribute(Constants.SelectedDisplay);
            string triggerType = this.modelSelectedDisplay.Value;

            // Only an exact, case-sensitive match with Constants.Expert gives Expert; any other
            // text gives Standard.
            this.selectedDisplay = triggerType.Equals(Constants.Expert) ? TriggerType.Expert : TriggerType.Standard;
        }

        #region get/Set functions

        /// <summary>
        /// Returns the TriggerParameter of each filled slot (device name and path both non-empty)
        /// of the active set's first TriggerData, in slot order. The active TriggerList needs at
        /// least one entry.
        /// </summary>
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

        /// <summary>
        /// Applies the same filter over entries 0 and 1 of the active TriggerList, with entry 0's
        /// parameters first. It needs at least two entries and keeps a parameter twice if both
        /// entries hold it.
        /// </summary>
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

        /// <summary>
        /// Uses the scopeType argument, which hides the field of the same name, and refreshes every
        /// condition of both sets, not only the active one.
        /// </summary>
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
