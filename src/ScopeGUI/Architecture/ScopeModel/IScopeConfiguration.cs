using ParametersManager.Valorizations.Attributes.Enum;
using ScopeGUI.Controller;
using System;
using System.Collections.Generic;
namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// Represents the main ScopeView model
    /// </summary>
    public interface IScopeConfiguration
    {
        /// <summary>
        /// Returns information about the currently active scope
        /// </summary>
        ScopeInformation ActiveScope { get; }
        /// <summary>
        /// The currently active scope
        /// </summary>
        ScopeType ActiveScopeType { get; set; }
        /// <summary>
        /// The DTM Id for which the scope configuration is loaded
        /// </summary>
        string DtmId { get; set; }
        /// <summary>
        /// A list of devices that are associated with this configuration
        /// </summary>
        string UsedDevices { get; set; }
        /// <summary>
        /// Information about the fast scope
        /// </summary>
        ScopeInformation FastScope { get; }
        /// <summary>
        /// Information about the slow scope
        /// </summary>
        ScopeInformation SlowScope { get; }
        /// <summary>
        /// List of trace data for both channel 1 and 2
        /// </summary>
        List<TraceData> TraceDataList { get; set; }
        /// <summary>
        /// List of channels and the related trace ids
        /// </summary>
        List<ChannelData> ChannelLinkList { get; set; }
        /// <summary>
        /// Information about acquisition
        /// </summary>
        ScopeAcquisition Acquisition { get; }
        /// <summary>
        /// whether to keep the trace while configuring the tools
        /// </summary>
        bool KeepTrace { get; set; }
        /// <summary>
        /// Information about the fft settings
        /// </summary>
        FftSettings FftSetting { get; set; }
        /// <summary>
        /// The currently active trace display type
        /// </summary>
        TraceDisplayType ActiveDisplayType { get; set; }
        /// <summary>
        /// Checks whether the trace data has been persisted or no
        /// </summary>
        bool IsTraceDataPersisted { get; }
        /// <summary>
        /// Checks whether the file was reloaded from file
        /// </summary>
        bool IsModelReloadedFromFile { get; }
        /// <summary>
        /// Sets the state of the persistance of the trace
        /// </summary>
        /// <param name="state">True or False</param>
        void SetTraceDataPersistenceState(bool state);
        /// <summary>
        /// Sets the state of initialization of IsTraceDataPersisted and IsModelReloadedFromFile to Null
        /// </summary>
        void InitializeTraceDataPersistedState();
        /// <summary>
        /// returns the first free trace in the trace list
        /// </summary>
        /// <returns>TraceData</returns>
        TraceData GetFreeTrace();
        /// <summary>
        /// returns the nth active trace in the trace list
        /// </summary>
        /// <returns>TraceData</returns>
        TraceData GetUsedTrace(int index);
        /// <summary>
        /// Sets a trace to free
        /// </summary>
        /// <param name="traceId">The trace id</param>
        void SetFreeTraceById(string traceId);
        /// <summary>
        /// Sets a trace to free by name
        /// </summary>
        /// <param name="traceName">The trace name to free</param>
        void SetFreeTraceByName(string traceName);
        /// <summary>
        /// Sets a trace at particular index to free
        /// </summary>
        /// <param name="traceIndex">The index</param>
        void SetFreeTrace(int traceIndex);
        /// <summary>
        /// Whenever a trace is updated
        /// </summary>
        event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated;
        /// <summary>
        /// Whenever the data points in the trace is cleared
        /// </summary>
        event EventHandler TraceDataPointsCleared;
        /// <summary>
        /// whenever a trace is removed
        /// </summary>
        event EventHandler<TraceRemovedEventArgs> TraceRemoved;
        /// <summary>
        /// Whenever keep trace is clicked, either on or off
        /// </summary>
        event EventHandler<KeepTraceChangedEventArgs> KeepTraceChanged;
        /// <summary>
        /// Whenever a trace is imported into the tool
        /// </summary>
        event EventHandler TraceImported;
        /// <summary>
        /// Imports a trace from a file
        /// </summary>
        /// <param name="fileName">The file from which to import the trace</param>
        /// <returns>True or False</returns>
        bool ImportTrace(string fileName);
        /// <summary>
        /// Determines if a trace is actively associated with a channel
        /// </summary>
        /// <param name="traceId">The trace that is to be checked</param>
        /// <param name="channelData">The channel associated with the trace</param>
        /// <returns>True or False</returns>
        bool IsActiveTrace(string traceId, out ChannelData channelData);
        /// <summary>
        /// Relinks the channels to their traces
        /// </summary>
        void RelinkChannels();
        /// <summary>
        /// Gets the trace based on id
        /// </summary>
        /// <param name="traceId">The id</param>
        /// <returns>TraceData</returns>
        TraceData GetTraceData(string traceId);
        /// <summary>
        /// Adds a device and its attributes to the used device info
        /// </summary>
        /// <param name="deviceName">The device name</param>
        void AddToUsedDevices(string deviceName);
        /// <summary>
        /// Removes a device and its attributes from the used device list
        /// </summary>
        /// <param name="deviceName">The device name</param>
        void RemoveFromUsedDevices(string deviceName);

        #region TriggerParametersList
        /// <summary>
        /// Gets the list of trigger views
        /// </summary>
        /// <value>List of <see cref="EnumDataObject"/></value>
        List<EnumDataObject> FmkTriggerViewsList { get; }
        /// <summary>
        /// Gets the trigger condition attribute
        /// </summary>
        /// <value><see cref="UInt32EnumAttribute"/></value>
        UInt32EnumAttribute FmkTriggerConditionType { get; }
        /// <summary>
        /// Gets the list of trigger conditions
        /// </summary>
        /// <value>List of <see cref="EnumDataObject"/></value>
        List<EnumDataObject> FmkTriggerConditionTypeList { get; }
        /// <summary>
        /// Gets the attribute with which to check whether multiple trigger conditions are used
        /// </summary>
        /// <value><see cref="UInt32EnumAttribute"/></value>
        UInt32EnumAttribute FmkTriggerMultiConditionLinks { get; }
        /// <summary>
        /// Gets a list of values to see that multiple trigger conditions are used in the tool
        /// </summary>
        /// <value>List of <see cref="EnumDataObject"/></value>
        List<EnumDataObject> FmkTriggerMultiConditionLinksList { get; }
        /// <summary>
        /// Gets the trigger mode
        /// </summary>
        /// <value><see cref="UInt32EnumAttribute"/></value>
        UInt32EnumAttribute FmkTriggerMode { get; }
        /// <summary>
        /// Gets the list of trigger modes that are supported by the tool
        /// </summary>
        /// <value>LIst of <see cref="EnumDataObject"/></value>
        List<EnumDataObject> FmkTriggerModeList { get; }
        #endregion

        /// <summary>
        /// Loads an empty model onto the tool
        /// </summary>
        void LoadModel();
        /// <summary>
        /// Updates the trace data parameter settings as per the values from the model
        /// </summary>
        void UpdateTraceDataParameterSettings();
        /// <summary>
        /// Reloads a model onto the tool
        /// </summary>
        void ReLoadModel();
        /// <summary>
        /// Reloads a model onto the tool
        /// </summary>
        /// <param name="complete">If True, reloads everything onto the model, else no new channel data is loaded</param>
        void ReLoadModel(bool complete);
        /// <summary>
        /// Resets the trace data
        /// </summary>
        void SetTraceDataToFree();
        /// <summary>
        /// Reinitializes channel properties based on the input scope type
        /// </summary>
        /// <param name="scopeType">The scope type</param>
        void ReInitializeChannelProperties(ScopeType scopeType);
        /// <summary>
        /// Increments the next active trace to active count
        /// </summary>
        void IncrementNextActiveTrace();
        /// <summary>
        /// Resets the next active channel count
        /// </summary>
        void ResetNextActiveTrace();
        /// <summary>
        /// Reconfigures the keep trace enable disable property
        /// </summary>
        void ReconfigureKeepTrace();
    }
}
