using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes.Enum;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>The scope model, read from the ExtraDataPM model.</summary>
    public class ScopeConfiguration : IScopeConfiguration
    {
        public ScopeConfiguration(IParametersManagerPort scopeParametersManagerPort, string dataPath, ServiceManager servicesManager, IKernel kernel) { throw new NotImplementedException(); }

        public event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated;
        public event EventHandler TraceDataPointsCleared;
        public event EventHandler<TraceRemovedEventArgs> TraceRemoved;
        public event EventHandler<KeepTraceChangedEventArgs> KeepTraceChanged;
        public event EventHandler TraceImported;

        public ScopeInformation ActiveScope => throw new NotImplementedException();
        public ScopeType ActiveScopeType { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string DtmId { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string UsedDevices { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ScopeInformation FastScope => throw new NotImplementedException();
        public ScopeInformation SlowScope => throw new NotImplementedException();
        public List<TraceData> TraceDataList { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public List<ChannelData> ChannelLinkList { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public ScopeAcquisition Acquisition => throw new NotImplementedException();
        public bool KeepTrace { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public FftSettings FftSetting { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public TraceDisplayType ActiveDisplayType { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool IsTraceDataPersisted => throw new NotImplementedException();
        public bool IsModelReloadedFromfile => throw new NotImplementedException();
        public List<EnumDataObject> FmkTriggerViewsList => throw new NotImplementedException();
        public UInt32EnumAttribute FmkTriggerConditionType => throw new NotImplementedException();
        public List<EnumDataObject> FmkTriggerConditionTypeList => throw new NotImplementedException();
        public UInt32EnumAttribute FmkTriggerMultiConditionLinks => throw new NotImplementedException();
        public List<EnumDataObject> FmkTriggerMultiConditionLinksList => throw new NotImplementedException();
        public UInt32EnumAttribute FmkTriggerMode => throw new NotImplementedException();
        public List<EnumDataObject> FmkTriggerModeList => throw new NotImplementedException();

        public void SetTraceDataPersistanceSate(bool state) => throw new NotImplementedException();
        public void InitializeTraceDataPersistedState() => throw new NotImplementedException();
        public TraceData GetFreeTrace() => throw new NotImplementedException();
        public TraceData GetUsedTrace(int index) => throw new NotImplementedException();
        public void SetFreeTraceById(string traceId) => throw new NotImplementedException();
        public void SetFreeTraceByName(string traceName) => throw new NotImplementedException();
        public void SetFreeTrace(int traceIndex) => throw new NotImplementedException();
        public bool ImportTrace(string fileName) => throw new NotImplementedException();
        public bool IsActiveTrace(string traceId, out ChannelData channelData) => throw new NotImplementedException();
        public void RelinkChannels() => throw new NotImplementedException();
        public TraceData GetTraceData(string traceId) => throw new NotImplementedException();
        public void AddToUsedDevices(string deviceName) => throw new NotImplementedException();
        public void RemovedFromUsedDevices(string deviceName) => throw new NotImplementedException();
        public void LoadModel() => throw new NotImplementedException();
        public void UpdateTraceDataParameterSettings() => throw new NotImplementedException();
        public void ReLoadModel() => throw new NotImplementedException();
        public void ReLoadModel(bool complete) => throw new NotImplementedException();
        public void SetTraceDataToFree() => throw new NotImplementedException();
        public void ReInitializeChannelProperties(ScopeType scopeType) => throw new NotImplementedException();
        public void IncrementNextActiveTrace() => throw new NotImplementedException();
        public void ResetNextActiveTrace() => throw new NotImplementedException();
        public void ReconfigureKeepTrace() => throw new NotImplementedException();
    }
}
