namespace ScopeGUI.Services
{
    public partial class ScopeParameterManagerService
    {
        /// <summary>
        /// Gives the host's parameters-manager services, through the kernel's services manager.
        /// </summary>
        /// <returns>The delegate that executes them.</returns>
        private ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService()
        {
            // The delegate is bound to the services manager that exists when this method is
            // called.
            return this.kernel.ServicesManager.ExecuteInternalService;
        }
    }
}
