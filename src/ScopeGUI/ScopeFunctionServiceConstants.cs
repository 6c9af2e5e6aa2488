namespace ScopeGUI
{
    /// <summary>
    /// Scope Function Service Constants 
    /// </summary>
    public class ScopeFunctionServiceConstants
    {
        /// <summary>
        /// The Constant SystemFunctions
        /// </summary>
        public const string SystemFunctions = "SystemFunctions";

        /// <summary>
        /// The Constant ScopeSlowService
        /// </summary>
        public const string ScopeSlowService = "ScopeSlowService";

        /// <summary>
        /// The Constant ScopeFastService
        /// </summary>
        public const string ScopeFastService = "ScopeFastService";

        /// <summary>
        /// The Constant ScopeImportService
        /// </summary>
        public const string ScopeImportService = "ScopeImportService";

        /// <summary>
        /// The Constant ScopeExportService
        /// </summary>
        public const string ScopeExportService = "ScopeExportService";

        /// <summary>
        /// The Constant ScopeChannelService
        /// </summary>
        public const string ScopeChannelService = "ScopeChannelService";

        /// <summary>
        /// The Constant ScopeTriggerService
        /// </summary>
        public const string ScopeTriggerService = "ScopeTriggerService";

        /// <summary>
        /// ScopeParameterSettingsService
        /// </summary>
        public const string ScopeParameterSettingsService = "ScopeParameterSettingsService";

        /// <summary>
        /// ScopeCaptureDataService
        /// </summary>
        public const string ScopeCaptureDataService = "ScopeCaptureDataService";

        /// <summary>
        /// The Constant ScopeSaveConfigurationService
        /// </summary>
        public const string ScopeSaveConfigurationService = "ScopeSaveConfigurationService";

        /// <summary>
        /// The Constant ScopeOpenConfigurationService
        /// </summary>
        public const string ScopeOpenConfigurationService = "ScopeOpenConfigurationService";

        /// <summary>
        /// The Constant ScopeAddTraceCommentService
        /// </summary>
        public const string ScopeAddTraceCommentService = "ScopeAddTraceCommentService";

        /// <summary>
        /// The Constant ScopeCopyTraceImageService
        /// </summary>
        public const string ScopeCopyTraceImageService = "ScopeCopyTraceImageService";

        /// <summary>
        /// The ScopeFFTConfigurationService
        /// </summary>
        public const string ScopeFFTConfigurationService = "ScopeFFTConfigurationService";

        /// <summary>
        /// The scope oscilloscope service
        /// </summary>
        public const string ScopeOscilloscope = "Oscilloscope";
    }
}
