/*
 * Event data that carries the SettingParameterInfo of a changed parameter, set once when the event
 * is built and read-only afterwards.
 */
using System;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ParameterValueChangedEvent : EventArgs
    {
        private readonly SettingParameterInfo parameterInfo;

        public ParameterValueChangedEvent(SettingParameterInfo parameterInfo)
        {
            this.parameterInfo = parameterInfo;
        }

        public SettingParameterInfo ParameterInfo
        {
            get { return parameterInfo;}
        }
    }
}
