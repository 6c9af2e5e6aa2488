using System.Collections.Generic;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Controller
{
    /// <summary>Links a channel to its traces.</summary>
    public class ChannelData
    {
        public string Id { get; }

        public int ActiveTrace { get; set; }

        public List<TraceData> Traces { get; }

        public ChannelParameterInfo ChannelParamInfo { get; set; }

        public TraceData ActiveTraceData { get; }

        public void AddTraceData(int index, ChannelParameterInfo parameterInfo, TraceData traceData, IScopeConfiguration scopeConfiguration) { throw new System.NotImplementedException(); }

        public void AddTraceData(int index, TraceData traceData, IScopeConfiguration scopeConfiguration) { throw new System.NotImplementedException(); }

        public void RemoveTraceData(int index) { throw new System.NotImplementedException(); }
    }
}
