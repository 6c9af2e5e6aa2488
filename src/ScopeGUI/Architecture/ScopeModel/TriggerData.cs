/*
 * Holds one trigger's delay, filter and an ordered list of condition slots, all loaded from a
 * parameter-manager configuration, and edits those slots as trigger parameters are added, replaced
 * or removed. The constructor reads the delay and filter attributes and builds one
 * TriggerCondition per configuration parameter, so the number of slots is set at load time. Delay
 * and Filter write changes back into the same attribute objects they were read from. A slot counts
 * as free when both its device name and path are null or empty. AddParameter fills the first free
 * slot, and RemoveParameter shifts later slots down one place.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// TriggerData handle.
    /// </summary>
    public class TriggerData
    {
        /// <summary>
        /// Source of the delay and filter attributes and of the parameters that become condition
        /// slots.
        /// </summary>
        private readonly IConfiguration triggerConfiguration;
        /// <summary>
        /// Slots created in LoadModel; after that, methods of this class change entries in place
        /// and never add or remove them.
        /// </summary>
        private readonly List<TriggerCondition> conditions = new List<TriggerCondition>();

        /// <summary>
        /// Cached copy of modelDelay.Value taken at load; the Delay setter keeps the two in step.
        /// </summary>
        private double delay;
        private DoubleAttribute modelDelay;

        /// <summary>
        /// Looked up with an 'as' cast, so a SelectedFilter attribute of another type leaves this
        /// null and LoadModel throws when it reads Value.
        /// </summary>
        private DoubleAttribute modelFilter;
        private readonly string triggerId;
        private readonly ServiceManager serviceManager;
        private readonly ScopeType scopeType;
        
        /// <summary>
        /// Cached copy of modelFilter.Value; the Filter setter keeps the two in step.
        /// </summary>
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
            // Runs last because LoadModel reads triggerConfiguration and hands serviceManager and
            // scopeType to each new TriggerCondition, so all three must be assigned first.
            LoadModel();
        }

        /// <summary>
        /// Delay property.
        /// </summary>
        public double Delay
        {
            set
            {
                // Only a changed value is written to the attribute, so setting the current delay
                // again leaves the model untouched.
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
                // Same change check as Delay: an equal value skips the write to modelFilter.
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
            // Returns the list itself, not a copy, so a caller editing an entry edits this
            // trigger's slots.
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
            // The cast above throws InvalidCastException if SelectedDelay is not a
            // DoubleAttribute; seeding the field here makes the Delay getter match the model from
            // the start.
            this.delay = this.modelDelay.Value;

            // Trigger Filter.
            this.modelFilter =
                this.triggerConfiguration.GetAttribute(Constants.SelectedFilter) as DoubleAttribute;
            this.filter = this.modelFilter.Value;

            // One slot per configuration parameter, in the order GetParameters yields them; this
            // count bounds how many parameters AddParameter can place.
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
            // Tracks the index of c so the previous slot can be reached once a free one is found.
            int i = 0;

            foreach (TriggerCondition c in this.conditions)
            {
                // The first slot with both device name and path null or empty is taken.
                if (string.IsNullOrEmpty(c.ParameterDeviceName) &&
                    string.IsNullOrEmpty(c.ParameterPath))
                {
                    c.ParameterPath = parameterInfo.Path;
                    c.Enabled = parameterInfo.Enabled;
                    // The new slot ends the chain, so it is not linked to a following one.
                    c.Linked = false;
                    c.Type = parameterInfo.Type;
                    // HighLevel maps to Value1 and LowLevel to Value2, the same mapping used by
                    // the other edit methods.
                    c.Value1 = parameterInfo.HighLevel;
                    c.Value2 = parameterInfo.LowLevel;
                    c.ParameterDeviceName = parameterInfo.DeviceName;
                    c.ParameterId = parameterInfo.Id;
                    c.LinkType = parameterInfo.ConditionLinkWithNext;
                    c.TriggerParameter = parameterInfo;
                    // Links the previous slot to the new one. Example: slots 0 and 1 filled and
                    // slot 2 free, so slot 2 is filled and slot 1 gets Linked = true. Slot 0 has
                    // no previous slot.
                    if (i > 0)
                        this.conditions[i - 1].Linked = true;
                    return true;
                }
                i++;
            }
            // No free slot was found, so nothing changes.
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
            // An empty list leaves c null and returns false; otherwise index must lie in
            // 0..Count-1 or the List indexer throws ArgumentOutOfRangeException.
            TriggerCondition c = null;
            if (this.conditions.Count > 0)
                c = this.conditions[index];

            // The slot is overwritten whether or not it is filled, and unlike the other overload
            // the previous slot's Linked flag is left as it was.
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
                // Finds the first slot whose path and device name equal the old info. The
                // null-or-empty checks skip free slots before Equals is called on their strings.
                if (string.IsNullOrEmpty(c.ParameterDeviceName) == false &&
                    string.IsNullOrEmpty(c.ParameterPath) == false &&
                    c.ParameterPath.Equals(oldParameterInfo.Path) &&
                    c.ParameterDeviceName.Equals(oldParameterInfo.DeviceName))
                {
                    c.ParameterPath = newParameterInfo.Path;
                    c.Enabled = newParameterInfo.Enabled;
                    // Only the replaced slot's Linked flag is reset; its neighbours keep theirs.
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
            // Set once the matching slot is reached; from then on each slot takes the fields of
            // the one after it.
            bool beginShiftTriggerParameters = false;

            // Stops at Count - 2 because each step reads slot i + 1; the last slot is handled
            // after the loop.
            for (int i = 0; i + 1 < this.conditions.Count; i++)
            {
                // Equals is called on the slot's own strings, so every slot tested needs a
                // non-null ParameterPath and ParameterDeviceName.
                if (this.conditions[i].ParameterPath.Equals(parameterInfo.Path) &&
                    this.conditions[i].ParameterDeviceName.Equals(parameterInfo.DeviceName))
                {
                    beginShiftTriggerParameters = true;
                }

                if (beginShiftTriggerParameters)
                {
                    // Shift down by one. Example: with slots A, B, C and B removed, at i = 1 slot
                    // 1 takes C's fields and the loop ends. Slot 2 is then cleared, leaving A, C,
                    // free.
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
            // The last slot is always cleared here. A parameter held in the last slot is removed
            // by this step alone, because the loop never tests that slot. Type and LinkType are
            // left as they were.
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

            // False is returned on every path.
            return false;
        }

        #endregion // Get/Set functions
    }
}
