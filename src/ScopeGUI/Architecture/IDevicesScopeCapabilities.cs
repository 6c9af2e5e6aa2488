using System.Collections.Generic;
using ScopeGUI.Controller;

namespace ScopeGUI.Architecture {
    /// <summary>
    /// Has the list of required modes, enums, durations, rates, etc. required for the GUI
    /// </summary>
    public interface IDevicesScopeCapabilities {
        /// <summary>
        /// Determines whether selecting the <see cref="ScopeType"/> is supported
        /// </summary>
        /// <value>true or false</value>
        bool ScopeTypeSupported { get; set; }
        /// <summary>
        /// Remaining Time is supported
        /// </summary>
        /// <value>true or false</value>
        bool RemainingTimeSupported { get; set; }
        /// <summary>
        /// In HD3 and bench this is different from the remaining ratio, for HD3 and bench need a drop down to select between %-hh-min-sec otherwise % only
        /// </summary>
        /// <value>string</value>
        string RemainingTimeUnit { get; set; }
        /// <summary>
        /// Determines whether the trace data is persisted
        /// </summary>
        /// <value>true or false</value>
        bool PersistTraceData { get; set; }
        /// <summary>
        /// Indicates whether the settings were reset to default
        /// </summary>
        bool IsReseted { get;set; }
        /// <summary>
        /// Determines whether capture is supported
        /// </summary>
        /// <value>true or false</value>
        bool CaptureDataSupported { get; set; }
        /// <summary>
        /// Determines the maximum capture that can be stored in tool
        /// </summary>
        /// <value>integer or zero</value>
        int MaxSupportedCapturedData { get; set; }
        /// <summary>
        /// Determines the maximum channels that can be stored in tool
        /// </summary>
        /// <value>integer or zero</value>
        int MaxSupportedChannels { get; set; }
        /// <summary>
        /// Determines the maximum settings that can be stored in tool
        /// </summary>
        /// <value>integer or zero</value>
        int MaxSupportedSettings { get; set; }
        /// <summary>
        /// Determines whether forced trigger is supported
        /// </summary>
        /// <value>true or false</value>
        bool ForceTriggerSupported { get; set; }
        /// <summary>
        /// Determines whether trigger disable is supported
        /// </summary>
        /// <value>true or false</value>
        bool TriggerDisableSupported { get; set; }
        /// <summary>
        /// Determines whether to check the optional trigger(multi) check box
        /// </summary>
        /// <value>true or false</value>
        bool MultiTriggerSupported { get; set; }
        /// <summary>
        /// List of supported Durations
        /// </summary>
        /// <value>List of RateDuration</value>
        List<RateDuration> SupportedDurations { get; }
        /// <summary>
        /// List of supported rates
        /// </summary>
        /// <value>List of RateDuration</value>
        List<RateDuration> SupportedRates { get; }
        /// <summary>
        /// List of supported preset rates
        /// </summary>
        /// <value>List of Presets</value>
        List<Preset> SupportedPresetRates { get; }
        /// <summary>
        /// List of supported resolutions
        /// </summary>
        /// <value>List of Rdc(Resolution)</value>
        List<Rdc> SupportedRdc { get; }
        /// <summary>
        /// List of supported trigger modes
        /// </summary>
        /// <value>List of EnumDataObject on which we need to bind to the HMI control</value>
        List<ScopeModel.EnumDataObject> SupportedTriggerModes { get; }
        /// <summary>
        /// List of supported trigger types
        /// </summary>
        /// <value>List of EnumDataObject on which we need to bind to the HMI control</value>
        List<ScopeModel.EnumDataObject> SupportedTriggerTypes { get; }
        /// <summary>
        /// List of supported trigger delay in nano second units
        /// </summary>
        /// <value>List of RateDuration</value>
        List<RateDuration> SupportedTriggerDelays { get; }
        /// <summary>
        /// List of supported trigger filters in nano second units
        /// </summary>
        /// <value>List of RateDuration</value>
        List<RateDuration> SupportedTriggerFilters { get; }
        /// <summary>
        /// List of supported trigger conditions
        /// </summary>
        /// <value>List of EnumDataObject on which we need to bind to the HMI control</value>
        List<ScopeModel.EnumDataObject> SupportedTriggerConditions { get; }
        /// <summary>
        /// The scope type that is configured
        /// </summary>
        /// <value> <see cref="ScopeType"/> enum type</value>
        ScopeType ScopeType { get; }
        /// <summary>
        /// Resets all the properties of this object to the defaults
        /// </summary>
        void ResetAll();
    }
}
