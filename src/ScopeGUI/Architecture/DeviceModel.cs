/*
 * Represents one device in a tree of devices and holds its slow and fast scope settings. The
 * constructor splits the device id into a name and a label, then builds both ScopeSettings from
 * the parameter provider. ActiveScopeType selects which of the two settings ActiveScopeSettings
 * returns, and a change is pushed down to every descendant in DeviceModels. GetSubDeviceById
 * searches that tree depth-first.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
    public class DeviceModel : IDeviceModel, IParameterModelAware
    {
        private readonly List<IDeviceModel> deviceModels;
        private ScopeType activeScopeType;
        private ScopeSettings fastScopeSettings;
        private readonly string id;
        private readonly string deviceName;
        private IDeviceModel parent;
        private ScopeSettings slowScopeSettings;
        private readonly string deviceLabel;

        public DeviceModel(string devId, IParametersManagerPort deviceParameter, IDeviceModel parent,
                           ServiceManager servicesManager)
        {
            this.deviceModels = new System.Collections.Generic.List<IDeviceModel>();
            this.parent = parent;
            this.id = devId;
            string elementName = null;
            // Everything after the last comma is the device name. With no comma the index is -1,
            // so the whole id is used.
            int commaIndex = devId.LastIndexOf(',');
            string deviceName = devId.Substring(commaIndex + 1);
            // Examples: ",X" gives name and label "X"; "A,B,C" gives name "C" and label "A,B"; "X"
            // gives name "X" and a null label.
            if (commaIndex == 0)
            {
                elementName = deviceName;
            }
            else if (commaIndex > 0)
            {
                elementName = devId.Substring(0, commaIndex);
            }
            this.deviceName = deviceName;
            this.deviceLabel = elementName;
            // The Boolean result is ignored; the shown LoadFromModel always returns true.
            this.LoadFromModel(deviceParameter, servicesManager);
        }

        public ScopeType ActiveScopeType
        {
            get { return this.activeScopeType; }
            set
            {
                // Assigning the current value does nothing, so an unchanged type is not pushed
                // down the tree again.
                if (this.activeScopeType != value)
                {
                    this.activeScopeType = value;
                    // Each direct child is handed to ChangeScopeType, which also recurses into
                    // that child's own children.
                    foreach (var model in this.deviceModels)
                            this.ChangeScopeType(model);
                }
            }
        }

        public ScopeSettings FastScopeSettings
        {
            get { return this.fastScopeSettings; }
            set { this.fastScopeSettings = value; }
        }

        public ScopeSettings SlowScopeSettings
        {
            get { return this.slowScopeSettings; }
            set { this.slowScopeSettings = value; }
        }

        public ScopeSettings ActiveScopeSettings
        {
            // Any value other than SlowScope yields the fast settings.
            get { return this.ActiveScopeType == ScopeType.SlowScope ? this.slowScopeSettings : this.fastScopeSettings; }
        }

        public List<IDeviceModel> DeviceModels
        {
            get { return this.deviceModels; }
        }

        public string DeviceName
        {
            get { return this.deviceName; }
        }

        public string DeviceLabel
        {
            get { return this.deviceLabel; }
        }

        public string Id
        {
            get { return id; }
        }

        public IDeviceModel Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        /// <summary>
        /// Gets a sub device by its Id
        /// </summary>
        /// <param name="subDeviceId"></param>
        /// <returns></returns>
        public IDeviceModel GetSubDeviceById(string subDeviceId)
        {
            // Only descendants are searched, never this device itself. Each child is compared
            // first, then its whole subtree is searched before the next sibling; the first match
            // wins, and null means no match.
            IDeviceModel subDevice = null;
            foreach (IDeviceModel subDeviceModel in this.DeviceModels)
            {
                if (subDeviceModel.Id == subDeviceId)
                {
                    subDevice = subDeviceModel;
                    break;
                }
                subDevice = subDeviceModel.GetSubDeviceById(subDeviceId);
                if (subDevice != null)
                    break;
            }
            return subDevice;
        }

        /// <summary>
        /// Method that loads all model
        /// </summary>
        /// <param name="deviceParameterProvider"></param>
        /// <param name="servicesManager"></param>
        /// <returns>true if all went fine, false if error occured</returns>
        public bool LoadFromModel(IParametersManagerPort deviceParameterProvider, ServiceManager servicesManager)
        {
            // Both settings objects are rebuilt on every call, replacing any previous ones; slow
            // is built before fast.
            this.SlowScopeSettings = new ScopeSettings(ScopeType.SlowScope, deviceParameterProvider, this.deviceName,
                                                       servicesManager);
            this.FastScopeSettings = new ScopeSettings(ScopeType.FastScope, deviceParameterProvider, this.deviceName,
                                                       servicesManager);
            return true;
        }

        private void ChangeScopeType(IDeviceModel parentDevice)
        {
            // The recursion sets the type on every descendant directly. A descendant that already
            // holds the value is a no-op for a DeviceModel child, because of the equality check in
            // its setter.
            parentDevice.ActiveScopeType = this.activeScopeType;
            foreach (var model in parentDevice.DeviceModels)
            {
                ChangeScopeType(model);
            }
        }
    }
}
