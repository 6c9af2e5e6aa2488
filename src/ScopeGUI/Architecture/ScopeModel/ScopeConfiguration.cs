using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Controller;
using ScopeGUI.Properties;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// The scope model, kept in the ExtraDataPM model: both scopes, the acquisition, the traces and the channels' trace links,
    /// and the trigger specifications. With keep trace, each acquisition asked goes to the next of the four traces of a channel.
    /// </summary>
    public class ScopeConfiguration : IScopeConfiguration
    {
        #region Fields (13)

        /// <summary>
        /// Traces per used channel with keep trace. A channel's ActiveTrace is 0 when it is unused,
        /// else 1 to this, naming slot Traces[ActiveTrace - 1].
        /// </summary>
        private const int TracesPerChannel = 4;

        private readonly IParametersManagerPort scopeParametersManagerPort;
        private readonly ServiceManager servicesManager;
        private readonly IKernel kernel;
        private readonly StringAttribute modelDtmId;
        private readonly StringAttribute modelUsedDevices;
        private readonly StringAttribute modelSelectedScopeType;
        private readonly ScopeAcquisition acquisition;
        private ScopeType activeScopeType = ScopeType.None;
        private ScopeInformation slowScope;
        private ScopeInformation fastScope;
        private TraceDisplayType activeDisplayType = TraceDisplayType.Time;
        private bool? isTraceDataPersisted;
        private bool? isModelReloadedFromFile;

        #endregion Fields

        #region Constructors (1)

        /// <summary>Initializes a new instance of ScopeConfiguration: the trigger lists, the acquisition, the traces and the channel links.</summary>
        /// <param name="scopeParametersManagerPort">The parameters manager holding the ExtraDataPM model</param>
        /// <param name="dataPath">The data path of the host</param>
        /// <param name="servicesManager">The services manager</param>
        /// <param name="kernel">The kernel of the host</param>
        public ScopeConfiguration(IParametersManagerPort scopeParametersManagerPort, string dataPath, ServiceManager servicesManager, IKernel kernel)
        {
            this.scopeParametersManagerPort = scopeParametersManagerPort;
            this.servicesManager = servicesManager;
            this.kernel = kernel;
            IModel model = scopeParametersManagerPort.GetModel(Constants.ScopeModelName);
            if (model == null)
            {
                // Without the scope model nothing can be built, so construction fails here.
                throw new NullReferenceException(Resources.Exception_ScopePMNull);
            }

            this.modelDtmId = (StringAttribute)model.GetConfiguration(Constants.ScopeConfig).GetAttribute(Constants.DtmId);
            this.modelUsedDevices = (StringAttribute)model.GetConfiguration(Constants.ScopeConfig).GetAttribute(Constants.UsedDevices);
            this.modelSelectedScopeType = (StringAttribute)model.GetConfiguration(Constants.ScopeConfig).GetAttribute(Constants.SelectedScopeType);
            this.acquisition = new ScopeAcquisition(model.GetConfiguration(Constants.ScopeAcquisition));

            IGroup triggerSpecification = model.GetGroup(Constants.GRP_TRIGGER_SPECIFICATION);
            // The trigger lists are built once from the codes the attributes hold now; later code
            // changes do not show in them.
            this.FmkTriggerViewsList = GetEnumList((UInt32EnumAttribute)triggerSpecification.GetAttribute(Constants.ATTR_TRIGGERVIEWS));
            this.FmkTriggerConditionType = (UInt32EnumAttribute)triggerSpecification.GetAttribute(Constants.ATTR_TRIGGERCONDITIONTYPE);
            this.FmkTriggerConditionTypeList = GetEnumList(this.FmkTriggerConditionType);
            this.FmkTriggerMultiConditionLinks = (UInt32EnumAttribute)triggerSpecification.GetAttribute(Constants.ATTR_MULTICONDITIONLINKS);
            this.FmkTriggerMultiConditionLinksList = GetEnumList(this.FmkTriggerMultiConditionLinks);
            this.FmkTriggerMode = (UInt32EnumAttribute)triggerSpecification.GetAttribute(Constants.ATTR_TRIGGERMODE);
            this.FmkTriggerModeList = GetEnumList(this.FmkTriggerMode);

            this.TraceDataList = new List<TraceData>();
            foreach (IParameter parameter in model.GetConfiguration(Constants.ScopeTraces).GetParameters())
            {
                TraceData traceData = new TraceData(parameter, servicesManager);
                // The lambdas read this class's event when raised, so handlers added after
                // construction are reached too; the trace stays the sender.
                traceData.TraceDataUpdated += (sender, e) => this.TraceDataUpdated(sender, e);
                traceData.TraceDataPointsCleared += (sender, e) => this.TraceDataPointsCleared(sender, e);
                this.TraceDataList.Add(traceData);
            }

            this.ChannelLinkList = model.GetConfiguration(Constants.ScopeTraceChannelLinks).GetParameters().Select(p => new ChannelData(p)).ToList();

            // The acquisition asked is the next one: with keep trace, it goes to the next trace of each channel.
            model.GetConfiguration("ScopeServices").GetAttribute("SystemStartAcquisition").ValueChanged += (sender, attribute) =>
            {
                // Only the asked state advances the traces, and IncrementNextActiveTrace does
                // nothing without keep trace.
                if (attribute.AsString() == ScopeServices.HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED)
                {
                    this.IncrementNextActiveTrace();
                }
            };
        }

        #endregion Constructors

        #region Events (5)

        /// <summary>Occurs when points were added to a trace (sender: the trace).</summary>
        public event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated = delegate { };

        /// <summary>Occurs when the points of a trace were cleared (sender: the trace).</summary>
        public event EventHandler TraceDataPointsCleared = delegate { };

        /// <summary>Occurs when a trace was freed.</summary>
        public event EventHandler<TraceRemovedEventArgs> TraceRemoved = delegate { };

        /// <summary>Occurs for each used channel when keep trace was switched or reconfigured.</summary>
        public event EventHandler<KeepTraceChangedEventArgs> KeepTraceChanged = delegate { };

        /// <summary>Occurs when a trace was imported (sender: the trace).</summary>
        public event EventHandler TraceImported = delegate { };

        #endregion Events

        #region Properties (21)

        /// <summary>Gets the active scope.</summary>
        public ScopeInformation ActiveScope
        {
            // Any type but SlowScope, None included, gives the fast scope.
            get { return this.activeScopeType == ScopeType.SlowScope ? this.slowScope : this.fastScope; }
        }

        /// <summary>Gets or sets the active scope type (the model's SelectedScopeType); a change frees the traces of the other scope.</summary>
        public ScopeType ActiveScopeType
        {
            get
            {
                return this.activeScopeType;
            }

            set
            {
                if (this.activeScopeType == value)
                {
                    return;
                }

                // The field is set before the model write and the freeing, so ActiveScope already
                // names the new scope when RelinkChannels runs. Leaving None, the first choice,
                // keeps the traces; any later switch frees every trace and unlinks every channel,
                // so RelinkChannels then gives each used channel a fresh first trace.
                ScopeType previous = this.activeScopeType;
                this.activeScopeType = value;
                this.modelSelectedScopeType.ChangeFromString(this, value.ToString());
                if (previous != ScopeType.None)
                {
                    this.SetTraceDataToFree();
                }

                this.RelinkChannels();
            }
        }

        /// <summary>Gets or sets the DTM id.</summary>
        public string DtmId
        {
            get { return this.modelDtmId.Value; }
            set { this.modelDtmId.ChangeFromString(this, value); }
        }

        /// <summary>Gets or sets the used devices, joined with ','.</summary>
        public string UsedDevices
        {
            get { return this.modelUsedDevices.Value; }
            set { this.modelUsedDevices.ChangeFromString(this, value); }
        }

        /// <summary>Gets the fast scope.</summary>
        public ScopeInformation FastScope
        {
            get { return this.fastScope; }
        }

        /// <summary>Gets the slow scope.</summary>
        public ScopeInformation SlowScope
        {
            get { return this.slowScope; }
        }

        /// <summary>Gets or sets the traces of the model.</summary>
        public List<TraceData> TraceDataList { get; set; }

        /// <summary>Gets or sets the channel links: item i links channel i of the active scope.</summary>
        public List<ChannelData> ChannelLinkList { get; set; }

        /// <summary>Gets the acquisition.</summary>
        public ScopeAcquisition Acquisition
        {
            get { return this.acquisition; }
        }

        /// <summary>Gets or sets keep trace: each used channel then holds four traces, the older acquisitions.</summary>
        public bool KeepTrace
        {
            get
            {
                return this.acquisition.KeepTrace;
            }

            set
            {
                // Only a real change reconfigures, so setting the same value raises no
                // KeepTraceChanged.
                if (this.acquisition.KeepTrace != value)
                {
                    this.acquisition.KeepTrace = value;
                    this.ReconfigureKeepTrace();
                }
            }
        }

        /// <summary>Gets or sets the FFT settings.</summary>
        public FftSettings FftSetting { get; set; } = new FftSettings(null);

        /// <summary>Gets or sets the display type of every trace.</summary>
        public TraceDisplayType ActiveDisplayType
        {
            get
            {
                return this.activeDisplayType;
            }

            set
            {
                this.activeDisplayType = value;
                foreach (TraceData traceData in this.TraceDataList)
                {
                    traceData.TraceDisplayType = value;
                }
            }
        }

        /// <summary>Gets whether the host persisted the trace data.</summary>
        public bool IsTraceDataPersisted
        {
            // An unknown state, before any set or after InitializeTraceDataPersistedState, reads
            // as false.
            get { return this.isTraceDataPersisted ?? false; }
        }

        /// <summary>Gets whether the model came with a scope type chosen, that is from a file.</summary>
        public bool IsModelReloadedFromFile
        {
            get { return this.isModelReloadedFromFile ?? false; }
        }

        /// <summary>Gets the trigger views.</summary>
        public List<EnumDataObject> FmkTriggerViewsList { get; private set; }

        /// <summary>Gets the trigger condition type attribute.</summary>
        public UInt32EnumAttribute FmkTriggerConditionType { get; private set; }

        /// <summary>Gets the trigger condition types.</summary>
        public List<EnumDataObject> FmkTriggerConditionTypeList { get; private set; }

        /// <summary>Gets the multi-condition link attribute.</summary>
        public UInt32EnumAttribute FmkTriggerMultiConditionLinks { get; private set; }

        /// <summary>Gets the multi-condition links.</summary>
        public List<EnumDataObject> FmkTriggerMultiConditionLinksList { get; private set; }

        /// <summary>Gets the trigger mode attribute.</summary>
        public UInt32EnumAttribute FmkTriggerMode { get; private set; }

        /// <summary>Gets the trigger modes.</summary>
        public List<EnumDataObject> FmkTriggerModeList { get; private set; }

        #endregion Properties

        #region Methods (27)

        /// <summary>Sets whether the host persisted the trace data.</summary>
        /// <param name="state">The state</param>
        public void SetTraceDataPersistenceState(bool state)
        {
            this.isTraceDataPersisted = state;
        }

        /// <summary>Forgets the trace persistence and model origin states.</summary>
        public void InitializeTraceDataPersistedState()
        {
            this.isTraceDataPersisted = null;
            this.isModelReloadedFromFile = null;
        }

        /// <summary>Gets the first free trace, unlinked from any channel.</summary>
        /// <returns>The trace, or null.</returns>
        public TraceData GetFreeTrace()
        {
            // Freed traces can still sit in a channel slot, so the one handed out is first removed
            // from every channel.
            TraceData traceData = this.TraceDataList.Find(t => t.Type == TraceType.Free);
            if (traceData != null)
            {
                this.ChannelLinkList.ForEach(c => c.Unlink(traceData));
            }

            return traceData;
        }

        /// <summary>Gets the first trace of a channel when it is acquired, else the nth acquired trace.</summary>
        /// <param name="index">The channel index</param>
        /// <returns>The trace, or null.</returns>
        public TraceData GetUsedTrace(int index)
        {
            // The index must be below ChannelLinkList.Count, else the list indexer throws. When
            // the channel's first slot is empty or not acquired, the fallback counts acquired
            // traces in list order: index 2 gives the third one.
            TraceData traceData = this.ChannelLinkList[index].Traces[0];
            return traceData != null && traceData.Type == TraceType.Acquired ? traceData : this.TraceDataList.Where(t => t.Type == TraceType.Acquired).ElementAtOrDefault(index);
        }

        /// <summary>Frees a trace.</summary>
        /// <param name="traceId">The trace id (TraceData.Id)</param>
        public void SetFreeTraceById(string traceId)
        {
            this.FreeTrace(this.GetTraceData(traceId));
        }

        /// <summary>Frees a trace.</summary>
        /// <param name="traceName">The trace parameter id (TraceData.TraceId)</param>
        public void SetFreeTraceByName(string traceName)
        {
            this.FreeTrace(this.TraceDataList.Find(t => t.TraceId == traceName));
        }

        /// <summary>Frees a trace.</summary>
        /// <param name="traceIndex">The index in TraceDataList</param>
        public void SetFreeTrace(int traceIndex)
        {
            this.FreeTrace(this.TraceDataList[traceIndex]);
        }

        /// <summary>Imports the traces of a .ps3trace file (ExportTraceData's) into free traces, as imported traces.</summary>
        /// <param name="fileName">The file</param>
        /// <returns>False when the file is not a .ps3trace file or no trace was free for one of its traces.</returns>
        public bool ImportTrace(string fileName)
        {
            if (!string.Equals(Path.GetExtension(fileName), Constants.TRACE_FILE_EXT_PS3TRACE, StringComparison.OrdinalIgnoreCase))
            {
                return this.RefuseImport(Resources.Scope_WrongExtension);
            }

            // With no resolver, external entities and DTDs named in the file are not fetched.
            XmlDocument document = new XmlDocument { XmlResolver = null };
            try
            {
                document.Load(fileName);
            }
            catch (XmlException)
            {
                return this.RefuseImport("The file is not a valid trace file.");
            }

            // A file with no TraceDatas element imports nothing and still returns true.
            foreach (XmlElement element in document.SelectNodes("ScopeTraces/TraceDatas"))
            {
                TraceData traceData = this.GetFreeTrace();
                // Traces already imported from this file stay imported, and no dialog is shown.
                if (traceData == null)
                {
                    return false;
                }

                traceData.Type = TraceType.Imported;
                traceData.ParameterDeviceName = ReadValue(element, Constants.ParameterDeviceName);
                traceData.ParameterPath = ReadValue(element, Constants.ParameterPath);
                traceData.Name = ReadValue(element, Constants.TraceDataName);
                traceData.Comments = ReadValue(element, Constants.Comment);
                traceData.ConfigDescription = ReadValue(element, Constants.ConfigDescription);
                traceData.ParametersSettingsValues = ReadValue(element, Constants.ParametersSettingsValues);
                traceData.ParametersSettingsDeviceNames = ReadValue(element, Constants.ParametersSettingsDeviceNames);
                traceData.ParametersSettingsPaths = ReadValue(element, Constants.ParametersSettingsPath);
                traceData.AxisLabelX = ReadValue(element, Constants.UnitXLabel);
                traceData.AxisLabelY = ReadValue(element, Constants.UnitYLabel);
                traceData.DataString = ReadValue(element, Constants.Trace);
                // Imported traces take the current display type, as ActiveDisplayType gives every
                // other trace.
                traceData.TraceDisplayType = this.activeDisplayType;
                this.TraceImported(traceData, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>Tells the user why a file is not imported.</summary>
        /// <param name="reason">The reason</param>
        /// <returns>False.</returns>
        private bool RefuseImport(string reason)
        {
            DialogService.DisplayMessageDialogBox(new DD.FM.MsgConf(DD.FM.MsgIco.Critical, DD.FM.MsgStyle.Modal, DD.FM.MsgBt.OK, Resources.Message_Title_Error), this.kernel, new List<string> { reason });
            return false;
        }

        /// <summary>Determines whether a trace is the active trace of a channel.</summary>
        /// <param name="traceId">The trace id (TraceData.Id)</param>
        /// <param name="channelData">The channel, or null</param>
        /// <returns>True when it is.</returns>
        public bool IsActiveTrace(string traceId, out ChannelData channelData)
        {
            channelData = this.ChannelLinkList.Find(c => c.ActiveTraceData != null && c.ActiveTraceData.Id == traceId);
            return channelData != null;
        }

        /// <summary>Links each used channel of the active scope that has no active trace to a free trace (and three more with keep trace).</summary>
        public void RelinkChannels()
        {
            // Bounded by both lists, so extra links or extra channels are left alone. Only a
            // channel with a parameter and no active trace gets a new first trace; one already
            // linked keeps its traces.
            for (int i = 0; i < this.ChannelLinkList.Count && i < this.ActiveScope.Channels.Count; i++)
            {
                ChannelData channelData = this.ChannelLinkList[i];
                channelData.ChannelParamInfo = this.ActiveScope.Channels[i].ChannelParamInfo;
                if (channelData.ChannelParamInfo != null && channelData.ActiveTrace == 0)
                {
                    channelData.ActiveTrace = 1;
                    channelData.AddTraceData(1, this.GetFreeTrace(), this);
                }
            }

            // With keep trace, the channels linked here also get slots 2 to 4.
            if (this.KeepTrace)
            {
                this.ReconfigureKeepTrace();
            }
        }

        /// <summary>Gets a trace.</summary>
        /// <param name="traceId">The trace id (TraceData.Id)</param>
        /// <returns>The trace, or null.</returns>
        public TraceData GetTraceData(string traceId)
        {
            return this.TraceDataList.Find(t => t.Id == traceId);
        }

        /// <summary>Adds a device to the used devices.</summary>
        /// <param name="deviceName">The device name</param>
        public void AddToUsedDevices(string deviceName)
        {
            List<string> devices = this.GetUsedDevices();
            // Device names compare exactly, case included; the model string is rewritten only when
            // the list changes.
            if (!devices.Contains(deviceName))
            {
                devices.Add(deviceName);
                this.UsedDevices = string.Join(",", devices);
            }
        }

        /// <summary>Removes a device from the used devices.</summary>
        /// <param name="deviceName">The device name</param>
        public void RemoveFromUsedDevices(string deviceName)
        {
            List<string> devices = this.GetUsedDevices();
            if (devices.Remove(deviceName))
            {
                this.UsedDevices = string.Join(",", devices);
            }
        }

        /// <summary>Loads both scopes and the channel links from the model, as the host gives it.</summary>
        public void LoadModel()
        {
            // A stored scope type other than None marks the model as coming from a file; it is
            // read before ReLoadModel sets the active type.
            this.isModelReloadedFromFile = this.ReadScopeType() != ScopeType.None;
            this.ReLoadModel(true);
        }

        /// <summary>Writes the parameter settings of the active scope into every acquired trace.</summary>
        public void UpdateTraceDataParameterSettings()
        {
            ScopeParameterSettingsData settingsData = this.ActiveScope.SettingsData;
            foreach (TraceData traceData in this.TraceDataList.Where(t => t.Type == TraceType.Acquired))
            {
                traceData.ParametersSettingsDeviceNames = settingsData.ModelParameterDeviceNamesList;
                traceData.ParametersSettingsPaths = settingsData.ModelParametersList;
                traceData.ParametersSettingsValues = settingsData.ModelParametersValues;
            }
        }

        /// <summary>Reads the scope type and both scopes again from the model.</summary>
        public void ReLoadModel()
        {
            this.ReLoadModel(false);
        }

        /// <summary>Reads the scope type and both scopes again from the model, keeping the channels' colours.</summary>
        /// <param name="complete">If true, reads the channel links too</param>
        public void ReLoadModel(bool complete)
        {
            // Taken before the scopes are rebuilt: the new ScopeInformation objects carry new
            // channel infos, and colour and enabled state are carried over only when path and
            // device name still match.
            List<ChannelParameterInfo> previous = this.ChannelLinkList.Select(c => c.ChannelParamInfo).ToList();
            // Set on the field, not the property, so a reload neither writes the model nor frees
            // traces.
            this.activeScopeType = this.ReadScopeType();
            this.slowScope = new ScopeInformation(ScopeType.SlowScope, this.scopeParametersManagerPort, this.servicesManager);
            this.fastScope = new ScopeInformation(ScopeType.FastScope, this.scopeParametersManagerPort, this.servicesManager);
            for (int i = 0; i < this.ChannelLinkList.Count && i < this.ActiveScope.Channels.Count; i++)
            {
                ChannelParameterInfo info = this.ActiveScope.Channels[i].ChannelParamInfo;
                if (info != null && previous[i] != null && info.Path == previous[i].Path && info.DeviceName == previous[i].DeviceName)
                {
                    info.ChannelColor = previous[i].ChannelColor;
                    info.ChannelEnabled = previous[i].ChannelEnabled;
                }

                // Channel links are read from the model only on a complete load.
                if (complete)
                {
                    this.ChannelLinkList[i].LoadModel(this.TraceDataList);
                }

                this.ChannelLinkList[i].ChannelParamInfo = info;
            }
        }

        /// <summary>Frees every trace and unlinks every channel.</summary>
        public void SetTraceDataToFree()
        {
            foreach (ChannelData channelData in this.ChannelLinkList)
            {
                // ActiveTrace 0 leaves the channel out of the keep-trace rounds until
                // RelinkChannels links it again.
                channelData.ActiveTrace = 0;
                // Unlinks over a copy, so Unlink can change the slots without breaking the
                // enumeration.
                channelData.Traces.ToList().ForEach(channelData.Unlink);
            }

            this.TraceDataList.ForEach(this.FreeTrace);
        }

        /// <summary>Empties the channels of a scope.</summary>
        /// <param name="scopeType">The scope type</param>
        public void ReInitializeChannelProperties(ScopeType scopeType)
        {
            // Any type but SlowScope empties the fast scope's channels.
            foreach (ChannelInfo channel in (scopeType == ScopeType.SlowScope ? this.slowScope : this.fastScope).Channels)
            {
                channel.DeviceName = string.Empty;
                channel.ParameterPath = string.Empty;
                channel.ChannelParamInfo = null;
            }
        }

        /// <summary>
        /// With keep trace, makes each used channel fill its next trace (1 to 4, round); a channel whose active trace is empty or
        /// missing fills that one.
        /// </summary>
        public void IncrementNextActiveTrace()
        {
            if (!this.KeepTrace)
            {
                return;
            }

            foreach (ChannelData channelData in this.ChannelLinkList.Where(c => c.ActiveTrace > 0))
            {
                TraceData active = channelData.ActiveTraceData;
                // Worked numbers: active trace 2 with points moves to 3, and active trace 4 wraps
                // to (4 % 4) + 1 = 1; an active trace with no points, or none at all, is filled
                // again.
                int next = active == null || active.RealData.Count == 0 ? channelData.ActiveTrace : (channelData.ActiveTrace % TracesPerChannel) + 1;
                TraceData traceData = channelData.Traces[next - 1];
                // A slot freed since the last round gets a new free trace before it becomes
                // active.
                if (traceData == null || traceData.Type == TraceType.Free)
                {
                    channelData.AddTraceData(next, this.GetFreeTrace(), this);
                }

                channelData.ActiveTrace = next;
            }
        }

        /// <summary>Makes each used channel fill its first trace.</summary>
        public void ResetNextActiveTrace()
        {
            foreach (ChannelData channelData in this.ChannelLinkList.Where(c => c.ActiveTrace > 0))
            {
                channelData.ActiveTrace = 1;
            }
        }

        /// <summary>
        /// Gives each used channel its four traces with keep trace; without, keeps its latest trace as the first one and frees the others.
        /// Raises KeepTraceChanged for each used channel.
        /// </summary>
        public void ReconfigureKeepTrace()
        {
            foreach (ChannelData channelData in this.ChannelLinkList.Where(c => c.ActiveTrace > 0 && c.ChannelParamInfo != null))
            {
                if (!this.KeepTrace)
                {
                    // The latest trace is moved to slot 1 before slots 2 to 4 are freed, so it
                    // survives when it sat in one of them.
                    TraceData latest = channelData.ActiveTraceData;
                    channelData.ActiveTrace = 1;
                    if (latest != null && latest != channelData.Traces[0])
                    {
                        channelData.Unlink(latest);
                        channelData.AddTraceData(1, latest, this);
                    }
                }

                for (int index = 2; index <= TracesPerChannel; index++)
                {
                    TraceData traceData = channelData.Traces[index - 1];
                    // Without keep trace, slots 2 to 4 are freed and emptied; with it, only empty
                    // or free slots get a new trace, so the kept acquisitions stay.
                    if (!this.KeepTrace)
                    {
                        this.FreeTrace(traceData);
                        channelData.Unlink(traceData);
                    }
                    else if (traceData == null || traceData.Type == TraceType.Free)
                    {
                        channelData.AddTraceData(index, this.GetFreeTrace(), this);
                    }
                }

                // Raised for each channel handled, even when none of its slots changed.
                this.KeepTraceChanged(this, new KeepTraceChangedEventArgs(channelData, this.KeepTrace));
            }
        }

        private static List<EnumDataObject> GetEnumList(UInt32EnumAttribute attribute)
        {
            return attribute.Codes.Select(code => new EnumDataObject(code, attribute.GetDisplayedValueFromCode(code))).ToList();
        }

        private static string ReadValue(XmlElement element, string name)
        {
            XmlElement child = element[name];
            // A missing element reads as an empty string, so an absent field never stops an
            // import.
            return child == null ? string.Empty : child.GetAttribute(Constants.value);
        }

        private ScopeType ReadScopeType()
        {
            ScopeType scopeType;
            // An empty or unknown stored name gives None.
            return Enum.TryParse(this.modelSelectedScopeType.Value, out scopeType) ? scopeType : ScopeType.None;
        }

        private List<string> GetUsedDevices()
        {
            // Empty entries are dropped: an empty string gives no device, and "a,,b" gives a and
            // b.
            return this.UsedDevices.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Frees a trace: its points and metadata are cleared. A channel may still hold it (callers enumerate Traces while freeing):
        /// such a slot counts as empty, and GetFreeTrace unlinks the trace when it hands it out again.
        /// </summary>
        private void FreeTrace(TraceData traceData)
        {
            // TraceRemoved is raised only when a trace turns free, so freeing it twice, or freeing
            // null, raises nothing more.
            if (traceData != null && traceData.Type != TraceType.Free)
            {
                traceData.Type = TraceType.Free;
                this.TraceRemoved(this, new TraceRemovedEventArgs(traceData.Id));
            }
        }

        #endregion Methods
    }
}
