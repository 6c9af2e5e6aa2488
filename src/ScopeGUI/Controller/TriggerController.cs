/*
 * Builds the trigger view's parameter tree from the device models and applies trigger edits to the
 * active scope's active trigger. The tree is built like the settings tree, but from each device's
 * trigger parameters, and building it also sets every TriggerParameterInfo's high and low levels
 * to its display value. Edits address ActiveTrigger.TriggerList by position: index 0 serves single
 * triggers and the start side, and index 1 serves the stop side. Most edit methods end by calling
 * ConfigureScopeService. Several branches compare the mode Id with the literal StartStop, which
 * decides whether an edit touches one trigger or all of them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ScopeGUI.Architecture;

using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Controller for the trigger view.
    /// </summary>
    public class TriggerController : Controller<ITriggerView>
    {
        /// <summary>
        /// Unlike the settings markers, these lack the '#', so Contains matches MDL, CFG or PRM
        /// anywhere in a segment. Substring(4) still strips four characters, i.e. the three letters
        /// plus the next one. CFGMAIN keeps its '#' and is tested before CFG, which it also
        /// contains.
        /// </summary>
        private const string CFG = "CFG";
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL";
        private const string PRM = "PRM";
        private const char SPLITTER = '|';

        /// <summary>
        /// The view-side trigger data, fully qualified because ScopeModel also has a TriggerData,
        /// which is the type held in TriggerList.
        /// </summary>
        private readonly ScopeGUI.ScopeData.TriggerData triggerData;
        private readonly TraceController traceController;

        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IScopeConfiguration iScopeConfiguration;

        /// <summary>
        /// Constructor that takes a reference to the trigger data, the trace controller and the service manager.
        /// </summary>
        public TriggerController(ScopeGUI.ScopeData.TriggerData triggerData, TraceController trController, ServiceManager serviceManager)
            : base(serviceManager)
        {
            this.triggerData = triggerData;
            iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
            iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
            traceController = trController;
        }

        /// <summary>
        /// Load data into the view when set.
        /// </summary>
        protected override void OnViewSet()
        {
            // Fills the view before the base hook runs.
            View.LoadData(triggerData, iScopeConfiguration);
            base.OnViewSet();
        }

        /// <summary>
        /// Returns a device model structured sorted parameter list.
        /// </summary>
        public TreeNode GetParameterList()
        {
            return GetParameterListFromDevice();
        }

        /// <summary>
        /// Helper function to get a device model structured sorted parameter list.
        /// </summary>
        private TreeNode GetParameterListFromDevice()
        {
            TreeNode triggerParameterNode = new TreeNode();

            // Builds the tree recursively from the root device, then prunes empty leaves.
            LoadTriggerParameter(iDeviceParameterService.RootDeviceModel, triggerParameterNode);

            //Remove empty config-node
            RemoveEmptyConfigNode(triggerParameterNode);

            return triggerParameterNode;
        }

        /// <summary>
        /// Uses the same layout as the settings tree: the device label goes on parent, one grouping
        /// node per device holds configuration nodes and tagged parameter leaves, then one node is
        /// added per child device and recursed into.
        /// </summary>
        private void LoadTriggerParameter(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;
            TreeNode currentNode = new TreeNode();

            foreach (ParameterInfo parameterInfo in iDeviceModel.ActiveScopeSettings.Triggers.TriggerParameters)
            {
                // Every tree build resets HighLevel and LowLevel to the current DisplayValue,
                // replacing earlier levels. Other ParameterInfo types are only added to the tree.
                TriggerParameterInfo triggerParameterInfo = parameterInfo as TriggerParameterInfo;
                if (triggerParameterInfo != null)
                {
                    triggerParameterInfo.HighLevel = parameterInfo.DisplayValue;
                    triggerParameterInfo.LowLevel = parameterInfo.DisplayValue;
                }
                // A PRM segment with no earlier non-main CFG segment is added to this detached
                // node and does not appear in the tree.
                TreeNode tree = new TreeNode();
                string[] splitPath = parameterInfo.Path.Split(SPLITTER);
                foreach (string item in splitPath)
                {
                    if (item.Contains(MDL))
                    {
                        // The text after the first four characters becomes the grouping label; the
                        // last such segment for this device wins.
                        currentNode.Text = item.Substring(4, item.Length - 4);
                    }
                    else if (item.Contains(CFGMAIN)) { continue; }
                    else if (item.Contains(CFG))
                    {
                        tree = AddConfig(currentNode, item.Substring(4, item.Length - 4));
                    }
                    else if (item.Contains(PRM))
                    {
                        // Leaf caption is ParameterCaption(0), plus " : " and ParameterCaption(1)
                        // when that is non-empty. The Tag holds the ParameterInfo for the view.
                        TreeNode tn = new TreeNode(parameterInfo.ParameterCaption(0) + (string.IsNullOrEmpty(parameterInfo.ParameterCaption(1)) ? "" : " : " + parameterInfo.ParameterCaption(1)));
                        tn.Tag = parameterInfo;
                        tree.Nodes.Add(tn);
                    }
                }
            }
            // A device without any configuration node adds no grouping node, but its child devices
            // are still listed.
            if (currentNode.Nodes.Count > 0)
            {
                parent.Nodes.Add(currentNode);
            }

            foreach (IDeviceModel deviceModel in iDeviceModel.DeviceModels)
            {
                TreeNode node = new TreeNode(deviceModel.DeviceLabel);
                parent.Nodes.Add(node);
                LoadTriggerParameter(deviceModel, node);
            }
        }

        /// <summary>
        /// Finds a child by exact Text or appends a new one, so repeated configuration names share
        /// one node.
        /// </summary>
        private TreeNode AddConfig(TreeNode deviceParameterNode, string configName)
        {
            foreach (TreeNode node in deviceParameterNode.Nodes)
            {
                if (node.Text.Equals(configName))
                {
                    return node;
                }
            }
            TreeNode tn = new TreeNode(configName);
            deviceParameterNode.Nodes.Add(tn);
            return tn;
        }

        /// <summary>
        /// Drops nodes exactly three levels below rootNode that have no children and no Tag, e.g. a
        /// configuration node without parameters. Removal happens after the walk, so no collection
        /// changes while it is being enumerated.
        /// </summary>
        private void RemoveEmptyConfigNode(TreeNode rootNode)
        {
            Dictionary<TreeNode, TreeNode> nodes = new Dictionary<TreeNode, TreeNode>();
            foreach (TreeNode model in rootNode.Nodes)
            {
                foreach (TreeNode config in model.Nodes)
                {
                    foreach (TreeNode parameter in config.Nodes)
                    {
                        if (parameter.Nodes.Count == 0 && parameter.Tag == null && !nodes.ContainsKey(parameter))
                        {
                            nodes.Add(parameter, config);
                        }
                    }
                }
            }
            foreach (KeyValuePair<TreeNode, TreeNode> pair in nodes)
            {
                pair.Value.Nodes.Remove(pair.Key);
            }
        }

        /// <summary>
        /// Returns the selected parameter list.
        /// </summary>
        public List<ParameterInfo> GetSelectedParameters()
        {
            // Both getters return lists produced by the active scope's Triggers object.
            return iScopeConfiguration.ActiveScope.Triggers.GetSelectedParameterList();
        }

        /// <summary>
        /// Returns the selected parameter list.
        /// </summary>
        public List<ParameterInfo> GetSelectedStartStopParameters()
        {
            return iScopeConfiguration.ActiveScope.Triggers.GetSelectedStartStopParameterList();
        }

        /// <summary>
        /// Sets the selected status and parameter path in the Capture model.
        /// </summary>
        public bool AddParameter(TriggerParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            // This form always targets the first trigger and returns that trigger's result.
            bool success = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].AddParameter(parameterInfo);

            //Configure the data
            ConfigureScopeService();

            return success;
        }

        public bool AddParameter(TriggerParameterInfo parameterInfo1, TriggerParameterInfo parameterInfo2)
        {
            // Either argument being null throws, always naming parameterInfo1.
            if (parameterInfo1 == null | parameterInfo2 == null)
            {
                throw new ArgumentNullException("parameterInfo1");
            }

            // The first parameter goes to TriggerList[0] and the second to TriggerList[1], both
            // with argument 0. Their results are ignored and true is returned, so the list needs
            // at least two entries.
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].AddParameter(parameterInfo1, 0);
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].AddParameter(parameterInfo2, 0);

            //Configure the data
            ConfigureScopeService();

            return true;
        }

        /// <summary>
        /// Sets the selected status and parameter path in the Capture model.
        /// </summary>
        public bool RemoveParameter(TriggerParameterInfo parameterInfo, TriggersList triggerList)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            // The TriggersList value is cast to int and used as the list index, so its numeric
            // values must match the trigger positions.
            bool result = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[(int)triggerList].RemoveParameter(parameterInfo);

            //Configure the data
            ConfigureScopeService();

            return result;
        }

        /// <summary>
        /// Modifies an old parameter with a new parameter in the appropriate device in the model.
        /// </summary>
        public bool ModifyParameter(TriggerParameterInfo oldParameter, TriggerParameterInfo newParameter)
        {
            if (oldParameter == null | newParameter == null)
            {
                throw new ArgumentNullException("newParameter");
            }

            bool result = false;

            // In StartStop mode every trigger is tried. |= does not short-circuit, so each
            // ModifyParameter call runs, and the result is true if any of them succeeded.
            if (iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {
                foreach (ScopeGUI.Architecture.ScopeModel.TriggerData triggerData in iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList)
                {
                    result |= triggerData.ModifyParameter(oldParameter, newParameter);
                }
            }
            else
            {
                // Other modes modify only the first trigger.
                result = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].ModifyParameter(oldParameter, newParameter);
            }

            //Configure the data
            ConfigureScopeService();

            return result;
        }

        public bool ModifyParameter(StartStop startStop, TriggerParameterInfo oldParameter, TriggerParameterInfo newParameter)
        {
            if (oldParameter == null | newParameter == null)
            {
                throw new ArgumentNullException("newParameter");
            }

            bool result;
            // Start maps to index 0; every other StartStop value maps to index 1.
            if (startStop.Equals(StartStop.Start))
            {
                result = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].ModifyParameter(oldParameter, newParameter);
            }
            else
            {
                result = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].ModifyParameter(oldParameter, newParameter);
            }

            //Configure the data
            ConfigureScopeService();

            return result;
        }

        /// <summary>
        /// Stores the selection on the active scope and reconfigures right away.
        /// </summary>
        public void SetTriggerView(TriggerType triggerType)
        {
            iScopeConfiguration.ActiveScope.Triggers.SelectedDisplay = triggerType;
            ConfigureScopeService();
        }

        /// <summary>
        /// Replacing Mode changes which branch the StartStop checks in this class take.
        /// </summary>
        public void SetTriggerMode(EnumDataObject mode)
        {
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode = mode;
            ConfigureScopeService();
        }

        public void SetTriggerDelay(double selectedDelay)
        {
            // This overload always sets the first trigger; the StartStop overload below can reach
            // the second.
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay = selectedDelay;

            //Configure the data
            ConfigureScopeService();
        }

        public void SetTriggerFilter(double selectedFilter)
        {
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter = selectedFilter;

            //Configure the data
            ConfigureScopeService();
        }

        public void ReloadData()
        {
            View.LoadData(triggerData, iScopeConfiguration);
        }

        /// <summary>
        /// Returns exactly two parameters or none. With two or more found, it takes the first two
        /// in depth-first order. With one found, GetRange(0, 0) yields an empty list, the same
        /// result as finding none.
        /// </summary>
        public List<TriggerParameterInfo> GetStartStopTriggerParameter()
        {
            List<TriggerParameterInfo> tplist = new List<TriggerParameterInfo>();
            LoadTriggerParameter(iDeviceParameterService.RootDeviceModel, tplist);
            if (tplist.Count >= 2)
            {
                return tplist.GetRange(0, 2);
            }
            else if (tplist.Count == 1)
            {
                return tplist.GetRange(0, 0);
            }
            else
            {
                return tplist;
            }
        }

        /// <summary>
        /// Visits the parent before its children. foreach casts each element to
        /// TriggerParameterInfo, so every trigger parameter must be of that type. Entries already
        /// present by Equals are skipped.
        /// </summary>
        private void LoadTriggerParameter(IDeviceModel deviceModel, List<TriggerParameterInfo> list)
        {
            foreach (TriggerParameterInfo tpi in deviceModel.ActiveScopeSettings.Triggers.TriggerParameters)
            {
                if (!list.Contains(tpi))
                {
                    list.Add(tpi);
                }
            }
            foreach (IDeviceModel dm in deviceModel.DeviceModels)
            {
                LoadTriggerParameter(dm, list);
            }
        }

        public void SetTriggerDelay(StartStop startStop, double delay)
        {
            // Start writes index 0 and any other value writes index 1; SetTriggerFilter below
            // follows the same rule.
            if (startStop.Equals(StartStop.Start))
            {
                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay = delay;
            }
            else
            {
                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Delay = delay;
            }
            //Configure the data
            ConfigureScopeService();
        }

        public void SetTriggerFilter(StartStop startStop, double filter)
        {
            if (startStop.Equals(StartStop.Start))
            {
                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter = filter;
            }
            else
            {
                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Filter = filter;
            }
            //Configure the data
            ConfigureScopeService();
        }

        public void UpdateTrigger(TriggerParameterInfo parameter, TriggersList triggersList)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            // Every condition matching both path and device name is updated, not just the first.
            // Conditions with an empty path or device name never match.
            foreach (TriggerCondition conditions in iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[(int)triggersList].Conditions)
            {
                //Compares existing trigger conditions with the parameter-name and modifying the correct one.
                if (!string.IsNullOrEmpty(conditions.ParameterDeviceName) && !string.IsNullOrEmpty(conditions.ParameterPath) && conditions.ParameterPath.Equals(parameter.Path) && conditions.ParameterDeviceName.Equals(parameter.DeviceName))
                {
                    conditions.Enabled = parameter.Enabled;
                    conditions.Type = parameter.Type;
                    // HighLevel maps to Value1 and LowLevel to Value2.
                    conditions.Value1 = parameter.HighLevel;
                    conditions.Value2 = parameter.LowLevel;
                    // StartStop mode or a null link clears Linked and leaves LinkType as it was;
                    // otherwise the condition is linked with the parameter's link type.
                    if (iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop" || parameter.ConditionLinkWithNext == null)
                    {
                        conditions.Linked = false;
                    }
                    else
                    {
                        conditions.Linked = true;
                        conditions.LinkType = parameter.ConditionLinkWithNext;
                    }
                }
            }

            //Configure the data
            ConfigureScopeService();
        }

        /// <summary>
        /// Changes conditions only when the mode Id is StartStop. In other modes nothing is
        /// updated, yet ConfigureScopeService still runs.
        /// </summary>
        public void UpdateTrigger(StartStop startStop, TriggerParameterInfo parameter)
        {
            if (iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {
                if (startStop.Equals(StartStop.Start))
                {
                    foreach (TriggerCondition conditions in iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions)
                    {
                        //Compares existing trigger conditions with the parameter-name and modifying the correct one.
                        if (!string.IsNullOrEmpty(conditions.ParameterDeviceName) && !string.IsNullOrEmpty(conditions.ParameterPath) && conditions.ParameterPath.Equals(parameter.Path) && conditions.ParameterDeviceName.Equals(parameter.DeviceName))
                        {
                            conditions.Enabled = parameter.Enabled;
                            // This overload copies LinkType but leaves Linked unchanged.
                            conditions.LinkType = parameter.ConditionLinkWithNext;
                            conditions.Type = parameter.Type;
                            conditions.Value1 = parameter.HighLevel;
                            conditions.Value2 = parameter.LowLevel;
                        }
                    }
                }
                else
                {
                    // Stop side: applies the same matching rule to the second trigger's
                    // conditions.
                    foreach (TriggerCondition conditions in iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Conditions)
                    {
                        //Compares existing trigger conditions with the parameter-name and modifying the correct one.
                        if (!string.IsNullOrEmpty(conditions.ParameterDeviceName) && !string.IsNullOrEmpty(conditions.ParameterPath) && conditions.ParameterPath.Equals(parameter.Path) && conditions.ParameterDeviceName.Equals(parameter.DeviceName))
                        {
                            conditions.Enabled = parameter.Enabled;
                            conditions.LinkType = parameter.ConditionLinkWithNext;
                            conditions.Type = parameter.Type;
                            conditions.Value1 = parameter.HighLevel;
                            conditions.Value2 = parameter.LowLevel;
                        }
                    }
                }
            }

            //Configure the data
            ConfigureScopeService();
        }

        /// <summary>
        /// Clears ParameterPath on every condition of every trigger, after which UpdateTrigger no
        /// longer matches them because it requires a non-empty path. This method does not call
        /// ConfigureScopeService.
        /// </summary>
        public void RemoveAllParameters()
        {
            foreach (ScopeGUI.Architecture.ScopeModel.TriggerData triggerData1 in iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList)
            {
                foreach (TriggerCondition tc in triggerData1.Conditions)
                {
                    tc.ParameterPath = string.Empty;
                }
            }
        }
    }
}
