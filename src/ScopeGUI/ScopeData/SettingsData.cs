/*
 * Exposes the maximum settings count of the active scope, or 0 when no capabilities are available.
 */
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
    public class SettingsData : WidgetData
    {
        public SettingsData(ServiceManager serviceManager)
            : base(serviceManager)
        { }

        /// <summary>
        /// Returns the maximum number of settings.
        /// </summary>
        public int ScopeMaxParameters
        {
            get
            {
                // As in the other WidgetData subclasses, this hides the base's settable property.
                if (DeviceParameterService.ActiveScopeCapabilities == null) return 0;
                return DeviceParameterService.ActiveScopeCapabilities.MaxSupportedSettings;
            }
        }
    }
}
