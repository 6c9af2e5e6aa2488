using System.Collections.Generic;
using System.Linq;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Links a channel of the active scope to its four traces, as the model's ScopeTraceChannelLinks/Channel{n} does:
    /// ActiveTrace (1 to 4, 0 when the channel is unused) and Trace1 to Trace4 (ids of ScopeTraces parameters).
    /// </summary>
    public class ChannelData
    {
        #region Fields (2)

        /// <summary>
        /// The Channel{n} parameter; ActiveTrace and Trace1 to Trace4 are read from and written to
        /// its attributes.
        /// </summary>
        private readonly IParameter linkParameter;
        /// <summary>
        /// Always four entries: slot n is index n - 1, and null means no trace. The shown code
        /// never adds or removes entries.
        /// </summary>
        private readonly List<TraceData> traces = new List<TraceData> { null, null, null, null };

        #endregion Fields

        #region Constructors (1)

        /// <summary>Initializes a new instance of ChannelData</summary>
        /// <param name="linkParameter">The Channel{n} parameter of ScopeTraceChannelLinks</param>
        public ChannelData(IParameter linkParameter)
        {
            this.linkParameter = linkParameter;
        }

        #endregion Constructors

        #region Properties (5)

        /// <summary>Gets the id: the link parameter's (Channel1 to Channel4).</summary>
        public string Id
        {
            get { return this.linkParameter.Id; }
        }

        /// <summary>Gets or sets the trace the acquisition fills: 1 to 4, 0 when the channel is unused.</summary>
        public int ActiveTrace
        {
            // Stored as a double attribute; the cast truncates.
            get { return (int)((DoubleAttribute)this.linkParameter.GetAttribute(Constants.ActiveTrace)).Value; }
            set { ((DoubleAttribute)this.linkParameter.GetAttribute(Constants.ActiveTrace)).ChangeFrom(this, value); }
        }

        /// <summary>Gets the four traces of the channel (null where none is linked).</summary>
        public List<TraceData> Traces
        {
            get { return this.traces; }
        }

        /// <summary>Gets or sets the recorded parameter.</summary>
        public ChannelParameterInfo ChannelParamInfo { get; set; }

        /// <summary>Gets the active trace.</summary>
        public TraceData ActiveTraceData
        {
            // ActiveTrace 1 to 4 maps to index 0 to 3; a value above 4 throws
            // ArgumentOutOfRangeException.
            get { return this.ActiveTrace > 0 ? this.traces[this.ActiveTrace - 1] : null; }
        }

        #endregion Properties

        #region Methods (6)

        /// <summary>Links a trace to the channel and makes it record the given parameter.</summary>
        /// <param name="index">The trace number, 1 to 4</param>
        /// <param name="parameterInfo">The recorded parameter</param>
        /// <param name="traceData">The trace</param>
        /// <param name="scopeConfiguration">The scope model</param>
        public void AddTraceData(int index, ChannelParameterInfo parameterInfo, TraceData traceData, IScopeConfiguration scopeConfiguration)
        {
            // Set first, because the other overload reads DeviceName, Path, LongLabel and Unit
            // from it.
            this.ChannelParamInfo = parameterInfo;
            this.AddTraceData(index, traceData, scopeConfiguration);
        }

        /// <summary>Links a trace to the channel, freeing the one it replaces; the trace becomes an acquired trace of the channel's parameter.</summary>
        /// <param name="index">The trace number, 1 to 4</param>
        /// <param name="traceData">The trace</param>
        /// <param name="scopeConfiguration">The scope model</param>
        public void AddTraceData(int index, TraceData traceData, IScopeConfiguration scopeConfiguration)
        {
            TraceData previous = this.traces[index - 1];
            // An index outside 1 to 4 throws. Relinking the same trace keeps it; a different trace
            // frees the previous one.
            if (previous != null && previous != traceData)
            {
                scopeConfiguration.SetFreeTraceByName(previous.TraceId);
            }

            // Updates both the list and the Trace{n} attribute, so the model and Traces agree.
            this.SetTrace(index - 1, traceData);
            // A null trace only clears the slot and frees the previous one.
            if (traceData == null)
            {
                return;
            }

            traceData.Type = TraceType.Acquired;
            traceData.ParameterDeviceName = this.ChannelParamInfo.DeviceName;
            traceData.ParameterPath = this.ChannelParamInfo.Path;
            traceData.Name = this.ChannelParamInfo.LongLabel;
            traceData.AxisLabelX = "ms";
            traceData.AxisLabelY = this.ChannelParamInfo.Unit;
            // Must keep the "duration$rate" format that ChannelController writes.
            traceData.ConfigDescription = $"{scopeConfiguration.ActiveScope.Sampling.Duration}${scopeConfiguration.ActiveScope.Sampling.Rate}";
            scopeConfiguration.UpdateTraceDataParameterSettings();
        }

        /// <summary>Removes the points of a trace of the channel; the trace stays linked (Traces is not changed, callers enumerate it).</summary>
        /// <param name="index">The index in Traces, 0 to 3</param>
        public void RemoveTraceData(int index)
        {
            if (this.traces[index] != null)
            {
                this.traces[index].ClearDataPoints();
            }
        }

        /// <summary>Reads the linked traces from the model.</summary>
        /// <param name="traceDataList">The traces of the model</param>
        internal void LoadModel(IList<TraceData> traceDataList)
        {
            for (int i = 0; i < this.traces.Count; i++)
            {
                // An empty id, or one that no trace has, leaves the slot null. With several
                // matches the first is taken.
                string traceId = this.linkParameter.GetAttribute(Constants.Trace + (i + 1)).AsString();
                this.traces[i] = traceDataList.FirstOrDefault(t => !string.IsNullOrEmpty(traceId) && t.TraceId == traceId);
            }
        }

        /// <summary>Unlinks a trace from the channel.</summary>
        /// <param name="traceData">The trace</param>
        internal void Unlink(TraceData traceData)
        {
            for (int i = 0; i < this.traces.Count; i++)
            {
                // Compared by reference, and every slot holding the trace is cleared. ActiveTrace
                // is left unchanged and the trace is not freed.
                if (this.traces[i] == traceData)
                {
                    this.SetTrace(i, null);
                }
            }
        }

        private void SetTrace(int i, TraceData traceData)
        {
            this.traces[i] = traceData;
            this.linkParameter.GetAttribute(Constants.Trace + (i + 1)).ChangeFromString(this, traceData == null ? string.Empty : traceData.TraceId);
        }

        #endregion Methods
    }
}
