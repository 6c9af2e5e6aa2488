/*
 * Exposes the active scope's data-capture capabilities, falling back to false and 0 while
 * IDeviceParameterService has no active capabilities.
 */
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
    public class CaptureData : WidgetData
    {
        public CaptureData(ServiceManager serviceManager)
            : base(serviceManager)
        { }

        public bool CaptureDataSupported
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return false;
                return DeviceParameterService.ActiveScopeCapabilities.CaptureDataSupported;
            }
        }

        /// <summary>
        /// Returns the maximum number of parameter for acquisition.
        /// </summary>
        public int ScopeMaxParameters
        {
            // Hides WidgetData's settable ScopeMaxParameters: read through a WidgetData reference,
            // the stored value (-1 by default) is returned instead.
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null) return 0;
                return DeviceParameterService.ActiveScopeCapabilities.MaxSupportedCapturedData;
            }
        }
    }
}
