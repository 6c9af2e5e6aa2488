/*
 * Builds and edits the data-capture parameter selection for the capture view. GetParameterList
 * turns the device model tree from IDeviceParameterService into a WinForms TreeNode tree: one
 * model node per device, holding config nodes that hold tagged parameter leaves. It then prunes
 * empty config nodes. AddParameter, RemoveParameter and ModifyParameter change the active scope's
 * capture settings in IScopeConfiguration and call ConfigureScopeService after each change,
 * whatever the result. The view is loaded with captureData and the configuration when it is set,
 * and again on ReloadData.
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
    public class CaptureDataController : Controller<ICaptureView>
    {
        /// <summary>
        /// Passed to the view, together with the scope configuration, each time the view is loaded.
        /// </summary>
        private readonly ScopeData.CaptureData captureData;
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IScopeConfiguration iScopeConfiguration;

        /// <summary>
        /// Markers looked for inside each '|'-separated segment of a parameter path. CFGMAIN is
        /// tested before CFG because any segment containing CFGMAIN also contains CFG and would
        /// otherwise be treated as an ordinary config.
        /// </summary>
        private const string CFG = "CFG";
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL";
        private const string PRM = "PRM";
        private const char SPLITTER = '|';

        public CaptureDataController(ScopeData.CaptureData captureData, ServiceManager servicesManager)
            : base(servicesManager)
        {
            this.captureData = captureData;
            this.iDeviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            this.iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
        }

        protected override void OnViewSet()
        {
            View.LoadData(captureData, iScopeConfiguration);
            base.OnViewSet();
        }

        public TreeNode GetParameterList()
        {
            return GetParameterListFromDevice();
        }

        private TreeNode GetParameterListFromDevice()
        {
            TreeNode rootNode = new TreeNode();
            // Fills rootNode recursively from the root device. RemoveEmptyConfigNode must run
            // afterwards because a config node is created as soon as a CFG segment is met, before
            // it is known whether any PRM segment follows.
            LoadDataCaptureParameter(iDeviceParameterService.RootDeviceModel, rootNode);
            //supprime les configs vides
            RemoveEmptyConfigNode(rootNode);

            return rootNode;
        }

        /// <summary>
        /// Sets parent's text to the device label and adds one model node under it for the device's
        /// own capture parameters, then recurses into each child device. The resulting shape is
        /// device, model node, config nodes, parameter leaves, with child device nodes as siblings
        /// of the model node.
        /// </summary>
        private void LoadDataCaptureParameter(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;
            // Shared by all parameters of this device; each MDL segment overwrites its text, so
            // the last one read wins.
            TreeNode nodeModel = new TreeNode();
            foreach (CaptureDataParameterInfo item in iDeviceModel.ActiveScopeSettings.DataCapture.CaptureDataParameters)
            {
                // Reset for every parameter. If a PRM segment comes before any CFG segment, or
                // only CFG#Main precedes it, the leaf is added to this node, which is never
                // attached and so does not appear in the tree.
                TreeNode configNode = new TreeNode();
                foreach (string singlePath in item.Path.Split(SPLITTER))
                {
                    if (singlePath.Contains(MDL))
                    {
                        // Drops the first four characters, the three-letter marker plus one
                        // separator; for example, the segment "MDL#Pump" gives "Pump".
                        nodeModel.Text = singlePath.Substring(4, singlePath.Length - 4);
                    }
                    else if (!singlePath.Contains(CFGMAIN))
                    {
                        if (singlePath.Contains(CFG))
                        {
                            // Same four-character strip. AddConfig reuses an existing node with
                            // that text, so all parameters of one config gather under one node.
                            configNode = AddConfig(nodeModel, singlePath.Substring(4, singlePath.Length - 4));
                        }
                        else if (singlePath.Contains(PRM))
                        {
                            // The text is the first caption, plus " : " and the second caption
                            // only when that one is non-empty. Tag keeps the
                            // CaptureDataParameterInfo so that a selected leaf leads back to its
                            // parameter.
                            TreeNode nodeparameter = new TreeNode(item.ParameterCaption(0) + (string.IsNullOrEmpty(item.ParameterCaption(1)) ? "" : " : " + item.ParameterCaption(1)));
                            nodeparameter.Tag = item;
                            configNode.Nodes.Add(nodeparameter);
                        }
                    }
                }
            }

            // The model node is attached only when at least one config node was created under it.
            if (nodeModel.Nodes.Count > 0) parent.Nodes.Add(nodeModel);

            foreach (IDeviceModel item in iDeviceModel.DeviceModels)
            {
                // The label is set here and again by the recursive call, which writes the same
                // DeviceLabel into parent.Text.
                TreeNode childNode = new TreeNode(item.DeviceLabel);
                parent.Nodes.Add(childNode);

                LoadDataCaptureParameter(item, childNode);
            }
        }

        /// <summary>
        /// Linear, case-sensitive search by exact text among the direct children only; a new node
        /// is created and attached only when none matches.
        /// </summary>
        private TreeNode AddConfig(TreeNode deviceParameterNode, string nodeName)
        {
            foreach (TreeNode node in deviceParameterNode.Nodes)
            {
                if (node.Text.Equals(nodeName)) return node;
            }

            TreeNode config = new TreeNode(nodeName);
            deviceParameterNode.Nodes.Add(config);
            return config;
        }

        /// <summary>
        /// Checks only nodes exactly three levels below the root and removes those with no children
        /// and no Tag. For a child device (device, model, config) these are its config nodes. For
        /// the root device's own model they are parameter leaves, which carry a Tag and stay.
        /// Removals are collected first and applied after the loops, since removing from a Nodes
        /// collection while it is being enumerated throws.
        /// </summary>
        private void RemoveEmptyConfigNode(TreeNode rootNode)
        {
            Dictionary<TreeNode, TreeNode> nodeToRemoveDictionary = new Dictionary<TreeNode, TreeNode>();
            foreach (TreeNode configAppNode in rootNode.Nodes)
            {
                foreach (TreeNode mainConfigNode in configAppNode.Nodes)
                {
                    foreach (TreeNode configNode in mainConfigNode.Nodes)
                    {
                        if (configNode.Nodes.Count == 0 && configNode.Tag == null && !nodeToRemoveDictionary.ContainsKey(configNode))
                        {
                            nodeToRemoveDictionary.Add(configNode, mainConfigNode);
                        }
                    }
                }
            }
            foreach (KeyValuePair<TreeNode, TreeNode> emptyNode in nodeToRemoveDictionary)
            {
                emptyNode.Value.Nodes.Remove(emptyNode.Key);
            }
        }

        public List<ParameterInfo> GetSelectedParameters()
        {
            // Returns the active scope's capture list exactly as ParametersList exposes it, with
            // no filtering.
            return iScopeConfiguration.ActiveScope.Capture.ParametersList;
        }

        public bool AddParameter(CaptureDataParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
                throw new ArgumentNullException("parameterInfo");
            // Adding to an empty list switches capture on. This happens before the add and is not
            // undone when AddParameter returns false.
            if (iScopeConfiguration.ActiveScope.Capture.ParametersList.Count == 0)
            {
                iScopeConfiguration.ActiveScope.Capture.CaptureEnable = true;
            }
            bool result = iScopeConfiguration.ActiveScope.Capture.AddParameter(parameterInfo);
            // Runs whether or not the add succeeded.
            ConfigureScopeService();
            return result;
        }

        public bool RemoveParameter(CaptureDataParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
                throw new ArgumentNullException("parameterInfo");
            // Capture stays enabled even when this removal leaves the list empty.
            bool result = iScopeConfiguration.ActiveScope.Capture.RemoveParameter(parameterInfo);
            ConfigureScopeService();
            return result;
        }

        public CaptureDataParameterInfo GetParameter(string path, string deviceName)
        {
            // A null or empty value in either argument throws, reported under the name "path" in
            // both cases.
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(deviceName))
                throw new ArgumentNullException("path");
            return iScopeConfiguration.ActiveScope.Capture.GetParameter(path, deviceName);
        }

        public bool ModifyParameter(CaptureDataParameterInfo oldParameterInfo, CaptureDataParameterInfo newParameterInfo)
        {
            // Throws, named for oldParameterInfo, when either argument is null.
            if (oldParameterInfo == null | newParameterInfo == null)
                throw new ArgumentNullException("oldParameterInfo");
            bool result = iScopeConfiguration.ActiveScope.Capture.ModifyParameter(oldParameterInfo, newParameterInfo);
            ConfigureScopeService();
            return result;
        }

        public void ReloadData()
        {
            // Reloads the view without running base.OnViewSet again.
            View.LoadData(captureData, iScopeConfiguration);
        }
    }
}
