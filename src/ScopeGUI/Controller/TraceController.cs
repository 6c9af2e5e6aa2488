/*
 * Connects the trace view to the scope services and scope configuration. It forwards acquisition
 * start, stop and force-trigger requests, handles trace deletion, and routes legend selections to
 * the bound channel controller's view. Acquired traces keep their slot and only lose their data
 * points, while imported traces are removed from the view and their slot is freed. The Channel
 * property must be assigned before SelectTrace is called, because that method uses it without a
 * check.
 */
using System;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;
using ScopeGUI.Architecture;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Controller for the trace view.
    /// </summary>
    public class TraceController : Controller<ITraceView>
    {
        private readonly IScopeServices iScopeServices;
        /// <summary>
        /// Null until the Channel setter is called; SelectTrace dereferences it.
        /// </summary>
        private ChannelController channel;
        private readonly IScopeConfiguration iScopeConfiguration;

        /// <summary>
        /// Constructor that takes a reference to a device services.
        /// </summary>
        public TraceController(ServiceManager serviceManager)
            : base(serviceManager)
        {
            iScopeServices = serviceManager.GetService<IScopeServices>();
            iScopeConfiguration = serviceManager.GetService<IScopeConfiguration>();
        }

        /// <summary>
        /// Returns the scope configuration.
        /// </summary>
        public IScopeConfiguration ScopeConfiguration
        {
            get { return iScopeConfiguration; }
        }

        /// <summary>
        /// Returns the bonded channel controller.
        /// </summary>
        public ChannelController Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        /// <summary>
        /// Load data into the view when set.
        /// </summary>
        protected override void OnViewSet()
        {
            View.LoadData(iScopeConfiguration);
            base.OnViewSet();
        }

        /// <summary>
        /// Select a trace in the channel if a trace has been selected in the legend.
        /// </summary>
        public void SelectTrace(string channelId, string traceId)
        {
            // Picks the first channel with a matching Id that also has ChannelParamInfo. A
            // matching channel without it is skipped, and if no channel qualifies, all channels
            // are unselected instead.
            bool channelFound = false;
            foreach (ChannelData channelData in iScopeConfiguration.ChannelLinkList)
            {
                if (channelData.Id.Equals(channelId) && channelData.ChannelParamInfo != null)
                {
                    channel.View.SelectTrace(channelData.ChannelParamInfo.Path, channelData.ChannelParamInfo.DeviceName, traceId);
                    channelFound = true;
                    break;
                }
            }
            if (!channelFound)
            {
                channel.View.UnSelectChannels();
            }
        }

        public void TraceDeleted(string traceId)
        {
            // An unknown traceId, or a trace type other than Acquired or Imported, changes
            // nothing.
            TraceData traceData = iScopeConfiguration.GetTraceData(traceId);
            if (traceData != null)
            {
                if (traceData.Type == TraceType.Acquired)
                {
                    traceData.ClearDataPoints();
                }
                else if (traceData.Type == TraceType.Imported)
                {
                    View.RemoveChannel(traceData.Id);
                    iScopeConfiguration.SetFreeTraceById(traceId);
                }
            }
        }

        /// <summary>
        /// Prepare for start acquisition.
        /// </summary>
        public void PrepareStartDataAcquisition()
        {
            // Preparation is a separate call; this controller does not enforce that it comes
            // before StartDataAcquisition.
            iScopeServices.PrepareStartAcquisition();
        }

        /// <summary>
        /// Start acquisition.
        /// </summary>
        public void StartDataAcquisition()
        {
            iScopeServices.StartAcquisition();
        }

        /// <summary>
        /// Stop acquisition.
        /// </summary>
        public void StopDataAcquisition()
        {
            iScopeServices.StopAcquisition();
        }

        /// <summary>
        /// Force trigger.
        /// </summary>
        public void ForceTrigger()
        {
            iScopeServices.ForceTriggerStart();
        }

        /// <summary>
        /// Delete all trace data points.
        /// </summary>
        public void DeleteAllTrace()
        {
            // Applies the same per-trace rule as TraceDeleted to every non-null entry.
            foreach (TraceData traceData in iScopeConfiguration.TraceDataList)
            {
                if (traceData != null)
                {
                    if (traceData.Type == TraceType.Acquired)
                    {
                        traceData.ClearDataPoints();
                    }
                    else if (traceData.Type == TraceType.Imported)
                    {
                        View.RemoveChannel(traceData.Id);
                        iScopeConfiguration.SetFreeTraceById(traceData.Id);
                    }
                }
            }
            foreach (ChannelData channelData in iScopeConfiguration.ChannelLinkList)
            {
                // Channels whose ActiveTrace is 0 are left alone; all others restart at 1 with
                // their trace age reset.
                if (channelData.ActiveTrace != 0)
                {
                    channelData.ActiveTrace = 1;
                    View.ResetTraceAge(channelData);
                }
            }
            // Marks the view as being in its first run again once every trace has been cleared.
            View.FirstRun = true;
        }
    }
}
