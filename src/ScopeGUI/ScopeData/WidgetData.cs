using ScopeGUI.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
    /// <summary>
    /// This class is a container for data used in Widget (IView) creation.
    /// </summary>
    public abstract class WidgetData
    {
        private readonly IDeviceParameterService iDeviceParameterService;
        private int scopeMaxParameters = -1;

        protected WidgetData(ServiceManager serviceManager)
        {
            // Resolved once. A service registered later is not seen, and a missing one leaves this
            // null.
            this.iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
        }

        /// <summary>
        /// Set here the maximum number of parameter to be displayed (-1 = no limit)
        /// </summary>
        public int ScopeMaxParameters
        {
            // Subclasses hide this property, so the setter only affects reads made through the
            // base type.
            get { return this.scopeMaxParameters; }
            set { this.scopeMaxParameters = value; }
        }

        protected IDeviceParameterService DeviceParameterService
        {
            get { return this.iDeviceParameterService; }
        }

    }
}
