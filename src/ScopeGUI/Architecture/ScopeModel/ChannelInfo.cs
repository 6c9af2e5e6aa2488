using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>Holds a channel of a scope: the device parameter it records.</summary>
    public class ChannelInfo
    {
        /// <summary>Initializes a new instance of ChannelInfo</summary>
        public ChannelInfo(ScopeType scopeType, IParameter channelParameter, ServiceManager servicesManager)
        {
            throw new System.NotImplementedException();
        }

        public string DeviceName { get; set; }

        public string ParameterPath { get; set; }

        public ChannelParameterInfo ChannelParamInfo { get; set; }

        internal void ReloadParameterList(ScopeType scopeType)
        {
            throw new System.NotImplementedException();
        }
    }
}
