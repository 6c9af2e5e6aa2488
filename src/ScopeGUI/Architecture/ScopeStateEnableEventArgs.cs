/*
 * Event data holding one immutable flag; ScopeServices raises it with each tracked enable or
 * keep-trace value.
 */
using System;

namespace ScopeGUI.Architecture
{
    public class ScopeStateEnableEventArgs : EventArgs
    {
        private readonly bool enable;

        public ScopeStateEnableEventArgs(bool enable)
        {
            this.enable = enable;
        }

        public bool Enable
        {
            get { return enable; }
        }
    }
}
