/*
 * Builds the settings view's parameter tree and applies the user's parameter choices to the active
 * scope's settings. The tree is built recursively from the root device model. Each device adds a
 * grouping node that holds configuration nodes, which in turn hold parameter leaves tagged with
 * their ParameterInfo, and a final pass prunes empty leaves. Add, remove, modify and set calls
 * first write to ActiveScope.SettingsData, then call UpdateTraceDataParameterSettings, then call
 * ConfigureScopeService, so both follow-up steps run after the model has changed. The view is
 * filled from the settingsData passed to the constructor, while edits go to the scope
 * configuration's active scope.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopeGUI.Services;
using ScopeGUI.ScopeData;
using ScopeGUI.Architecture;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Controller for the settings view.
    /// </summary>
    public class SettingsController : Controller<ISettingsView>
    {
        /// <summary>
        /// Path segment markers. The code takes a segment's text after its first four characters as
        /// the label, which drops exactly one of these four-character markers.
        /// </summary>
        private const string CFG = "CFG#";
        /// <summary>
        /// The loop tests this before CFG because any segment containing CFG#Main also contains
        /// CFG#.
        /// </summary>
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL#";
        private const string PRM = "PRM#";
        private const char Splitter = '|';

        private readonly SettingsData settingsData;
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IScopeConfiguration iScopeConfiguration;

        /// <summary>
        /// Constructor that takes a reference to the settings data and to the service manager.
        /// </summary>
        public SettingsController(SettingsData settingsData, ServiceManager servicesManager)
            : base(servicesManager)
        {
            this.settingsData = settingsData;
            iDeviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
        }

        /// <summary>
        /// Load data into the view when set.
        /// </summary>
        protected override void OnViewSet()
        {
            // Fills the view before the base hook runs, using the DeviceScopeAttributeMapping
            // fetched from the service manager at this moment.
            View.LoadData(settingsData, iScopeConfiguration, servicesManager.GetService<DeviceScopeAttributeMapping>());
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
            TreeNode deviceParameterNode = new TreeNode();

            LoadSettingsParameter(iDeviceParameterService.RootDeviceModel, deviceParameterNode);
            // Pruning runs only after the whole tree exists, because it looks for leaves three
            // levels below this root.
            RemoveEmptyConfigNode(deviceParameterNode);

            return deviceParameterNode;
        }

        /// <summary>
        /// Labels parent with the device, groups this device's configurable parameters by path into
        /// one node, then appends a node per child device and recurses. Example: path
        /// MDL#Drive|CFG#Motor|PRM#Speed renames currentNode to Drive, finds or creates its Motor
        /// child, and adds under it a leaf captioned from ParameterCaption.
        /// </summary>
        private void LoadSettingsParameter(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;
            // Holds this device's configuration nodes; its text comes from the last MDL segment
            // seen across all of its parameters.
            TreeNode currentNode = new TreeNode();
            foreach (ParameterInfo parameterInfo in iDeviceModel.ActiveScopeSettings.ConfigurableParameters)
            {
                // Each parameter starts with a detached node, so a PRM segment with no earlier
                // non-main CFG segment in its path is added here and never reaches the tree.
                TreeNode tree = new TreeNode();
                string[] splitPath = parameterInfo.Path.Split(Splitter);
                foreach (string item in splitPath)
                {
                    if (item.Contains(MDL))
                    {
                        currentNode.Text = item.Substring(4, item.Length - 4);
                    }
                    else if (item.Contains(CFGMAIN)) { continue; }
                    else if (item.Contains(CFG))
                    {
                        tree = AddConfig(currentNode, item.Substring(4, item.Length - 4));
                    }
                    else if (item.Contains(PRM))
                    {
                        // Caption is ParameterCaption(0), plus " : " and ParameterCaption(1) when
                        // the second is non-empty, e.g. Speed : rpm.
                        TreeNode tn = new TreeNode(parameterInfo.ParameterCaption(0) + (string.IsNullOrEmpty(parameterInfo.ParameterCaption(1)) ? "" : " : " + parameterInfo.ParameterCaption(1)));
                        tn.Tag = parameterInfo;
                        tree.Nodes.Add(tn);
                    }
                }
            }
            // A device with no configuration nodes adds no grouping node, though its child devices
            // are still added below.
            if (currentNode.Nodes.Count > 0)
            {
                parent.Nodes.Add(currentNode);
            }

            foreach (IDeviceModel deviceModel in iDeviceModel.DeviceModels)
            {
                TreeNode node = new TreeNode(deviceModel.DeviceLabel);
                parent.Nodes.Add(node);
                LoadSettingsParameter(deviceModel, node);
            }
        }

        /// <summary>
        /// Returns the child whose Text equals configName exactly, or creates and appends one, so
        /// parameters with the same configuration name share one node.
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
        /// Removes nodes exactly three levels below rootNode that have neither children nor a Tag,
        /// such as a configuration node whose paths had no PRM segment. Deeper levels are not
        /// examined.
        /// </summary>
        private void RemoveEmptyConfigNode(TreeNode rootNode)
        {
            // Matches are collected first and removed after the walk, so no Nodes collection
            // changes while it is being enumerated. Each value is the parent to remove the key
            // from.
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
            // Reads the active scope's settings, not the settingsData field given to the
            // constructor.
            return iScopeConfiguration.ActiveScope.SettingsData.ParameterList;
        }

        /// <summary>
        /// Sets the selected status and parameter path in the Capture model.
        /// </summary>
        public bool AddParameter(SettingParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            // The model's result is returned, but the trace settings and the scope service are
            // updated even when it is false.
            bool success = iScopeConfiguration.ActiveScope.SettingsData.AddParameter(parameterInfo);

            iScopeConfiguration.UpdateTraceDataParameterSettings();

            //Configure the data
            ConfigureScopeService();

            return success;
        }

        /// <summary>
        /// Sets the selected status and parameter path in the Capture model.
        /// </summary>
        public bool RemoveParameter(SettingParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            bool success = iScopeConfiguration.ActiveScope.SettingsData.RemoveParameter(parameterInfo);

            iScopeConfiguration.UpdateTraceDataParameterSettings();

            //Configure the data
            ConfigureScopeService();

            return success;
        }

        /// <summary>
        /// Returns a parameter in the data acquisition list.
        /// </summary>
        public SettingParameterInfo GetParameter(string path, string deviceName)
        {
            // Throws when either argument is null or empty, always naming path as the parameter.
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException("path");
            }

            return iScopeConfiguration.ActiveScope.SettingsData.GetParameter(path, deviceName);
        }

        /// <summary>
        /// Modifies an old parameter with a new parameter in the appropriate device in the model.
        /// </summary>
        public bool ModifyParameter(SettingParameterInfo oldParameter, SettingParameterInfo newParameter)
        {
            if (oldParameter == null | newParameter == null)
            {
                throw new ArgumentNullException("oldParameter");
            }

            bool result = iScopeConfiguration.ActiveScope.SettingsData.ModifyParameter(oldParameter, newParameter);

            iScopeConfiguration.UpdateTraceDataParameterSettings();

            //Configure the data
            ConfigureScopeService();

            return result;
        }

        /// <summary>
        /// Sets the new parameter value in the appropriate device in the model.
        /// </summary>
        public void SetParameter(string path, string deviceName, string parameterValue)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException("path");
            }

            // An unknown path and device pair is ignored. A found parameter gets its UserValue
            // written before it goes through the overload below.
            SettingParameterInfo parameterInfo = GetParameter(path, deviceName);
            if (parameterInfo != null)
            {
                parameterInfo.UserValue = parameterValue;
                SetParameter(parameterInfo);
            }
        }

        /// <summary>
        /// Sets the new parameter value in the appropriate device in the model.
        /// </summary>
        public void SetParameter(SettingParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            iScopeConfiguration.ActiveScope.SettingsData.SetParameterValue(parameterInfo);
            iScopeConfiguration.UpdateTraceDataParameterSettings();

            //Configure the data
            ConfigureScopeService();
        }

        /// <summary>
        /// Reload all values in the setting data.
        /// </summary>
        public void ReloadData()
        {
            // Refills the view as OnViewSet does, but without the base hook.
            View.LoadData(settingsData, iScopeConfiguration, servicesManager.GetService<DeviceScopeAttributeMapping>());
        }
    }
}
