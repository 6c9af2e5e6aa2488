/*
 * Event data naming the service about to run; ScopeServices raises it with the start-acquisition
 * attribute's own id.
 */
using System;

namespace ScopeGUI.Architecture
{
    public class PrepareToExecuteEventArgs : EventArgs
    {
        private readonly string serviceName;

        public PrepareToExecuteEventArgs(string serviceName)
        {
            this.serviceName = serviceName;
        }

        public string ServiceName
        {
            get { return serviceName; }
        }
    }
}
