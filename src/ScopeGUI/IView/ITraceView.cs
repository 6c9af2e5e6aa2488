using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using System.Collections.Generic;
using System.Drawing;

namespace ScopeGUI.IView {
    /// <summary>
    /// Represents the trace widget for the scope view
    /// </summary>
    public interface ITraceView {
        /// <summary>
        /// Gets or sets the trace controller for the scope view
        /// </summary>
        TraceController Presenter { set; }
        /// <summary>
        /// Gets or sets the display type - Time or Frequency, used when changing a model
        /// </summary>
        TraceDisplayType DisplayType { get; set; }
        /// <summary>
        /// Gets or sets whether the acquisition was the first one for the user, helps the tool to initiate only one update
        /// </summary>
        bool FirstRun { get; set; }
        /// <summary>
        /// Changes a trace color
        /// </summary>
        /// <param name="channelId">The channel in which the color is to be changed</param>
        /// <param name="channelColor">The color</param>
        void ChangeTraceColor(string channelId, Color channelColor);
        /// <summary>
        /// Changes the selection of a channel on the traceview
        /// </summary>
        /// <param name="id">The channel id</param>
        /// <param name="isSelected">if True, is selected, else not selected</param>
        void ChangeTraceSelection(string id, bool isSelected);
        /// <summary>
        /// Loads model data onto the tool
        /// </summary>
        /// <param name="iScopeConfiguration"><see cref="IScopeConfiguration"/>The object</param>
        void LoadData(IScopeConfiguration iScopeConfiguration);
        /// <summary>
        /// Adds a channel to the HMI trace
        /// </summary>
        /// <param name="channelData"><see cref="ChannelData"/>The object</param>
        void AddChannel(ChannelData channelData);
        /// <summary>
        /// Removes a channel from the tool
        /// </summary>
        /// <param name="channelData"><see cref="ChannelData"/>The object</param>
        void RemoveChannel(ChannelData channelData);
        /// <summary>
        /// Removes a channel data based on an input trace id
        /// </summary>
        /// <param name="traceId">traceId</param>
        void RemoveChannel(string traceId);
        /// <summary>
        /// Updates a trace for the input trace id
        /// </summary>
        /// <param name="traceId">Its the trace id in which to update the data for</param>
        /// <param name="data">Its the x,y data points in the form of a dictionary</param>
        void UpdateTrace(string traceId, Dictionary<double, double> data);
        /// <summary>
        /// Shows a trace on the tool - toggle function
        /// </summary>
        /// <param name="channelId">The channel id for which to be shown</param>
        /// <param name="showTrace">if True, Show else Hide</param>
        void ShowTrace(string channelId, bool showTrace);
        /// <summary>
        /// Updates the channel properties, used when a setting is loaded or a model is loaded
        /// </summary>
        /// <param name="channelData"><see cref="ChannelData"/>The object</param>
        /// <param name="keepTraceActive">If True, Trace is updated while loading, else cleared</param>
        void UpdateChannel(ChannelData channelData, bool keepTraceActive);
        /// <summary>
        /// Adds a channel to the trace
        /// </summary>
        /// <param name="traceData"><see cref="TraceData"/>The object</param>
        void AddChannel(TraceData traceData);
        /// <summary>
        /// Clears all the data points in all the traces
        /// </summary>
        void ClearDataPoints();
        /// <summary>
        /// Performs an auto scale for all the traces on all the axes
        /// </summary>
        void AutoScale();
        /// <summary>
        /// Clears the data points in a trace
        /// </summary>
        /// <param name="traceId">The trace id in which to clear all the data points</param>
        void ClearDataPoints(string traceId);
        /// <summary>
        /// Sets the sampling point number for the tool, active for mock mode
        /// </summary>
        /// <param name="samplingDuration">Ideally is a duration in nano seconds</param>
        void SetTraceSampling(double samplingDuration);
        /// <summary>
        /// sets the sampling point number for the tool, active for mock mode
        /// </summary>
        /// <param name="windowSize">is the duration computed</param>
        /// <param name="duration">if the same as the windowSize, then its by design</param>
        void SetTraceSamplingWindow(double windowSize, double duration);
        /// <summary>
        /// Sets fft delays
        /// </summary>
        /// <param name="tDelay">F0 trigger delay</param>
        void SetTraceDelay(double tDelay);
        /// <summary>
        /// Resets a trace age
        /// </summary>
        /// <param name="channelData"><see cref="ChannelData"/>The object</param>
        void ResetTraceAge(ChannelData channelData);
        /// <summary>
        /// Updates a trace data for the input trace id
        /// </summary>
        /// <param name="traceId">traceId of the trace</param>
        /// <param name="data">The points to update</param>
        void UpdateTraceData(string traceId, Dictionary<double, double> data);
        /// <summary>
        /// Notifies the trace view of an update
        /// </summary>
        void BeginUpdate();
        /// <summary>
        /// Notifies the trace view the update is over.
        /// </summary>
        void EndUpdate();
    }
}
