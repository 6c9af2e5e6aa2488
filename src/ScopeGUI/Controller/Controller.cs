using ScopeGUI.Services;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Controller base type
    /// </summary>
    public abstract class Controller<T>
    {
        #region Fields

        private T view;

        #endregion

        /// <summary>
        /// View to be controlled
        /// </summary>
        public T View
        {
            get { return view; }
            set
            {
                // Loading stays true while OnViewSet runs, so ConfigureScopeService calls made
                // while the new view is being filled in are skipped.
                Loading = true;
                view = value;
                OnViewSet();
                Loading = false;
            }
        }

        private bool Loading { get; set; }

        /// <summary>
        /// This event is raised whenever a new view is set
        /// </summary>
        protected virtual void OnViewSet()
        {
        }

        protected ServiceManager servicesManager;

        protected Controller(ServiceManager serviceManager)
        {
            servicesManager = serviceManager;
        }

        protected void ConfigureScopeService()
        {
            // Returns during a view change, so only changes made after the view is set reconfigure
            // the scope.
            if (Loading)
                return;

            servicesManager.GetService<Architecture.IScopeServices>().ConfigureScope();
        }
    }
}
