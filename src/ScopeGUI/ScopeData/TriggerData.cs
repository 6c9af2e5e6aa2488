/*
 * Exposes the active scope's trigger capabilities: supported modes, types, conditions, delays and
 * filters, plus flags for forced trigger, trigger disable and multiple triggers. Every getter
 * reads DeviceParameterService.ActiveScopeCapabilities on each call and falls back to a new empty
 * list or false when it is null. Results therefore follow whichever capabilities are active at the
 * moment of the call.
 */
using System.Collections.Generic;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
    public class TriggerData : WidgetData
    {
        public TriggerData(ServiceManager serviceManager)
            : base(serviceManager)
        { }

        public List<EnumDataObject> SupportedModes
        {
            get
            {
                // The empty fallback is a fresh list on each call; a caller can bind to it, but
                // nothing written to it is kept.
                if (DeviceParameterService.ActiveScopeCapabilities == null) return new List<EnumDataObject>();
                return DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerModes;
            }
        }

        public List<EnumDataObject> SupportedTypes
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return new List<EnumDataObject>();
                return DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerTypes;
            }
        }

        public List<EnumDataObject> SupportedTriggerConditions
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return new List<EnumDataObject>();
                return DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerConditions;
            }
        }

        public List<RateDuration> SupportedDelays
        {
            get
            {
                // Delays and filters are RateDuration entries, like the rate and duration lists of
                // ChannelData.
                if (DeviceParameterService.ActiveScopeCapabilities == null) return new List<RateDuration>();
                return DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerDelays;
            }
        }

        public List<RateDuration> SupportedFilters
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return new List<RateDuration>();
                return DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerFilters;
            }
        }

        public bool IsForceTriggerSupported
        {
            get
            {
                // False while no capabilities are loaded, so forced trigger reads as unsupported
                // until a scope's capabilities are present.
                if (DeviceParameterService.ActiveScopeCapabilities == null) return false;
                return DeviceParameterService.ActiveScopeCapabilities.ForceTriggerSupported;
            }
        }

        public bool IsTriggerDisableSupported
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return false;
                return DeviceParameterService.ActiveScopeCapabilities.TriggerDisableSupported;
            }
        }

        public bool MultiTriggerSupported
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return false;
                return DeviceParameterService.ActiveScopeCapabilities.MultiTriggerSupported;
            }
        }
    }
}
