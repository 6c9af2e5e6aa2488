/*
 * Keeps a channel list view, the shared scope configuration and the trace chart in step. The
 * constructor subscribes to configuration events, and each handler forwards the event to the trace
 * controller's view. The parameter tree is built recursively from the device model and then
 * pruned. Assign, modify and remove operations walk ActiveScope.Channels with a position counter
 * that also indexes ChannelLinkList, so the two lists must line up entry for entry. After changing
 * the configuration, most operations call ConfigureScopeService, which does nothing while the base
 * class is setting the View.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopeGUI.Services;
using ScopeGUI.ScopeData;

namespace ScopeGUI.Controller
{
    public class ChannelController : Controller<IChannelView>
    {
        #region Fields

        /// <summary>
        /// Markers looked for inside each part of a parameter path; matching uses Contains, so
        /// "CFG" also matches "CFG#Main".
        /// </summary>
        private const string CFG = "CFG";
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL";
        private const string PRM = "PRM";
        /// <summary>
        /// Separates the parts of a ChannelParameterInfo.Path.
        /// </summary>
        private const char SPLITTER = '|';
        private readonly ScopeGUI.ScopeData.ChannelData channelData;
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IScopeConfiguration iScopeConfiguration;
        private readonly TraceController traceController;
        /// <summary>
        /// Number of points in the chart window, used in SetTraceSampling; the constructor replaces
        /// this default with Acquisition.WindowPoints.
        /// </summary>
        private double windowPoints = 180;

        #endregion

        #region Constructors

        public ChannelController(ScopeGUI.ScopeData.ChannelData channelData, TraceController traceController, ServiceManager serviceManager)
            : base(serviceManager)
        {
            this.channelData = channelData;
            this.traceController = traceController;
            this.servicesManager = serviceManager;
            iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
            iScopeConfiguration = serviceManager.GetService<IScopeConfiguration>();
            windowPoints = iScopeConfiguration.Acquisition.WindowPoints;
            // The handlers below use traceController.View, so the trace controller needs its view
            // set before these events fire; only the TraceRemoved handler checks for a missing
            // controller or view.
            iScopeConfiguration.TraceDataUpdated += iScopeConfiguration_TraceDataUpdated;
            iScopeConfiguration.TraceDataPointsCleared += iScopeConfiguration_TraceDataPointsCleared;
            iScopeConfiguration.KeepTraceChanged += iScopeConfiguration_KeepTraceChanged;
            iScopeConfiguration.TraceImported += iScopeConfiguration_TraceImported;
            iScopeConfiguration.TraceRemoved += iScopeConfiguration_TraceRemoved;
        }

        #endregion

        #region Private Members

        private void iScopeConfiguration_TraceRemoved(object sender, TraceRemovedEventArgs e)
        {
            if (traceController != null && traceController.View != null)
            {
                traceController.View.RemoveChannel(e.TraceId);
            }
        }

        private void iScopeConfiguration_TraceImported(object sender, EventArgs e)
        {
            // Only acts when the sender is the TraceData itself; any other sender is ignored.
            TraceData data = sender as TraceData;
            if (data != null)
            {
                traceController.View.AddChannel(data);
            }
        }

        private void iScopeConfiguration_KeepTraceChanged(object sender, KeepTraceChangedEventArgs e)
        {
            traceController.View.UpdateChannel(e.ChannelInfoData, e.KeepTraceActive);
        }

        private void iScopeConfiguration_TraceDataUpdated(object sender, TraceDataUpdateEventArgs e)
        {
            traceController.View.UpdateTrace(e.TraceId, e.Data);
        }

        private void iScopeConfiguration_TraceDataPointsCleared(object sender, EventArgs e)
        {
            TraceData data = sender as TraceData;
            if (data != null)
            {
                traceController.View.ClearDataPoints(data.Id);
            }
        }

        #endregion

        protected override void OnViewSet()
        {
            // Runs while the base View setter has Loading set to true, so any
            // ConfigureScopeService call made during loading is skipped.
            View.LoadData(channelData, iScopeConfiguration);
            base.OnViewSet();
        }

        /// <summary>
        /// Gets the tree node containing all the available parameters to measure.
        /// </summary>
        /// <returns>Tree node containing all the device parameters for measurement.</returns>
        public TreeNode GetParameterList()
        {
            return GetParameterListFromDevice();
        }

        #region Parameter Tree

        private TreeNode GetParameterListFromDevice()
        {
            // Root of the returned tree; LoadChannelParameter gives it the root device's label as
            // text.
            TreeNode deviceNode = new TreeNode();
            LoadChannelParameter(iDeviceParameterService.RootDeviceModel, deviceNode);

            // Pruning runs only after the whole tree, child devices included, has been built.
            RemoveEmptyConfigNode(deviceNode);
            return deviceNode;
        }

        /// <summary>
        /// Fills parent with one node holding the device's own parameters, then one node per child
        /// device, recursing into each. For a path such as "MDL#Drive|CFG#Limits|PRM#Speed", the
        /// parameter node gets the text "Drive", a config node "Limits" is found or created under
        /// it, and the parameter leaf goes under "Limits".
        /// </summary>
        private static void LoadChannelParameter(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;

            // One parameter node is shared by all parameters of this device, so the last MDL part
            // seen sets its text.
            TreeNode parameterNode = new TreeNode();

            var lstChannelParameterInfo = iDeviceModel.ActiveScopeSettings.Channels.ChannelParameters;
            foreach (var childItem in lstChannelParameterInfo)
            {
                // Starts detached for each parameter and only becomes part of the tree once a
                // plain CFG part replaces it with a config node.
                TreeNode relativeNode = new TreeNode();
                var pathParts = childItem.Path.Split(SPLITTER);

                foreach (var pathPart in pathParts)
                {
                    if (pathPart.Contains(MDL))
                    {
                        // Drops the first four characters, e.g. "MDL#Drive" becomes "Drive".
                        parameterNode.Text = pathPart.Substring(4, pathPart.Length - 4);
                    }
                    else if (pathPart.Contains(CFGMAIN))
                    {
                        
                    }
                    else if (pathPart.Contains(CFG))
                    {
                        // Grouping by config name means parameters that share a config end up
                        // under the same node.
                        relativeNode = AddConfig(parameterNode, pathPart.Substring(4, pathPart.Length - 4));
                    }
                    else if (pathPart.Contains(PRM))
                    {
                        // Leaf text is the first caption, plus " : " and the second caption when
                        // that one is not empty, e.g. "Speed : rpm".
                        var parameterChildNode = new TreeNode(childItem.ParameterCaption(0) + (string.IsNullOrEmpty(childItem.ParameterCaption(1)) ? String.Empty : " : " + childItem.ParameterCaption(1)));
                        // The attached ChannelParameterInfo lets the caller recover the parameter
                        // from a selected node, and RemoveEmptyConfigNode relies on a non-null Tag
                        // to keep leaves.
                        parameterChildNode.Tag = childItem;
                        relativeNode.Nodes.Add(parameterChildNode);
                    }                                        
                }
            }

            // A device without parameters gets no parameter node; when present, it comes before
            // the child device nodes.
            if (parameterNode.Nodes.Count > 0)
            {                
                parent.Nodes.Add(parameterNode);
            }

            // call recursively
            foreach (var iDevice in iDeviceModel.DeviceModels)
            {
                // A node is added for every child device even if it turns out empty.
                TreeNode childNode = new TreeNode(iDevice.DeviceLabel);
                parent.Nodes.Add(childNode);
                LoadChannelParameter(iDevice, childNode);
            }
        }        

        /// <summary>
        /// Linear search by exact, case-sensitive text; it returns the existing config node if
        /// there is one, otherwise it appends and returns a new one.
        /// </summary>
        private static TreeNode AddConfig(TreeNode deviceParameterNode, string configName)
        {
            foreach(TreeNode configNode in deviceParameterNode.Nodes)
            {
                if(configNode.Text.Equals(configName))
                {
                    return configNode;
                }
            }

            TreeNode newConfigNode = new TreeNode(configName);
            deviceParameterNode.Nodes.Add(newConfigNode);
            return newConfigNode;
        }

        /// <summary>
        /// Examines only nodes exactly three levels below the root and removes those with no
        /// children and no Tag. Nodes at other depths are kept even when empty.
        /// </summary>
        private static void RemoveEmptyConfigNode(TreeNode rootNode)
        {
            // Key is the node to remove and value is its parent. Removal happens after the scan so
            // no collection is changed while it is being enumerated.
            Dictionary<TreeNode, TreeNode> dictionary = new Dictionary<TreeNode, TreeNode>();
            foreach (var element in rootNode.Nodes)
            {
                foreach (TreeNode node in ((TreeNode)element).Nodes)
                {
                    foreach (TreeNode configNode in node.Nodes)
                    {
                        if (configNode.Nodes.Count == 0 && configNode.Tag == null && !dictionary.ContainsKey(configNode))
                        {
                            dictionary.Add(configNode, node);
                        }
                    }
                }
            }

            foreach (KeyValuePair<TreeNode, TreeNode> pair in dictionary)
            {
                pair.Value.Nodes.Remove(pair.Key);
            }
        }

        #endregion

        #region Get/Add/Modify/Remove

        /// <summary>
        /// Gets the parameters assigned to the channels.
        /// </summary>
        /// <returns></returns>
        public List<ParameterInfo> GetSelectedParameters()
        {
            // Returns the assigned parameters in channel order; unassigned channels are skipped,
            // so the list can be empty.
            List<ParameterInfo> list = new List<ParameterInfo>();

            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                if (item.ChannelParamInfo != null)
                {
                    list.Add(item.ChannelParamInfo);
                }
            }

            return list;
        }

        /// <summary>
        /// Adds a new parameter info to the list
        /// </summary>
        /// <param name="parameterInfo"></param>
        public bool AddParameter(ChannelParameterInfo parameterInfo)
        {
            // A null argument throws; otherwise the result is true only when the parameter was
            // placed on a channel.
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            //Check for redundancy
            int counter = 0;
            // A parameter counts as a duplicate when any channel already has the same Path and
            // DeviceName; in that case nothing is changed and false is returned.
            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                if (item.ChannelParamInfo != null && item.ChannelParamInfo.Path.Equals(parameterInfo.Path) && item.ChannelParamInfo.DeviceName.Equals(parameterInfo.DeviceName))
                {
                    //Found duplicate
                    return false;
                }
            }

            // The first channel with both DeviceName and ParameterPath empty takes the parameter;
            // if there is none, the method falls through to false.
            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                if (String.IsNullOrEmpty(item.DeviceName) && String.IsNullOrEmpty(item.ParameterPath))
                {
                    item.DeviceName = parameterInfo.DeviceName;
                    item.ParameterPath = parameterInfo.Path;
                    // must update this parameter for the channelController in the scopeConfiguration
                    item.ChannelParamInfo = parameterInfo;
                    // counter is the channel's position in ActiveScope.Channels and is used as the
                    // index into ChannelLinkList.
                    iScopeConfiguration.ChannelLinkList[counter].ActiveTrace = 1;
                    // Slot 1 holds the parameter with a newly taken free trace.
                    iScopeConfiguration.ChannelLinkList[counter].AddTraceData(1, parameterInfo, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                    if (iScopeConfiguration.Acquisition.KeepTrace)
                    {
                        // With KeepTrace on, slots 2 to 4 each take another free trace without a
                        // parameter, so one channel uses four traces.
                        iScopeConfiguration.ChannelLinkList[counter].AddTraceData(2, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        iScopeConfiguration.ChannelLinkList[counter].AddTraceData(3, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        iScopeConfiguration.ChannelLinkList[counter].AddTraceData(4, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                    }

                    traceController.View.AddChannel(iScopeConfiguration.ChannelLinkList[counter]);
                    ConfigureScopeService();
                    return true;
                }

                counter++;
            }

            return false;
        }

        public bool ModifyParameter(ChannelParameterInfo oldParameterInfo, ChannelParameterInfo newParameterInfo)
        {
            // Both arguments are checked and either being null throws.
            if (oldParameterInfo == null | newParameterInfo == null)
            {
                throw new ArgumentNullException("oldParameterInfo");
            }

            int counter = 0;

            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                // Unassigned channels still advance counter, so it keeps matching the
                // ChannelLinkList position.
                if (item.ChannelParamInfo == null)
                {
                    counter++;
                    continue;
                }

                if (item.ChannelParamInfo.Path.Equals(oldParameterInfo.Path) && item.ChannelParamInfo.DeviceName.Equals(oldParameterInfo.DeviceName))
                {
                    item.DeviceName = newParameterInfo.DeviceName;
                    item.ParameterPath = newParameterInfo.Path;

                    //Update the parameter info for the IScopeConfiguration
                    item.ChannelParamInfo = newParameterInfo;

                    //Remove the old trace info
                    traceController.View.RemoveChannel(iScopeConfiguration.ChannelLinkList[counter]);
                    // Every non-null trace of the link is released by its TraceId before a new one
                    // is taken, so the freed traces can be reused right away.
                    iScopeConfiguration.ChannelLinkList[counter].ActiveTrace = 0;
                    foreach (var trace in iScopeConfiguration.ChannelLinkList[counter].Traces)
                    {
                        if (trace != null)
                            iScopeConfiguration.SetFreeTraceByName(trace.TraceId);
                    }

                    //Replace this with new trace
                    iScopeConfiguration.ChannelLinkList[counter].ActiveTrace = 1;
                    // Only slot 1 is filled again here; the KeepTrace slots 2 to 4 that
                    // AddParameter creates are not re-added.
                    iScopeConfiguration.ChannelLinkList[counter].AddTraceData(1, newParameterInfo, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                    traceController.View.AddChannel(iScopeConfiguration.ChannelLinkList[counter]);

                    ConfigureScopeService();

                    return true;
                }

                counter++;
            }

            return false;
        }

        /// <summary>
        /// Returns false when no channel holds a parameter with the same Path and DeviceName.
        /// </summary>
        public bool RemoveParameter(ChannelParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            //Find the channel and clear the ParameterInfo
            int counter = 0;

            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                if (item.ChannelParamInfo == null)
                {
                    counter++;
                    continue;
                }

                if (item.ChannelParamInfo.Path.Equals(parameterInfo.Path) && item.ChannelParamInfo.DeviceName.Equals(parameterInfo.DeviceName))
                {
                    // Empty strings make AddParameter treat this channel as free again.
                    item.DeviceName = String.Empty;
                    item.ParameterPath = String.Empty;
                    item.ChannelParamInfo = null;

                    // The chart entry is removed first, and then every trace of the link is
                    // released.
                    traceController.View.RemoveChannel(iScopeConfiguration.ChannelLinkList[counter]);
                    iScopeConfiguration.ChannelLinkList[counter].ActiveTrace = 0;
                    foreach (var trace in iScopeConfiguration.ChannelLinkList[counter].Traces)
                    {
                        if (trace != null)
                            iScopeConfiguration.SetFreeTraceByName(trace.TraceId);
                    }

                    ConfigureScopeService();

                    return true;
                }

                counter++;
            }

            return false;
        }

        public void RemoveTrace(string traceId)
        {
            // Both null and empty ids throw ArgumentNullException.
            if (String.IsNullOrEmpty(traceId))
            {
                throw new ArgumentNullException("traceId");
            }

            foreach (var item in iScopeConfiguration.ChannelLinkList)
            {
                // counter is the slot index within the link's Traces, and it also advances over
                // null slots. Every matching slot in every link is removed; the search does not
                // stop at the first hit.
                int counter = 0;
                foreach (var trace in item.Traces)
                {
                    if (trace != null && trace.Id.Equals(traceId))
                    {
                        item.RemoveTraceData(counter);
                    }
                    counter++;
                }
            }
        }

        /// <summary>
        /// Changes the selection of a added trace to the chart.
        /// </summary>
        /// <param name="path">The parameter path.</param>
        /// <param name="deviceName">The parameter device name.</param>
        /// <param name="isSelected">Indicates whether the trace selected.</param>
        public void ChangeTraceSelection(string path, string deviceName, bool isSelected)
        {
            //Get the Channel data
            foreach (var item in iScopeConfiguration.ChannelLinkList)
            {
                // Matches ChannelLinkList directly rather than through a position counter, and
                // toggles every link that matches.
                if (item.ChannelParamInfo != null && item.ChannelParamInfo.Path.Equals(path) && item.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    traceController.View.ChangeTraceSelection(item.Id, isSelected);
                }
            }
        }
        #endregion

        #region Sampling Methods

        /// <summary>
        /// Stores the duration, then refreshes the chart's time range and the trace descriptions.
        /// </summary>
        public void SetSamplingDuration(double selectedDuration)
        {
            iScopeConfiguration.ActiveScope.Sampling.Duration = selectedDuration;
            SetTraceSampling();
            SetTraceConfigDescription();
        }

        public void SetSamplingRate(double selectedSamplingRate)
        {
            iScopeConfiguration.ActiveScope.Sampling.Rate = selectedSamplingRate;
            SetTraceSampling();
            SetTraceConfigDescription();
        }

        private void SetTraceConfigDescription()
        {
            foreach (var item in iScopeConfiguration.TraceDataList)
            {
                if (item != null && item.Type == TraceType.Acquired)
                {
                    // Description format is duration, "$", rate; e.g. duration 500 and rate 2 give
                    // "500$2". The scope is reconfigured once per acquired trace, and not at all
                    // when there is none.
                    item.ConfigDescription = $"{iScopeConfiguration.ActiveScope.Sampling.Duration}${iScopeConfiguration.ActiveScope.Sampling.Rate}";
                    ConfigureScopeService();
                }
            }
        }

        private void SetTraceSampling()
        {
            // A duration of -1 falls back to 50 times the rate; e.g. rate 2 gives 100, which the
            // next line turns into 0.1.
            var duration = iScopeConfiguration.ActiveScope.Sampling.Duration == -1 ? 50 * iScopeConfiguration.ActiveScope.Sampling.Rate : iScopeConfiguration.ActiveScope.Sampling.Duration;
            duration = duration / 1000; // must be ms

            if (iScopeConfiguration.ActiveScopeType == ScopeType.FastScope)
            {
                // The fast scope gets only the duration.
                traceController.View.SetTraceSampling(duration);
            }
            else
            {
                // Window width is rate/1000 times windowPoints; e.g. rate 2 with 180 points gives
                // 0.36.
                var winPoints = (iScopeConfiguration.ActiveScope.Sampling.Rate / 1000) * windowPoints; // must be ms                
                // With duration -1 the window width is used as the duration; otherwise the stored
                // duration is divided by 1000, e.g. 500 becomes 0.5.
                var dur = iScopeConfiguration.ActiveScope.Sampling.Duration == -1 ? winPoints : (iScopeConfiguration.ActiveScope.Sampling.Duration) / 1000; // must be ms
                traceController.View.SetTraceSamplingWindow(winPoints, dur);
            }
        }

        /// <summary>
        /// Stores the preset and reconfigures the scope without touching the chart.
        /// </summary>
        public void SetSamplingLevel(string selectedSamplingLevel)
        {
            iScopeConfiguration.ActiveScope.Sampling.PresetRate = selectedSamplingLevel;
            ConfigureScopeService();
        }

        public void SetTraceDisplayMode(TraceDisplayType selectedDisplayMode)
        {
            //Unchanged
            if (iScopeConfiguration.ActiveDisplayType == selectedDisplayMode)
            {
                // An unchanged mode returns early, so the chart is not cleared and redrawn.
                return;
            }

            iScopeConfiguration.ActiveDisplayType = selectedDisplayMode;
            traceController.View.DisplayType = selectedDisplayMode;

            //Update Chart
            traceController.View.BeginUpdate();

            // All points are cleared, then every trace not of type Free is replotted from its
            // stored data between BeginUpdate and EndUpdate.
            traceController.View.ClearDataPoints();
            foreach (var trace in iScopeConfiguration.TraceDataList)
            {
                if (trace.Type != TraceType.Free)
                {
                    traceController.View.UpdateTraceData(trace.Id, trace.Data);
                }
            }

            traceController.View.EndUpdate();

            // Autoscale runs after EndUpdate so it works on the replotted data.
            traceController.View.AutoScale();
        }

        public void SetChannelColor(string path, string deviceName, Color channelColor)
        {
            var counter = 0;
            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                if (item.ChannelParamInfo != null && item.ChannelParamInfo.Path.Equals(path) && item.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    item.ChannelParamInfo.ChannelColor = channelColor;
                    // The colour is set both on the channel's parameter and on the link at the
                    // same position, and then on the chart through the link Id. Only the first
                    // match is changed.
                    iScopeConfiguration.ChannelLinkList[counter].ChannelParamInfo.ChannelColor = channelColor;
                    //Need to update the Chart
                    traceController.View.ChangeTraceColor(iScopeConfiguration.ChannelLinkList[counter].Id, channelColor);
                    break;
                }
                counter++;
            }
        }

        public void SetChannelColor(ChannelParameterInfo parameterInfo, Color channelColor)
        {
            var counter = 0;
            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                // Unlike the other overload, this one leaves the link's ChannelParamInfo colour
                // unchanged. parameterInfo is only dereferenced once an assigned channel is
                // reached.
                if (item.ChannelParamInfo != null && item.ChannelParamInfo.Path.Equals(parameterInfo.Path) && item.ChannelParamInfo.DeviceName.Equals(parameterInfo.DeviceName))
                {
                    item.ChannelParamInfo.ChannelColor = channelColor;                    
                    //Need to update the Chart
                    traceController.View.ChangeTraceColor(iScopeConfiguration.ChannelLinkList[counter].Id, channelColor);
                    break;
                }
                counter++;
            }
        }

        public void SetChannelEnable(string path, string deviceName, bool enabled)
        {
            var counter = 0;
            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                if (item.ChannelParamInfo != null && item.ChannelParamInfo.Path.Equals(path) && item.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    item.ChannelParamInfo.ChannelEnabled = enabled;
                    // The chart shows or hides the trace using the value just written to the link.
                    iScopeConfiguration.ChannelLinkList[counter].ChannelParamInfo.ChannelEnabled = enabled;
                    traceController.View.ShowTrace(iScopeConfiguration.ChannelLinkList[counter].Id, iScopeConfiguration.ChannelLinkList[counter].ChannelParamInfo.ChannelEnabled);
                    break;
                }
                counter++;
            }
        }

        /// <summary>
        /// Returns the first channel parameter with the same Path and DeviceName, or null.
        /// </summary>
        public ChannelParameterInfo GetParameter(string path, string deviceName)
        {
            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                if (item.ChannelParamInfo != null && item.ChannelParamInfo.Path.Equals(path) && item.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    return item.ChannelParamInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Refresh the listview
        /// </summary>
        public void ReloadData()
        {
            // Reloads the view outside the View setter, so Loading is false here.
            View.LoadData(channelData, iScopeConfiguration);
        }

        public void AddComment(ChannelParameterInfo parameter, string comment)
        {
            //Get the Channel data
            foreach (var item in iScopeConfiguration.ChannelLinkList)
            {
                if (item.ChannelParamInfo != null && item.ChannelParamInfo.Path.Equals(parameter.Path) && item.ChannelParamInfo.DeviceName.Equals(parameter.DeviceName))
                {
                    // Only the link's active trace gets the comment; nothing happens when no link
                    // matches.
                    item.ActiveTraceData.Comments = comment;
                    return;
                }
            }
        }

        public void AddComment(string traceId, string comment)
        {
            //Get the Channel data
            foreach (var item in iScopeConfiguration.TraceDataList)
            {
                // Sets the comment on the first trace whose Id matches and stops; an unknown id
                // changes nothing.
                if (item.Id.Equals(traceId))
                {
                    item.Comments = comment;
                    return;
                }
            }
        }

        public TraceData GetTraceData(string path, string deviceName)
        {
            //Get the Channel data
            foreach (var item in iScopeConfiguration.ChannelLinkList)
            {
                // Returns the active trace of the first matching link, or null if none matches.
                if (item != null && item.ChannelParamInfo != null && item.ChannelParamInfo.Path.Equals(path) && item.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    return item.ActiveTraceData;
                }
            }
            return null;
        }

        /// <summary>
        /// Re-attaches traces for the channel whose parameter matches the given one. The loop does
        /// not stop at a match.
        /// </summary>
        public void AddChannelInfoToTrace(ChannelInfo channel)
        {
            int counter = 0;
            foreach (var item in iScopeConfiguration.ActiveScope.Channels)
            {
                if (item.ChannelParamInfo == null)
                {
                    counter++;
                    continue;
                }

                if (item.ChannelParamInfo.Path.Equals(channel.ChannelParamInfo.Path) && item.ChannelParamInfo.DeviceName.Equals(channel.ChannelParamInfo.DeviceName))
                {
                    // TraceDataList is indexed with the same channel position as ChannelLinkList.
                    iScopeConfiguration.ChannelLinkList[counter].ActiveTrace = 1;

                    if (iScopeConfiguration.TraceDataList[counter].Type != TraceType.Acquired)
                    {
                        // If the trace at this position is not Acquired, slot 1 takes a free
                        // trace; otherwise the trace already in use at this position is reused.
                        iScopeConfiguration.ChannelLinkList[counter].AddTraceData(1, item.ChannelParamInfo, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                    }
                    else
                    {
                        iScopeConfiguration.ChannelLinkList[counter].AddTraceData(1, item.ChannelParamInfo, iScopeConfiguration.GetUsedTrace(counter), iScopeConfiguration);
                    }

                    // With KeepTrace on, slots 2 to 4 each take a free trace only while the trace
                    // at this position is not Acquired; the condition is re-read before each slot.
                    if (iScopeConfiguration.Acquisition.KeepTrace)
                    {
                        if (iScopeConfiguration.TraceDataList[counter].Type != TraceType.Acquired)
                        {
                            iScopeConfiguration.ChannelLinkList[counter].AddTraceData(2, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        }

                        if (iScopeConfiguration.TraceDataList[counter].Type != TraceType.Acquired)
                        {
                            iScopeConfiguration.ChannelLinkList[counter].AddTraceData(3, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        }

                        if (iScopeConfiguration.TraceDataList[counter].Type != TraceType.Acquired)
                        {
                            iScopeConfiguration.ChannelLinkList[counter].AddTraceData(4, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        }
                    }

                    // The link is added to the chart and the scope reconfigured for each matching
                    // channel.
                    traceController.View.AddChannel(iScopeConfiguration.ChannelLinkList[counter]);
                    ConfigureScopeService();
                }
                counter++;
            }
        }
        #endregion
    }
}
