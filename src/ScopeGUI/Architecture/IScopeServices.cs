using System;

namespace ScopeGUI.Architecture {
    /// <summary>
    /// Manage all services for the Scope GUI.
    /// </summary>
    public interface IScopeServices {
        /// <summary>
        /// Start scope is enabled
        /// </summary>
        /// <value>True or False</value>
        bool StartEnable { get; }
        /// <summary>
        /// Stop scope is enabled
        /// </summary>
        /// <value>True or False</value>
        bool StopEnable { get; }
        /// <summary>
        /// Force Trigger Start is Enabled
        /// </summary>
        /// <value>True or False</value>
        bool ForceStartEnable { get; }
        /// <summary>
        /// Force Trigger Stop is Enabled
        /// </summary>
        /// <value>True or False</value>
        bool ForceStopEnable { get; }
        /// <summary>
        /// Configure Scope is Enabled
        /// </summary>
        /// <value>True or False</value>
        bool ConfigureEnable { get; }

        /// <summary>
        /// Starts scope acquisition
        /// </summary>
        void StartAcquisition();
        /// <summary>
        /// stops scope acquisition
        /// </summary>
        void StopAcquisition();
        /// <summary>
        /// configures Scope with user selected parameters
        /// </summary>
        void ConfigureScope();
        /// <summary>
        /// retrieves data from the scope
        /// </summary>
        void GetScopeData();
        /// <summary>
        /// Forces a trigger start on the device 
        /// </summary>
        void ForceTriggerStart();
        /// <summary>
        /// Forces a trigger stop on the device.
        /// </summary>
        void ForceTriggerStop();
        /// <summary>
        /// Event which fires to whether the state of start is enabled or disabled.
        /// parameter: IsEnabled == true ;
        /// parameter: IsEnabled == false ;
        /// </summary>
        event EventHandler<ScopeStateEnableEventArgs> ScopeStartEnable;
        /// <summary>
        /// Event which fires to whether the state of stop is enabled or disabled.
        /// parameter: IsEnabled == true ;
        /// parameter: IsEnabled == false ;
        /// </summary>
        event EventHandler<ScopeStateEnableEventArgs> ScopeStopEnable;
        /// <summary>
        /// Event which fires to whether the state of configure is enabled or disabled.
        /// parameter: IsEnabled == true ;
        /// parameter: IsEnabled == false ;
        /// </summary>
        event EventHandler<ScopeStateEnableEventArgs> ScopeConfigureEnable;
        /// <summary>
        /// Event which fires to whether the state of force trigger start is enabled or disabled.
        /// parameter: IsEnabled == true ;
        /// parameter: IsEnabled == false ;
        /// </summary>
        event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStartEnable;
        /// <summary>
        /// Event which fires to whether the state of force trigger stop is enabled or disabled.
        /// parameter: IsEnabled == true ;
        /// parameter: IsEnabled == false ;
        /// </summary>
        event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStopEnable;
        /// <summary>
        /// Event which fires before execution of the start/stop acquiition.
        /// This needs to be handled in the HD3/bench implementation as we do not want to run the background worker on the hmi thread.
        /// </summary>
        event EventHandler<PrepareToExecuteEventArgs> PrepareToExecute;
        /// <summary>
        /// If filetrace re reloaded, KeepTrace needs to be taken care of by the service.
        /// </summary>
        event EventHandler<ScopeStateEnableEventArgs> ProcessKeepTrace;
        /// <summary>
        /// Prepares the start of the acquisition.
        /// </summary>
        void PrepareStartAcquisition();
    }
}
