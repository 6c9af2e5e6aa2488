/*
 * Exposes the active scope's channel capabilities: the maximum channel count and the supported
 * durations, rates, preset rates and Rdc entries. Each getter returns an empty list or 0 while
 * IDeviceParameterService has no active capabilities.
 */
using System.Collections.Generic;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
    public class ChannelData : WidgetData
    {
        public ChannelData(ServiceManager serviceManager)
            : base(serviceManager)
        { }

        public List<RateDuration> SupportedDurations
        {
            get
            {
                // A new empty list is created on each call, so items a caller adds to it are not
                // kept.
                if (DeviceParameterService.ActiveScopeCapabilities == null) return new List<RateDuration>();
                return DeviceParameterService.ActiveScopeCapabilities.SupportedDurations;
            }
        }

        /// <summary>
        /// Returns the maximum number of channels.
        /// </summary>
        public int ScopeMaxParameters
        {
            get
            {
                // Hides WidgetData's settable ScopeMaxParameters, so the value seen depends on the
                // reference type: MaxSupportedChannels here, and the stored value through
                // WidgetData.
                if (DeviceParameterService.ActiveScopeCapabilities == null) return 0;
                return DeviceParameterService.ActiveScopeCapabilities.MaxSupportedChannels;
            }
        }

        public List<RateDuration> SupportedRates
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return new List<RateDuration>();
                return DeviceParameterService.ActiveScopeCapabilities.SupportedRates;
            }
        }
        
        public List<Preset> SupportedPresetRates
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return new List<Preset>();
                return DeviceParameterService.ActiveScopeCapabilities.SupportedPresetRates;
            }
        }

        public List<Rdc> SupportedRdc
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return new List<Rdc>();
                return DeviceParameterService.ActiveScopeCapabilities.SupportedRdc;
            }
        }
    }
}
