/*
 * Mirrors a tree of device elements as a hierarchy of device models, plus a flat map from element
 * Id to parameter manager, and folds each device's fast- and slow-scope settings into two shared
 * capability objects. The constructor walks the tree once and subscribes to each element's add,
 * remove and clear events, so later changes patch the models and the map in place. After the load
 * and after each handled tree change, UpdateCapabilities resets both capability objects, merges
 * all models depth first and asks the scope configuration service to reload its parameter lists.
 * The tree handlers then raise OnChanged. The first rebuild that finds a configuration also picks
 * the active scope, preferring the fast scope. DevicesScopeCapabilities is the accumulator; its
 * IsReseted flag tells the merge whether to seed from the next device or combine with it.
 */
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Services;
using ScopeGUI.tools;
using System;
using System.Collections.Generic;

namespace ScopeGUI.Architecture
{
    class DeviceParameterService : IDeviceParameterService
    {
        /// <summary>
        /// Path looked up in a new child's parameter manager; the child-added handler only models a
        /// child when the element found there is an IExtendedAttribute.
        /// </summary>
        private const string scopeSupportedAttributePath = "MDL#DeviceParameters|GRP#Scope|ATB#ScopeFunctionSupported";

        #region Private fields

        /// <summary>
        /// Holds top-level models only. The constructor puts the root here, and deeper models live
        /// in their parent's DeviceModels, so the lookups below also search sub-devices.
        /// </summary>
        private readonly List<IDeviceModel> deviceModels;
        private readonly IDeviceModel rootDeviceModel;

        private readonly ServiceManager servicesManager;
        /// <summary>
        /// Flat map from tree element Id to its parameter manager, covering every depth.
        /// Dictionary.Add throws ArgumentException if two elements share an Id. A value may be null
        /// when an element is not an IParametersManagerPort.
        /// </summary>
        private readonly Dictionary<string, IParametersManagerPort> deviceParameterTree;

        /// <summary>
        /// Long-lived accumulators: UpdateCapabilities resets and refills these same instances
        /// rather than replacing them, so references handed out by the properties stay current.
        /// </summary>
        private readonly IDevicesScopeCapabilities m_fastScopeCapabilities = new DevicesScopeCapabilities(ScopeType.FastScope);
        private readonly IDevicesScopeCapabilities m_slowScopeCapabilities = new DevicesScopeCapabilities(ScopeType.SlowScope);

        /// <summary>
        /// Null until SetActiveScope runs with FastScope or SlowScope.
        /// </summary>
        private IDevicesScopeCapabilities m_activeScopeCapabilities;
        /// <summary>
        /// Set by the first UpdateCapabilities call that finds an IScopeConfiguration service.
        /// Until then no scope has been chosen, and new child models do not inherit an
        /// ActiveScopeType.
        /// </summary>
        private bool scopeTypeSet;

        #endregion

        #region public properties

        public IDevicesScopeCapabilities FastScopeCapabilities
        {
            get
            {
                return m_fastScopeCapabilities;
            }
        }

        public IDevicesScopeCapabilities SlowScopeCapabilities
        {
            get
            {
                return m_slowScopeCapabilities;
            }
        }

        /// <summary>
        /// Points at one of the two accumulators above, or is null before a scope is chosen.
        /// </summary>
        public IDevicesScopeCapabilities ActiveScopeCapabilities
        {
            get
            {
                return m_activeScopeCapabilities;
            }
        }

        /// <summary>
        /// Raised with this service as the argument after a tree handler rebuilds capabilities; the
        /// constructor and direct UpdateCapabilities calls do not raise it.
        /// </summary>
        public event Changed OnChanged;

        #endregion

        /// <summary>
        /// Only deviceTree is checked for null. Events are hooked on the root before loading, and
        /// UpdateCapabilities runs last so the merge sees the fully loaded hierarchy.
        /// </summary>
        public DeviceParameterService(ITreeElement deviceTree, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;
            if(deviceTree == null)
            {
                throw new ArgumentNullException("deviceTree", "Device Tree is null");
            }            
            deviceModels = new List<IDeviceModel>();
            deviceParameterTree = new Dictionary<string, IParametersManagerPort>();
            // The as-cast yields null when the root element is not a parameter manager; that null
            // is stored in the map and passed to the root model unchanged.
            IParametersManagerPort rootParameterManager = deviceTree.Element as IParametersManagerPort;            
            deviceParameterTree.Add(deviceTree.Id, rootParameterManager);
            rootDeviceModel = new DeviceModel(deviceTree.Id, rootParameterManager, null, servicesManager);            

            deviceTree.OnChildAdded += DeviceTree_OnChildAdded;
            deviceTree.OnChildRemoved += DeviceTree_OnChildRemoved;
            deviceTree.OnAllChildsRemoved += DeviceTree_OnAllChildsRemoved;
            deviceModels.Add(rootDeviceModel);
            LoadFromModel(deviceTree, rootDeviceModel, servicesManager);
            UpdateCapabilities();
        }

        public IDeviceModel RootDeviceModel
        {
            get
            {
                return rootDeviceModel;
            }
        }

        /// <summary>
        /// Returns the live list, so callers see, and can change, the same instance the handlers
        /// edit.
        /// </summary>
        public List<IDeviceModel> DeviceModels
        {
            get
            {
                return deviceModels;
            }
        }

        /// <summary>
        /// Live dictionary shared with the handlers; entries appear and vanish as the tree changes.
        /// </summary>
        public Dictionary<string, IParametersManagerPort> DeviceParameterTreeCollection
        {
            get
            {
                return deviceParameterTree;
            }
        }

        /// <summary>
        /// Scans the map for the key equal to deviceName and returns the element at parameterPath
        /// from that device's parameter manager. Returns null when no key matches or when the
        /// element found is not an IParameter.
        /// </summary>
        public ParametersManager.Valorizations.Parameters.IParameter GetParameter<T>(string parameterPath, string deviceName)
        {
            ParametersManager.Valorizations.Parameters.IParameter parameter = null;
            foreach(KeyValuePair<string, IParametersManagerPort> entry in deviceParameterTree)
            {
                if(entry.Key.Equals(deviceName))
                {
                    parameter = entry.Value.GetElement(parameterPath) as ParametersManager.Valorizations.Parameters.IParameter;
                    return parameter;
                }
            }            
            return parameter;
        }

        /// <summary>
        /// A value other than FastScope or SlowScope leaves the active capabilities unchanged but
        /// is still pushed to the models.
        /// </summary>
        public void SetActiveScope(ScopeType scopeType)
        {
            if (scopeType == ScopeType.FastScope)
            {
                m_activeScopeCapabilities = m_fastScopeCapabilities;
            }
            else if (scopeType == ScopeType.SlowScope)
            {
                m_activeScopeCapabilities = m_slowScopeCapabilities;
            }

            // Only the top-level list is walked, which holds the root; sub-devices sitting in
            // their parents' DeviceModels lists are not visited by this loop.
            foreach(IDeviceModel model in deviceModels)
            {
                model.ActiveScopeType = scopeType;
            }
        }

        #region Private Methods

        /// <summary>
        /// Depth-first load of existing children. Each child gets a model under parentDevice, the
        /// same three event subscriptions as the root and a map entry, and then its own children
        /// are loaded. Unlike the child-added handler, this makes no scope-support check and
        /// registers nothing with the scope configuration. A repeated Id makes Dictionary.Add throw
        /// partway through the walk.
        /// </summary>
        private void LoadFromModel(ITreeElement iTreeElement, IDeviceModel parentDevice, ServiceManager serviceManager)
        {            
            foreach (KeyValuePair<string, ITreeElement> pair in iTreeElement.GetChilds())
            {
                IParametersManagerPort paramManager = pair.Value.Element as IParametersManagerPort;
                IDeviceModel model = new DeviceModel(pair.Value.Id, paramManager, parentDevice, serviceManager);
                pair.Value.OnChildAdded += DeviceTree_OnChildAdded;
                pair.Value.OnChildRemoved += DeviceTree_OnChildRemoved;
                pair.Value.OnAllChildsRemoved += DeviceTree_OnAllChildsRemoved;
                parentDevice.DeviceModels.Add(model);
                deviceParameterTree.Add(pair.Value.Id, paramManager);
                // The Count check only skips a recursive call that would find nothing to load.
                if (pair.Value.GetChilds().Count > 0)
                {
                    LoadFromModel(pair.Value, model, serviceManager);
                }
            }
        }

        /// <summary>
        /// Finds the removed child among the top-level models, or as a sub-device of one. It drops
        /// the child and all its descendants from the models and the map, then rebuilds
        /// capabilities and raises OnChanged. If nothing matches, nothing is recomputed.
        /// </summary>
        private void DeviceTree_OnChildRemoved(ITreeElement parent, string childId)
        {
            // remove the child
            bool change = false;
            foreach(IDeviceModel model in deviceModels)
            {
                if(string.Equals(model.Id, childId))
                {
                    // Descendants are removed first, while they are still reachable through the
                    // model, so their map entries and used-device registrations go too.
                    RemoveSubDevicesModels(model);
                    deviceModels.Remove(model);
                    deviceParameterTree.Remove(model.Id);
                    change = true;
                    // Breaking right after deviceModels is changed keeps the foreach enumerator
                    // from throwing InvalidOperationException on its next step.
                    break;
                }
                else
                {
                    IDeviceModel childDevice = model.GetSubDeviceById(childId);
                    if (childDevice != null)
                    {
                        RemoveSubDevicesModels(childDevice);
                        // Detaches from the parent's list, since sub-devices are not held in
                        // deviceModels.
                        childDevice.Parent.DeviceModels.Remove(childDevice);
                        deviceParameterTree.Remove(childDevice.Id);
                        change = true;

                        // Unregisters the removed device's own name; RemoveSubDevicesModels has
                        // already unregistered its descendants.
                        servicesManager.GetService<IScopeConfiguration>().RemoveFromUsedDevices(childDevice.DeviceName);
                        break;
                    }
                }
            }

            if(change)
            {
                UpdateCapabilities();
                // trigger the event that the capabilities were changed
                if (OnChanged != null)
                {
                    OnChanged(this);
                }
            }
        }

        /// <summary>
        /// Finds the model of the parent element, then wraps the new child in a model only when the
        /// child has a parameter manager exposing the scope-support attribute. The child is
        /// registered with the scope configuration, subscribed to further tree events, attached to
        /// its parent and mapped by Id; only then are capabilities rebuilt and OnChanged raised. A
        /// child whose parent has no model, or that fails the check, is ignored, and so is anything
        /// later added beneath it, because its events are never hooked.
        /// </summary>
        private void DeviceTree_OnChildAdded(ITreeElement parent, string childId)
        {
            // must add Child as Child of Parent
            bool change = false;
            ITreeElement child = parent.GetChild(childId);
            IParametersManagerPort paramManager = child.Element as IParametersManagerPort;
            IDeviceModel parentModel = null;
            // Looks first for a top-level model with the parent's Id, then for the first
            // sub-device that GetSubDeviceById finds under any top-level model.
            foreach(IDeviceModel model in deviceModels)
            {
                if (string.Equals(model.Id, parent.Id))
                {
                    parentModel = model;
                    break;
                }
                else
                {
                    IDeviceModel subDeviceModel = model.GetSubDeviceById(parent.Id);
                    if (subDeviceModel != null)
                    {
                        parentModel = subDeviceModel;
                        break;
                    }
                }
            }

            // check if device supports scope measurement
            if (parentModel != null && paramManager != null && paramManager.GetElement(scopeSupportedAttributePath) is IExtendedAttribute)
            {
                // The test above checks only that the attribute element exists and is an
                // IExtendedAttribute, not its value.
                IDeviceModel model = new DeviceModel(child.Id, paramManager, parentModel, servicesManager);

                servicesManager.GetService<IScopeConfiguration>().AddToUsedDevices(model.DeviceName);

                child.OnChildAdded += DeviceTree_OnChildAdded;
                child.OnChildRemoved += DeviceTree_OnChildRemoved;
                child.OnAllChildsRemoved += DeviceTree_OnAllChildsRemoved;
                parentModel.DeviceModels.Add(model);
                // Before the first scope choice there is nothing to inherit. Afterwards the new
                // model follows its parent; for example, a child added under a parent on SlowScope
                // starts on SlowScope.
                if(scopeTypeSet)
                {
                    model.ActiveScopeType = parentModel.ActiveScopeType;
                }
                // Dictionary.Add throws ArgumentException if child.Id is already mapped.
                deviceParameterTree.Add(child.Id, paramManager);
                change = true;
            }

            if(change)
            {
                UpdateCapabilities();
                // trigger the event that the capabilities were changed
                if (OnChanged != null)
                {
                    OnChanged(this);
                }
            }
        }

        // this event is triggered when we remove a Device Model from the Model Parameter Tree
        // We need to remove all Device Model Capabilities and Subdevices and Model Capabilities
        private void DeviceTree_OnAllChildsRemoved(ITreeElement parent)
        {
            // The parent's own model stays in place; only its descendants are dropped from the
            // models and the map. Unlike the other handlers, this one rebuilds capabilities and
            // raises OnChanged even when no model matches the parent.
            foreach (IDeviceModel model in deviceModels)
            {
                if (string.Equals(model.Id, parent.Id))
                {
                    RemoveSubDevicesModels(model);
                    break;
                }
                else
                {
                    IDeviceModel childModel = model.GetSubDeviceById(parent.Id);
                    if (childModel != null)
                    {
                        RemoveSubDevicesModels(childModel);
                        break;
                    }
                }
            }

            UpdateCapabilities();
            // trigger the event that the capabilities were changed
            if (OnChanged != null)
            {
                OnChanged(this);
            }
        }

        /// <summary>
        /// Depth first: each child's subtree is cleared before that child's map entry and
        /// used-device registration are removed. The list is cleared only after the loop, since
        /// removing items while enumerating would throw. parentDevModel itself keeps its map entry
        /// and registration.
        /// </summary>
        private void RemoveSubDevicesModels(IDeviceModel parentDevModel)
        {
            foreach (IDeviceModel mod in parentDevModel.DeviceModels)
            {
                RemoveSubDevicesModels(mod);
                deviceParameterTree.Remove(mod.Id);
                servicesManager.GetService<IScopeConfiguration>().RemoveFromUsedDevices(mod.DeviceName);
            }
            parentDevModel.DeviceModels.Clear();
        }

        /// <summary>
        /// Does a full rebuild rather than an incremental update. Both accumulators are reset so
        /// the next supporting device seeds them, then every model is merged in depth-first order.
        /// Order matters: MultiTriggerSupported keeps the first supporting device's value and
        /// PersistTraceData the last one's.
        /// </summary>
        public void UpdateCapabilities()
        {            
            m_slowScopeCapabilities.ResetAll();
            m_fastScopeCapabilities.ResetAll();
            foreach(IDeviceModel devModel in deviceModels)
            {                
                GetDeviceAndSubDevicesModelCapabilities(devModel);
            }

            // Reloads the parameter lists of both scopes' capture, settings, triggers and each
            // channel with a non-empty ParameterPath, after the merge. When no configuration
            // service is found, this step and the one-time scope choice are skipped and wait for a
            // later call.
            IScopeConfiguration config = servicesManager.GetService<IScopeConfiguration>();
            if (config != null)
            {
                config.SlowScope.Capture.ReloadParameterList(ScopeType.SlowScope);
                config.SlowScope.SettingsData.ReloadParameterList(ScopeType.SlowScope);
                foreach (ChannelInfo channel in config.SlowScope.Channels)
                {
                    if(!string.IsNullOrEmpty(channel.ParameterPath))
                        channel.ReloadParameterList(ScopeType.SlowScope);
                }
                config.SlowScope.Triggers.ReloadParameterList(ScopeType.SlowScope);

                config.FastScope.Capture.ReloadParameterList(ScopeType.FastScope);
                config.FastScope.SettingsData.ReloadParameterList(ScopeType.FastScope);
                foreach (ChannelInfo channel in config.FastScope.Channels)
                {
                    if (!string.IsNullOrEmpty(channel.ParameterPath))
                        channel.ReloadParameterList(ScopeType.FastScope);
                }
                config.FastScope.Triggers.ReloadParameterList(ScopeType.FastScope);

                // Runs at most once per service instance. The fast scope wins whenever any device
                // supports it. For a model reloaded from file, SetActiveScope is not called here,
                // so ActiveScopeCapabilities stays null until something else calls it.
                if(!scopeTypeSet)
                {
                    scopeTypeSet = true;

                    if (!config.IsModelReloadedFromFile)
                    {
                        if (FastScopeCapabilities.ScopeTypeSupported)
                        {
                            SetActiveScope(ScopeType.FastScope);
                            config.ActiveScopeType = ScopeType.FastScope;
                        }
                        else
                        {
                            SetActiveScope(ScopeType.SlowScope);
                            config.ActiveScopeType = ScopeType.SlowScope;
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Pre-order walk: a device is merged before its sub-devices, into the fast and slow
        /// accumulators independently.
        /// </summary>
        private void GetDeviceAndSubDevicesModelCapabilities(IDeviceModel devModel)
        {
            GetDeviceModelCapabilities(m_fastScopeCapabilities, devModel.FastScopeSettings);
            GetDeviceModelCapabilities(m_slowScopeCapabilities, devModel.SlowScopeSettings);                

            foreach (IDeviceModel model in devModel.DeviceModels)
            {
                GetDeviceAndSubDevicesModelCapabilities(model);
            }
        }

        /// <summary>
        /// Merges one device's settings for one scope type into the accumulator. Devices that do
        /// not support that scope are skipped and affect nothing. The first supporting device after
        /// a reset is copied wholesale; each later one narrows or widens the values. Counts of
        /// configurable settings add up, so 3 and 5 give 8.
        /// </summary>
        public void GetDeviceModelCapabilities(IDevicesScopeCapabilities scopeCapabilities, ScopeSettings scopeSettings)
        {
            if (scopeSettings.ScopeTypeSupported)
            {
                scopeCapabilities.ScopeTypeSupported = true;

                // IsReseted marks an empty accumulator; clearing it at the end of this branch
                // sends every later device through the merge branch.
                if (scopeCapabilities.IsReseted)
                {
                    // general save
                    scopeCapabilities.RemainingTimeSupported = scopeSettings.RemainingTimeSupported;
                    scopeCapabilities.RemainingTimeUnit = scopeSettings.RemainingTimeUnit;
                    scopeCapabilities.PersistTraceData = scopeSettings.PersistTraceData;

                    // channels  
                    scopeCapabilities.MaxSupportedChannels = scopeSettings.Channels.MaxChannels;
                    // AddRange works on lists that ResetAll has just emptied, so these become
                    // copies of the first device's lists.
                    scopeCapabilities.SupportedDurations.AddRange(scopeSettings.Channels.SupportedDurations);
                    scopeCapabilities.SupportedPresetRates.AddRange(scopeSettings.Channels.SupportedPresets);
                    scopeCapabilities.SupportedRdc.AddRange(scopeSettings.Channels.SupportedRateDurationCompatibilities);
                    scopeCapabilities.SupportedRates.AddRange(scopeSettings.Channels.SupportedRates);

                    // settings
                    scopeCapabilities.MaxSupportedSettings = scopeSettings.ConfigurableParameters.Count;

                    // capture data
                    scopeCapabilities.CaptureDataSupported = scopeSettings.DataCapture.DataCaptureSupported;
                    scopeCapabilities.MaxSupportedCapturedData = scopeSettings.DataCapture.MaxDataCapture;

                    // trigger
                    scopeCapabilities.ForceTriggerSupported = scopeSettings.Triggers.IsForceTriggerSupported;
                    scopeCapabilities.TriggerDisableSupported = scopeSettings.Triggers.IsTriggerDisableSupported;
                    scopeCapabilities.MultiTriggerSupported = scopeSettings.Triggers.MultiConditionSupported;
                    scopeCapabilities.SupportedTriggerConditions.AddRange(scopeSettings.Triggers.SupportedConditions);
                    scopeCapabilities.SupportedTriggerDelays.AddRange(scopeSettings.Triggers.SupportedDelays);
                    scopeCapabilities.SupportedTriggerFilters.AddRange(scopeSettings.Triggers.SupportedFilters);
                    scopeCapabilities.SupportedTriggerModes.AddRange(scopeSettings.Triggers.SupportedModes);
                    scopeCapabilities.SupportedTriggerTypes.AddRange(scopeSettings.Triggers.SupportedTypes);

                    scopeCapabilities.IsReseted = false;
                }
                else
                {
                    // calculate supported features (not saving everything)
                    scopeCapabilities.RemainingTimeSupported = scopeCapabilities.RemainingTimeSupported && scopeSettings.RemainingTimeSupported;
                    // Remaining time survives only if every supporting device has it and all
                    // report the same unit. Example: ms then ms keeps ms; a third device reporting
                    // s sets the unit to null and support to false, and the AND above keeps
                    // support false from then on.
                    if (scopeCapabilities.RemainingTimeSupported)
                    {
                        if (scopeCapabilities.RemainingTimeUnit == null)
                        {
                            scopeCapabilities.RemainingTimeUnit = scopeSettings.RemainingTimeUnit;
                        }
                        else
                        {
                            if (scopeCapabilities.RemainingTimeUnit != scopeSettings.RemainingTimeUnit)
                            {
                                // Can't have A as one unit and B as another
                                scopeCapabilities.RemainingTimeUnit = null;
                                scopeCapabilities.RemainingTimeSupported = false;
                            }
                        }
                    }
                    else
                    {
                        scopeCapabilities.RemainingTimeUnit = null;
                    }

                    // Not combined: the last supporting device visited decides the value.
                    scopeCapabilities.PersistTraceData = scopeSettings.PersistTraceData;

                    // channels                    
                    scopeCapabilities.MaxSupportedChannels = Math.Min(scopeCapabilities.MaxSupportedChannels, scopeSettings.Channels.MaxChannels);
                    List<ScopeGUI.Controller.RateDuration> supportedDurations = CalculateObjectListIntersection(scopeCapabilities.SupportedDurations, scopeSettings.Channels.SupportedDurations);
                    scopeCapabilities.SupportedDurations.Clear();
                    scopeCapabilities.SupportedDurations.AddRange(supportedDurations);

                    List<ScopeGUI.Controller.Preset> supportedPresets = CalculateObjectListIntersection(scopeCapabilities.SupportedPresetRates, scopeSettings.Channels.SupportedPresets);
                    scopeCapabilities.SupportedPresetRates.Clear();
                    scopeCapabilities.SupportedPresetRates.AddRange(supportedPresets);

                    List<ScopeGUI.Controller.Rdc> supportedRdc = CalculateObjectListIntersection(scopeCapabilities.SupportedRdc, scopeSettings.Channels.SupportedRateDurationCompatibilities);
                    scopeCapabilities.SupportedRdc.Clear();
                    scopeCapabilities.SupportedRdc.AddRange(supportedRdc);

                    List<ScopeGUI.Controller.RateDuration> supportedRates = CalculateObjectListIntersection(scopeCapabilities.SupportedRates, scopeSettings.Channels.SupportedRates);
                    scopeCapabilities.SupportedRates.Clear();
                    scopeCapabilities.SupportedRates.AddRange(supportedRates);

                    // settings
                    scopeCapabilities.MaxSupportedSettings = scopeCapabilities.MaxSupportedSettings + scopeSettings.ConfigurableParameters.Count;

                    // capture data
                    if (scopeSettings.DataCapture.DataCaptureSupported)
                    {
                        // The capture limit is the smallest one among capturing devices. If no
                        // earlier device captured, the first capturing device's limit replaces the
                        // copied one. Example: a non-capturing first device, then one capturing
                        // 1000 gives 1000, then one capturing 500 gives 500.
                        scopeCapabilities.MaxSupportedCapturedData = scopeCapabilities.CaptureDataSupported ? Math.Min(scopeCapabilities.MaxSupportedCapturedData, scopeSettings.DataCapture.MaxDataCapture) : scopeSettings.DataCapture.MaxDataCapture;
                    }
                    // Support is ORed, so one capturing device is enough. It is assigned after the
                    // limit because the limit step reads the previous flag.
                    scopeCapabilities.CaptureDataSupported = scopeCapabilities.CaptureDataSupported || scopeSettings.DataCapture.DataCaptureSupported;

                    // trigger
                    scopeCapabilities.ForceTriggerSupported = scopeCapabilities.ForceTriggerSupported || scopeSettings.Triggers.IsForceTriggerSupported;
                    // Force and disable are ORed like capture support, while the trigger lists
                    // below are intersected. MultiTriggerSupported is not touched here and keeps
                    // the first supporting device's value.
                    scopeCapabilities.TriggerDisableSupported = scopeCapabilities.TriggerDisableSupported || scopeSettings.Triggers.IsTriggerDisableSupported;

                    List<ScopeGUI.Architecture.ScopeModel.EnumDataObject> supportedTriggerConditions = CalculateObjectListIntersection(scopeCapabilities.SupportedTriggerConditions, scopeSettings.Triggers.SupportedConditions);
                    scopeCapabilities.SupportedTriggerConditions.Clear();
                    scopeCapabilities.SupportedTriggerConditions.AddRange(supportedTriggerConditions);

                    List<ScopeGUI.Controller.RateDuration> supportedTriggerDelays = CalculateObjectListIntersection(scopeCapabilities.SupportedTriggerDelays, scopeSettings.Triggers.SupportedDelays);
                    scopeCapabilities.SupportedTriggerDelays.Clear();
                    scopeCapabilities.SupportedTriggerDelays.AddRange(supportedTriggerDelays);

                    List<ScopeGUI.Controller.RateDuration> supportedTriggerFilters = CalculateObjectListIntersection(scopeCapabilities.SupportedTriggerFilters, scopeSettings.Triggers.SupportedFilters);
                    scopeCapabilities.SupportedTriggerFilters.Clear();
                    scopeCapabilities.SupportedTriggerFilters.AddRange(supportedTriggerFilters);

                    List<ScopeGUI.Architecture.ScopeModel.EnumDataObject> supportedTriggerModes = CalculateObjectListIntersection(scopeCapabilities.SupportedTriggerModes, scopeSettings.Triggers.SupportedModes);
                    scopeCapabilities.SupportedTriggerModes.Clear();
                    scopeCapabilities.SupportedTriggerModes.AddRange(supportedTriggerModes);

                    List<ScopeGUI.Architecture.ScopeModel.EnumDataObject> supportedTriggerTypes = CalculateObjectListIntersection(scopeCapabilities.SupportedTriggerTypes, scopeSettings.Triggers.SupportedTypes);
                    scopeCapabilities.SupportedTriggerTypes.Clear();
                    scopeCapabilities.SupportedTriggerTypes.AddRange(supportedTriggerTypes);
                }
            }
        }

        /// <summary>
        /// Returns the items of list1 that Equals some item of list2, in list1's order, by
        /// comparing every pair. Each match adds one copy, so list1 [A] with list2 [A, A] gives [A,
        /// A]. Either list being empty gives an empty result. A null item in list1 of a reference
        /// type throws NullReferenceException.
        /// </summary>
        private static List<T> CalculateObjectListIntersection<T>(List<T> list1, List<T> list2)
        {
            List<T> resultList = new List<T>();
            foreach (T rd1 in list1)
            {
                foreach (T rd2 in list2)
                {
                    if (rd1.Equals(rd2))
                    {
                        resultList.Add(rd1);
                    }
                }
            }

            return resultList;
        }

        #endregion

    }

    /// <summary>
    /// Accumulator for one scope type. A new instance starts with IsReseted true, so the first
    /// supporting device merged into it is copied just as after ResetAll.
    /// </summary>
    public class DevicesScopeCapabilities : IDevicesScopeCapabilities
    {

        #region Private Fields

        private bool m_scopeTypeSupported;

        /// <summary>
        /// True means no device has been merged since construction or the last ResetAll.
        /// </summary>
        private bool m_isReseted = true;

        private bool m_remainingTimeSupported;
        private bool m_persistTraceData;
        private string m_remainingTimeUnit;        

        /// <summary>
        /// These list fields are read-only: the same instances are cleared and refilled, so lists
        /// obtained from the properties stay live.
        /// </summary>
        private readonly List<ScopeGUI.Controller.RateDuration> m_supportedRates = new List<ScopeGUI.Controller.RateDuration>();
        private readonly List<ScopeGUI.Controller.Preset> m_supportedPresetRates = new List<ScopeGUI.Controller.Preset>();
        private readonly List<ScopeGUI.Controller.Rdc> m_supportedRdc = new List<ScopeGUI.Controller.Rdc>();

        private bool m_captureDataSupported;
        private int m_maxSupportedCapturedData;

        private int m_maxSupportedChannels;

        private int m_maxSupportedSettings;

        private bool m_forceTriggerSupported;
        private bool m_triggerDisableSupported;
        private bool m_multiTriggerSupported;
        
        private readonly List<ScopeGUI.Architecture.ScopeModel.EnumDataObject> m_supportedTriggerModes = new List<ScopeGUI.Architecture.ScopeModel.EnumDataObject>();
        private readonly List<ScopeGUI.Architecture.ScopeModel.EnumDataObject> m_supportedTriggerTypes = new List<ScopeGUI.Architecture.ScopeModel.EnumDataObject>();
        private readonly List<ScopeGUI.Controller.RateDuration> m_supportedTriggerDelays = new List<ScopeGUI.Controller.RateDuration>();
        private readonly List<ScopeGUI.Controller.RateDuration> m_supportedTriggerFilters = new List<ScopeGUI.Controller.RateDuration>();

        private readonly List<ScopeGUI.Controller.RateDuration> m_supportedDurations = new List<ScopeGUI.Controller.RateDuration>();
        private readonly List<ScopeGUI.Architecture.ScopeModel.EnumDataObject> m_supportedTriggerConditions = new List<ScopeGUI.Architecture.ScopeModel.EnumDataObject>();
        /// <summary>
        /// Fixed at construction; ResetAll does not change it.
        /// </summary>
        private readonly ScopeType scopeType;

        #endregion

        #region public properties        

        public DevicesScopeCapabilities(ScopeType scope)
        {
            scopeType = scope;
        }

        public bool ScopeTypeSupported
        {
            get
            {
                return m_scopeTypeSupported;
            }
            set
            {
                m_scopeTypeSupported = value;
            }
        }

        public bool RemainingTimeSupported
        {
            get
            {
                return m_remainingTimeSupported;
            }
            set
            {
                m_remainingTimeSupported = value;
            }
        }

        public string RemainingTimeUnit
        {
            get
            {
                return m_remainingTimeUnit;
            }
            set
            {
                m_remainingTimeUnit = value;
            }
        }

        public bool PersistTraceData
        {
            get
            {
                return m_persistTraceData;
            }
            set
            {
                m_persistTraceData = value;
            }
        }

        public bool IsReseted
        {
            get
            {
                return m_isReseted;
            }
            set
            {
                m_isReseted = value;
            }
        }

        public bool CaptureDataSupported
        {
            get
            {
                return m_captureDataSupported;
            }
            set
            {
                m_captureDataSupported = value;
            }
        }

        public int MaxSupportedCapturedData
        {
            get
            {
                return m_maxSupportedCapturedData;
            }
            set
            {
                m_maxSupportedCapturedData = value;
            }
        }

        public int MaxSupportedChannels
        {
            get
            {
                return m_maxSupportedChannels;
            }
            set
            {
                m_maxSupportedChannels = value;
            }
        }

        public int MaxSupportedSettings
        {
            get
            {
                return m_maxSupportedSettings;
            }
            set
            {
                m_maxSupportedSettings = value;
            }
        }

        public bool ForceTriggerSupported
        {
            get
            {
                return m_forceTriggerSupported;
            }
            set
            {
                m_forceTriggerSupported = value;
            }
        }

        public bool TriggerDisableSupported
        {
            get
            {
                return m_triggerDisableSupported;
            }
            set
            {
                m_triggerDisableSupported = value;
            }
        }

        public bool MultiTriggerSupported
        {
            get
            {
                return m_multiTriggerSupported;
            }
            set
            {
                m_multiTriggerSupported = value;
            }
        }

        public List<ScopeGUI.Controller.RateDuration> SupportedRates
        {
            get
            {
                return m_supportedRates;
            }
        }

        public List<ScopeGUI.Controller.Preset> SupportedPresetRates
        {
            get
            {
                return m_supportedPresetRates;
            }
        }

        public List<ScopeGUI.Controller.Rdc> SupportedRdc
        {
            get
            {
                return m_supportedRdc;
            }
        }

        public List<ScopeGUI.Architecture.ScopeModel.EnumDataObject> SupportedTriggerModes
        {
            get
            {
                return m_supportedTriggerModes;
            }
        }

        public List<ScopeGUI.Architecture.ScopeModel.EnumDataObject> SupportedTriggerTypes
        {
            get
            {
                return m_supportedTriggerTypes;
            }
        }

        public List<ScopeGUI.Controller.RateDuration> SupportedTriggerDelays
        {
            get
            {
                return m_supportedTriggerDelays;
            }
        }

        public List<ScopeGUI.Controller.RateDuration> SupportedTriggerFilters
        {
            get
            {
                return m_supportedTriggerFilters;
            }
        }

        public List<ScopeGUI.Controller.RateDuration> SupportedDurations
        {
            get
            {
                return m_supportedDurations;
            }
        }

        public List<ScopeGUI.Architecture.ScopeModel.EnumDataObject> SupportedTriggerConditions
        {
            get
            {
                return m_supportedTriggerConditions;
            }
        }

        public ScopeType ScopeType
        {
            get { return scopeType; }
        }

        #endregion

        /// <summary>
        /// Returns the accumulator to its empty state before a rebuild. MaxSupportedSettings and
        /// PersistTraceData are not cleared here; the seeding branch of the merge overwrites both
        /// from the first supporting device.
        /// </summary>
        public void ResetAll()
        {
            // remaining time fields
            m_scopeTypeSupported = false;
            m_remainingTimeSupported = false;
            m_remainingTimeUnit = null;

            // capture data supported
            m_captureDataSupported = false;
            m_maxSupportedCapturedData = 0;

            // MAX Supported Channels
            m_maxSupportedChannels = 0;

            // trigger fields
            m_forceTriggerSupported = false;
            m_triggerDisableSupported = false;
            m_multiTriggerSupported = false;

            // lists
            m_supportedRates.Clear();
            m_supportedPresetRates.Clear();
            m_supportedRdc.Clear();

            m_supportedTriggerModes.Clear();
            m_supportedTriggerTypes.Clear();
            m_supportedTriggerDelays.Clear();
            m_supportedTriggerFilters.Clear();

            m_supportedDurations.Clear();
            m_supportedTriggerConditions.Clear();

            // Set last so the next merge seeds from the first supporting device instead of
            // intersecting with empty lists.
            m_isReseted = true;
        }
    }
}
