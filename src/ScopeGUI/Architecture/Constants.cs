/*
 * Holds the string ids for scope attributes, dialog panels and trace settings, plus trace file
 * extensions, XML declaration values, trigger mode, type and link names, and a few integer values,
 * all as compile-time constants. Because these are const, other assemblies that use a value get a
 * copy of it at their own compile time, so a change made here reaches them only when they are
 * rebuilt. Several values equal other entries in this class or literal ids used elsewhere, as
 * noted below.
 */
namespace ScopeGUI.Architecture
{
    /// <summary>
    /// Constant ids.
    /// </summary>
	[System.CLSCompliant(true)]
    public static class Constants
    {
        // Atribute Id.
        public const string ActiveTrace = "ActiveTrace";
        public const string Auto = "Auto";
        public const string Capture = "Capture";
        public const string CaptureData = "CaptureData";
        public const string CaptureDataEnable = "CaptureDataEnable";
        public const string Channels = "Channels";
        public const string Color = "Color";
        public const string Comment = "Comment";
        public const string ConfigDescription = "ConfigDescription";
        /// <summary>
        /// The constant name and its value differ, so lookups through DeviceModelName use the id
        /// "DeviceParameters". ScopeModelName below works the same way with its own value.
        /// </summary>
        public const string DeviceModelName = "DeviceParameters";
        public const string DialogPanelAddComment = "AddTraceComment";
        public const string DialogPanelFftConfiguration = "FftConfiguration";
        public const string DialogPanelSelectParameter = "SelectScopeParameter";
        public const string DtmId = "DtmId";
        public const string Enabled = "Enabled";
        public const string Expert = "Expert";
        public const string Fast = "Fast";
        public const string FastChannels = "FastChannels";
        public const string FastExpertTrigger1 = "FastExpertTrigger1";
        public const string FastExpertTrigger2 = "FastExpertTrigger2";
        public const string FastExpertTriggers = "FastExpertTriggers";
        public const string FastScope = "FastScope";
        public const string FastStandardTrigger1 = "FastStandardTrigger1";
        public const string FastStandardTrigger2 = "FastStandardTrigger2";
        public const string FastStandardTriggers = "FastStandardTriggers";
        public const string FastTriggers = "FastTriggers";
        public const int FFT_NUMBER_POINT = 128;
        public const int FFT_STARTING_POINT = 0;
        public const string KeepTraceActivated = "KeepTraceActivated";
        public const string LastErrorMessage = "LastErrorMessage";
        public const string LastErrorService = "LastErrorService";
        public const string LinkedWithCondition = "LinkedWithCondition";
        /// <summary>
        /// LinkWithNextCondition, ParameterDeviceName, ParameterPath, Selected, Type and Value1 to
        /// Value5 hold the same strings that TriggerCondition passes as literals to GetAttribute.
        /// Editing one of these values therefore does not change which attribute TriggerCondition
        /// reads.
        /// </summary>
        public const string LinkWithNextCondition = "LinkWithNextCondition";
        public const string ParameterDeviceName = "ParameterDeviceName";
        public const string ParameterDeviceNamesList = "ParameterDeviceNamesList";
        public const string ParameterPath = "ParameterPath";
        public const string IS_PERSISTENT = "isPersistent";
        /// <summary>
        /// The constant name and its value differ: TraceDataName stands for the attribute id
        /// "Name".
        /// </summary>
        public const string TraceDataName = "Name";
        /// <summary>
        /// ParameterSettings and ParametersSetting hold the same string, so both refer to one
        /// attribute id. Changing only one of them makes the two refer to different ids.
        /// </summary>
        public const string ParameterSettings = "ParametersSetting";
        public const string ParametersList = "ParametersList";
        public const string ParametersSetting = "ParametersSetting";
        public const string ParametersSettingsDeviceNames = "ParametersSettingsDeviceNames";
        public const string ParametersSettingsPath = "ParametersSettingsPath";
        public const string ParametersSettingsValues = "ParametersSettingsValues";
        public const string ParametersValues = "ParametersValues";
        public const string RemainingRecordingTime = "RemainingRecordingTime";
        public const string WindowPoints = "WindowPoints";
        public const string Run = "Run";
        public const string Sampling = "Sampling";
        public const string Scope = "Scope";
        public const string ScopeAcquisition = "ScopeAcquisition";
        public const string ScopeConfig = "ScopeConfig";
        public const string ScopeModelName = "ExtraDataPM";
        public const string ScopeTraceChannelLinks = "ScopeTraceChannelLinks";
        public const string ScopeTraces = "ScopeTraces";
        public const string Selected = "Selected";
        public const string SelectedDelay = "SelectedDelay";
        public const string SelectedDisplay = "SelectedDisplay";
        public const string SelectedDuration = "SelectedDuration";
        public const string SelectedFilter = "SelectedFilter";
        public const string SelectedMode = "SelectedMode";
        public const string SelectedPresetRate = "SelectedPresetRate";
        public const string SelectedRate = "SelectedRate";
        public const string SelectedScopeType = "SelectedScopeType";
        public const string SettingPanel = "SettingPanel";
        public const string Single = "Single";
        public const string Slow = "Slow";
        public const string SlowChannels = "SlowChannels";
        public const string SlowExpertTrigger1 = "SlowExpertTrigger1";
        public const string SlowExpertTrigger2 = "SlowExpertTrigger2";
        public const string SlowExpertTriggers = "SlowExpertTriggers";
        public const string SlowScope = "SlowScope";
        public const string SlowStandardTrigger1 = "SlowStandardTrigger1";
        public const string SlowStandardTrigger2 = "SlowStandardTrigger2";
        public const string SlowStandardTriggers = "SlowStandardTriggers";
        public const string SlowTriggers = "SlowTriggers";
        public const string Standard = "Standard";
        public const string StartEnable = "StartEnable";
        public const string StartStop = "StartStop";
        public const string Status = "Status";
        public const string StopEnable = "StopEnable";
        public const string Trace = "Trace";
        /// <summary>
        /// Each extension includes its leading dot, the same form Path.GetExtension returns, so the
        /// two can be compared directly.
        /// </summary>
        public const string TRACE_FILE_EXT_ASCII = ".ascii";
        public const string TRACE_FILE_EXT_CSV = ".csv";
        public const string TRACE_FILE_EXT_PS3TRACE = ".ps3trace";
        public const string TRACE_FILE_EXT_TXT = ".txt";
        public const string TRACE_FILE_EXT_XLS = ".xls";
        public const string Trace1 = "Trace1";
        public const string Trace2 = "Trace2";
        public const string Trace3 = "Trace3";
        public const string Trace4 = "Trace4";
        public const string TraceType = "TraceType";
        public const string Trigger = "Trigger";
        public const string Trigger1 = "Trigger1";
        public const string Trigger2 = "Trigger2";
        public const string Triggers = "Triggers";
        public const string Type = "Type";
        public const string UnitXLabel = "UnitXLabel";
        public const string UnitYLabel = "UnitYLabel";
        public const string UsedDevices = "UsedDevices";
        public const string UserPreference = "UserPreference";
        /// <summary>
        /// Because this name is lowercase, code must write it as Constants.value, since inside a
        /// property setter an unqualified value means the setter's argument and not this id.
        /// </summary>
        public const string value = "value";
        public const string Value1 = "Value1";
        public const string Value2 = "Value2";
        public const string Value3 = "Value3";
        public const string Value4 = "Value4";
        public const string Value5 = "Value5";
        public const string Visible = "Visible";
        public const string Width = "Width";
        /// <summary>
        /// These two strings supply the encoding and version of an XML declaration.
        /// </summary>
        public const string XML_ENCODING = "utf-8";
        public const string XML_VERSION = "1.0";

        // Counter value.
        public const int NUMBER_FOUR = 4;
        /// <summary>
        /// These are plain integers from 0 to 4 under spelled-out names, listed out of numeric
        /// order.
        /// </summary>
        public const int NUMBER_ONE = 1;
        public const int NUMBER_THREE = 3;
        public const int NUMBER_TWO = 2;
        public const int NUMBER_ZERO = 0;

        // Triggers

        public const string GRP_TRIGGER_SPECIFICATION = "TriggerSpecifications";
        
        /// <summary>
        /// These are the trigger attribute ids, each holding its constant name without the ATTR_
        /// prefix.
        /// </summary>
        public const string ATTR_TRIGGERVIEWS = "TriggerViews";
        public const string ATTR_TRIGGERCONDITIONTYPE = "TriggerConditionType";
        public const string ATTR_MULTICONDITIONLINKS = "MultiConditionLinks";
        public const string ATTR_TRIGGERMODE = "TriggerMode";

        /// <summary>
        /// The three mode values equal Auto, Single and StartStop above, so a stored mode string
        /// matches whichever of the two constants is used.
        /// </summary>
        public const string TRIGGER_MODE_AUTO = "Auto";
        public const string TRIGGER_MODE_SINGLE = "Single";
        public const string TRIGGER_MODE_START_STOP = "StartStop";

        /// <summary>
        /// Seven condition type ids fall into three groups: edge, window and binary.
        /// </summary>
        public const string TRIGGERS_TYPE_GROWING_EDGE = "GrowingEdge";
        public const string TRIGGERS_TYPE_FALLING_EDGE = "FallingEdge";
        public const string TRIGGERS_TYPE_FALLING_GROWING_EDGE = "FallingGrowingEdge";
        public const string TRIGGERS_TYPE_WINDOWS_OUT = "WindowsOut";
        public const string TRIGGERS_TYPE_WINDOWS_IN = "WindowsIn";
        public const string TRIGGERS_TYPE_BINARY_AND = "BinaryAnd";
        public const string TRIGGERS_TYPE_BINARY_OR = "BinaryOr";

        public const string TRIGGER_CONDITION_AND = "And";
        public const string TRIGGER_CONDITION_OR = "Or";


    }
}
