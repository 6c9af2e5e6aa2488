/*
 * Loads one scope type's channel description from the parameter model into this object.
 * LoadFromModel finds the scope-type subgroup under DeviceParameters/Scope and reads the maximum
 * channel count. It then picks the slow or fast channel-parameter group, plus the duration, rate,
 * rate-duration compatibility and preset groups under the matching sampling group. Each source is
 * converted into its own list: channel parameter infos, RateDuration durations and rates, Rdc
 * pairs and Presets. Callers read these lists through the getters after a successful load.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ScopeGUI.Controller;
using ScopeGUI.Services;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Architecture
{
    public class ChannelSettings : IParameterModelAware
    {
        /// <summary>
        /// The five lists are created once in the constructor and only appended to, so a repeated
        /// load duplicates every entry.
        /// </summary>
        private readonly IList<IParameterInfo> channelParameters;
        private readonly string deviceName;
        private readonly ScopeType scopeType;
        private readonly List<RateDuration> supportedDurations;
        private readonly List<Preset> supportedPresets;
        private readonly List<Rdc> supportedRateDurationCompatibilities;
        private readonly List<RateDuration> supportedRates;
        /// <summary>
        /// Stays 0 until LoadFromModel succeeds in reaching the scope-type subgroup.
        /// </summary>
        private int maxChannels;
        private ScopeGUI.Architecture.ScopeModel.DeviceScopeAttributeMapping scopeMapping;

        private const string _GrpFastChannelParameters = "FastSupportedChannelParameters";
        private const string _GrpFastDuration = "FastDurations";
        private const string _GrpFastPresets = "FastPresets";
        private const string _GrpFastRate = "FastRates";
        private const string _GrpFastRateDuration = "FastRateDurationCompatibilities";
        private const string _GrpFastSampling = "FastSampling";
        private const string _GrpSlowChannelParameters = "SlowSupportedChannelParameters";
        private const string _GrpSlowDuration = "SlowDurations";
        private const string _GrpSlowPresets = "SlowPresets";
        private const string _GrpSlowRate = "SlowRates";
        private const string _GrpSlowRateDuration = "SlowRateDurationCompatibilities";
        private const string _GrpSlowSampling = "SlowSampling";
        private const string _MaxSupportedChannels = "MaxSupportedChannels";
        private const string _Rate = "Rate";
        private const string _Value = "ScopeValue";


        public ChannelSettings(ScopeType scopeType, string deviceName, ScopeGUI.Architecture.ScopeModel.DeviceScopeAttributeMapping scopeMapping)
        {
            // Only the device name is checked; scopeMapping is stored as given.
            if (string.IsNullOrEmpty(deviceName))
                throw new ArgumentNullException("deviceName");

            this.scopeType = scopeType;
            this.deviceName = deviceName;
            this.scopeMapping = scopeMapping;
            this.channelParameters = new List<IParameterInfo>();
            this.supportedDurations = new List<RateDuration>();
            this.supportedPresets = new List<Preset>();
            this.supportedRateDurationCompatibilities = new List<Rdc>();
            this.supportedRates = new List<RateDuration>();
        }

        public IList<IParameterInfo> ChannelParameters
        {
            get { return this.channelParameters; }
        }

        public List<RateDuration> SupportedDurations
        {
            get { return this.supportedDurations; }
        }

        public List<Preset> SupportedPresets
        {
            get { return this.supportedPresets; }
        }

        public List<RateDuration> SupportedRates
        {
            get { return this.supportedRates; }
        }

        public List<Rdc> SupportedRateDurationCompatibilities
        {
            get { return this.supportedRateDurationCompatibilities; }
        }

        public int MaxChannels
        {
            get { return this.maxChannels; }
        }

        /// <summary>
        /// Returns false if the DeviceParameters model, its Scope group or the scope-type subgroup
        /// is missing, and true after all lists are filled. Malformed numbers throw instead of
        /// returning false.
        /// </summary>
        public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager serviceManager)
        {
            IModel deviceModel = parametersManagerPort.GetModel("DeviceParameters");
            if (deviceModel == null)
                return false;
            if (deviceModel.GetGroup("Scope") == null)
                return false;
            IGroup rootScopeGroup = deviceModel.GetGroup("Scope").GetSubgroup(this.scopeType.ToString());
            if (rootScopeGroup == null)
                return false;

            // The maximum channel count is read before the fast/slow branch, so both scope types
            // share this attribute name.
            this.maxChannels = int.Parse(((ParametersManager.Valorizations.Attributes.IAttribute) rootScopeGroup.GetAttribute(_MaxSupportedChannels)).AsString());

            IGroup scopeChannelGroup;
            IGroup scopeDurationGroup;
            IGroup scopeRateGroup;
            IGroup scopeRdcGroup;
            IGroup scopePresetGroup;

            // get fast or slow group
            if (this.scopeType == ScopeType.SlowScope)
            {
                // The same sampling subgroup is looked up once for each of the four collections
                // beneath it.
                scopeChannelGroup = rootScopeGroup.GetSubgroup(_GrpSlowChannelParameters);
                scopeDurationGroup = rootScopeGroup.GetSubgroup(_GrpSlowSampling).GetSubgroup(_GrpSlowDuration);
                scopeRateGroup = rootScopeGroup.GetSubgroup(_GrpSlowSampling).GetSubgroup(_GrpSlowRate);
                scopeRdcGroup = rootScopeGroup.GetSubgroup(_GrpSlowSampling).GetSubgroup(_GrpSlowRateDuration);
                scopePresetGroup = rootScopeGroup.GetSubgroup(_GrpSlowSampling).GetSubgroup(_GrpSlowPresets);
            }
            else
            {
                // Any scope type other than SlowScope takes the fast groups.
                scopeChannelGroup = rootScopeGroup.GetSubgroup(_GrpFastChannelParameters);
                scopeDurationGroup = rootScopeGroup.GetSubgroup(_GrpFastSampling).GetSubgroup(_GrpFastDuration);
                scopeRateGroup = rootScopeGroup.GetSubgroup(_GrpFastSampling).GetSubgroup(_GrpFastRate);
                scopeRdcGroup = rootScopeGroup.GetSubgroup(_GrpFastSampling).GetSubgroup(_GrpFastRateDuration);
                scopePresetGroup = rootScopeGroup.GetSubgroup(_GrpFastSampling).GetSubgroup(_GrpFastPresets);
            }

            foreach (var parameter in scopeChannelGroup.GetParameters())
            {
                var model = new ChannelParameterInfo(parameter.Id, parameter, this.scopeMapping);
                // The stored value is whatever the utility returns for the wrapped parameter and
                // device name, not the wrapper itself.
                var channelParameterInfo = Utility._GetParameterInfoFromModel<ChannelParameterInfo>(model, this.deviceName,
                                                                                          parameter, this.scopeMapping);
                this.channelParameters.Add(channelParameterInfo);
            }

            foreach (var group in scopeDurationGroup.GetSubgroups())
            {
                var rateDuration = Utility.GetRateDurationFromGroup(group);
                // The utility can return null for a subgroup; such entries are dropped rather than
                // added as gaps.
                if (rateDuration != null)
                {
                    this.supportedDurations.Add(rateDuration);
                }
            }

            // Rates use the same conversion as durations, so both lists hold RateDuration objects.
            foreach (var group in scopeRateGroup.GetSubgroups())
            {
                var rateDuration = Utility.GetRateDurationFromGroup(group);
                if (rateDuration != null)
                {
                    this.supportedRates.Add(rateDuration);
                }
            }

            // Each compatibility entry is a subgroup holding exactly two child groups: one for the
            // rate and one for the duration.
            foreach (var subGroup in scopeRdcGroup.GetSubgroups())
            {
                // Entries with any other child count are skipped silently.
                if (subGroup.GetSubgroups().Count == 2)
                {
                    double rate = 0;
                    double duration = 0;
                    foreach (IGroup parameterGroup in subGroup.GetSubgroups())
                    {
                        // A child whose Id contains "Rate" supplies the rate; the other child
                        // supplies the duration. Values are parsed with the invariant culture, so
                        // "2.5" means 2.5 under every locale. For example, children "Rate" =
                        // "1000" and "Duration" = "2.5" give Rdc(1000, 2.5). If both Ids contain
                        // "Rate", the later child wins and the duration stays 0.
                        if (parameterGroup.Id.Contains(_Rate))
                            rate = double.Parse(((ParametersManager.Valorizations.Attributes.IAttribute) parameterGroup.GetAttribute(_Value)).AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        else
                            duration = double.Parse(((ParametersManager.Valorizations.Attributes.IAttribute) parameterGroup.GetAttribute(_Value)).AsString(), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    // A value not found among the children stays 0 in the stored pair.
                    this.supportedRateDurationCompatibilities.Add(new Rdc(rate, duration));
                }
            }

            foreach (var subGroup in scopePresetGroup.GetSubgroups())
            {
                // Unlike durations and rates, presets are added without a null check.
                this.supportedPresets.Add(Utility.GetPresetFromGroup(subGroup));
            }

            return true;
        }
    }
}
