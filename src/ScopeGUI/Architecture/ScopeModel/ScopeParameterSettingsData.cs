/*
 * Keeps the list of parameters chosen for a scope type's settings. The model stores them as three
 * list-of-strings attributes (device names, parameter paths, values) aligned by index. From these
 * lists the class builds two in-memory lists, also aligned by index: SettingParameterInfo objects
 * resolved through the device parameter service, and their value strings. Add, remove, modify and
 * set operations write the model lists and the in-memory lists together. Three flags hold back a
 * rebuild until every model list has been refreshed, so a partial update through the string
 * setters never rebuilds from mismatched lists.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ScopeParameterSettingsData
    {
        private readonly IParametersManagerPort scopeParameter;
        private readonly List<ParameterInfo> parameterList = new List<ParameterInfo>();
        private readonly List<string> parameterValue = new List<string>();
        private readonly ScopeType scopeType;
        private ListOfStringsAttribute modelParameterDeviceNamesList;
        private ListOfStringsAttribute modelParametersList;
        private ListOfStringsAttribute modelParametersValues;
        /// <summary>
        /// Each flag is set when its model list is reloaded. UpdateParameterList rebuilds only when
        /// all three are true, and then clears them.
        /// </summary>
        private bool bParameterDeviceNamesListUpdated;
        private bool bParametersListUpdated;
        private bool bParametersValuesUpdated;
        private ServiceManager servicesManager;

        public ScopeParameterSettingsData(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;
            this.scopeType = scopeType;
            this.scopeParameter = scopeParameter;
            parameterList = new List<ParameterInfo>();
            parameterValue = new List<string>();
            // servicesManager is assigned before this call because the rebuild inside
            // LoadFromModel fetches the device parameter service through it.
            LoadFromModel();
        }

        public List<ParameterInfo> ParameterList
        {
            get { return parameterList; }
        }

        /// <summary>
        /// The scan never stops early, so with a duplicate device name and path the value of the
        /// last match wins. No match returns an empty string. The index i relies on parameterValue
        /// being aligned with parameterList.
        /// </summary>
        public string ParameterValue(SettingParameterInfo parameterInfo)
        {
            int i = 0;
            string value = string.Empty;
            foreach (SettingParameterInfo settingParameterInfo in parameterList)
            {
                if (settingParameterInfo.DeviceName.Equals(parameterInfo.DeviceName) &
                    settingParameterInfo.Path.Equals(parameterInfo.Path))
                {
                    value = parameterValue[i];
                }
                i++;
            }
            return value;
        }

        public string ModelParameterDeviceNamesList
        {
            get
            {
                return modelParameterDeviceNamesList.AsString();
            }
            set
            {
                // Null or empty input is ignored and does not set the flag. For example, assigning
                // paths and then values causes no rebuild; assigning device names afterwards makes
                // all three flags true, and UpdateParameterList rebuilds.
                if (!string.IsNullOrEmpty(value))
                {
                    modelParameterDeviceNamesList.ChangeFromString(this, value);
                    bParameterDeviceNamesListUpdated = true;
                    UpdateParameterList();
                }
            }
        }

        public string ModelParametersList
        {
            get
            {
                return modelParametersList.AsString();
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    modelParametersList.ChangeFromString(this, value);
                    bParametersListUpdated = true;
                    UpdateParameterList();
                }
            }
        }

        public string ModelParametersValues
        {
            get
            {
                return modelParametersValues.AsString();
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    modelParametersValues.ChangeFromString(this, value);
                    bParametersValuesUpdated = true;
                    UpdateParameterList();
                }
            }
        }

        private void LoadFromModel()
        {
            IModel extraDataPMModel = scopeParameter.GetModel("ExtraDataPM");
            // Without the ExtraDataPM model or its ScopeConfig configuration, the three list
            // attributes stay unbound, and later calls that use them need them bound.
            if (extraDataPMModel == null)
                return;

            if (extraDataPMModel.GetConfiguration("ScopeConfig") == null)
                return;

            // All three flags are raised so that the UpdateParameterList call at the end rebuilds
            // at once.
            bParameterDeviceNamesListUpdated = true;
            bParametersListUpdated = true;
            bParametersValuesUpdated = true;
            // The lists live under the ParametersSetting parameter of the configuration named
            // after the scope type.
            IConfiguration settingsConfiguration = extraDataPMModel.GetConfiguration(scopeType.ToString());
            IParameter settingsParameter = settingsConfiguration.GetParameter("ParametersSetting");
            modelParameterDeviceNamesList = (ListOfStringsAttribute)settingsParameter.GetAttribute("ParameterDeviceNamesList");
            modelParametersList = (ListOfStringsAttribute)settingsParameter.GetAttribute("ParametersList");
            modelParametersValues = (ListOfStringsAttribute)settingsParameter.GetAttribute("ParametersValues");

            UpdateParameterList();
        }

        private void UpdateParameterList()
        {
            if (bParameterDeviceNamesListUpdated && bParametersListUpdated && bParametersValuesUpdated)
            {
                // The rebuild starts from empty lists, so the result mirrors only what the model
                // lists hold.
                parameterList.Clear();
                parameterValue.Clear();

                IDeviceParameterService deviceParameterService = servicesManager.GetService<IDeviceParameterService>();

                // The device-name list sets the count, and the path and value at the same index
                // are paired with it.
                for (int i = 0; i < modelParameterDeviceNamesList.Count; ++i)
                {
                    var deviceName = modelParameterDeviceNamesList.GetItem(i);
                    var parameterTreePath = modelParametersList.GetItem(i);
                    string parameterValueString = string.Empty;

                    // A value that cannot be read at this index becomes an empty string instead of
                    // stopping the rebuild.
                    try
                    {
                        parameterValueString = modelParametersValues.GetItem(i);
                    }
                    catch
                    {
                        // just keep empty in case no exception fom the service.
                    }

                    // Resolves the device name and path against the root device model. An entry
                    // that resolves to null is left out of both in-memory lists, and the model
                    // lists are not changed.
                    SettingParameterInfo parameterInfoFromDeviceModel = Utility.GetParameterInfoFromDeviceModel<SettingParameterInfo>(deviceParameterService.RootDeviceModel, scopeType, deviceName, parameterTreePath);

                    if (parameterInfoFromDeviceModel != null)
                    {
                        parameterList.Add(parameterInfoFromDeviceModel);
                        parameterValue.Add(parameterValueString);
                    }
                }

                // The flags are cleared only after a rebuild, so the next rebuild waits until all
                // three lists are set again.
                bParameterDeviceNamesListUpdated = false;
                bParametersListUpdated = false;
                bParametersValuesUpdated = false;
            }
        }

        /// <summary>
        /// Rebuilds only if all three flags are set; otherwise it does nothing.
        /// </summary>
        public void UpdateParameterSettingsModel()
        {
            UpdateParameterList();
        }

        /// <summary>
        /// Does the same rebuild as UpdateParameterList but unconditionally. It resolves against
        /// the scopeType argument instead of the field and leaves the flags untouched.
        /// </summary>
        internal void ReloadParameterList(ScopeType scopeType)
        {
            parameterList.Clear();
            parameterValue.Clear();

            IDeviceParameterService deviceParameterService = servicesManager.GetService<IDeviceParameterService>();

            for (int i = 0; i < modelParameterDeviceNamesList.Count; ++i)
            {
                var deviceName = modelParameterDeviceNamesList.GetItem(i);
                var parameterTreePath = modelParametersList.GetItem(i);
                string parameterValueString = string.Empty;

                try
                {
                    parameterValueString = modelParametersValues.GetItem(i);
                }
                catch
                {
                    // just keep empty in case no exception fom the service.
                }

                SettingParameterInfo parameterInfoFromDeviceModel = Utility.GetParameterInfoFromDeviceModel<SettingParameterInfo>(deviceParameterService.RootDeviceModel, scopeType, deviceName, parameterTreePath);

                if (parameterInfoFromDeviceModel != null)
                {
                    parameterList.Add(parameterInfoFromDeviceModel);
                    parameterValue.Add(parameterValueString);
                }
            }
        }

        /// <summary>
        /// Searches the slow-scope settings for ScopeType.SlowScope and the fast-scope settings for
        /// every other type. It returns the first configurable parameter of this device whose Path
        /// equals pmPath, otherwise null.
        /// </summary>
        private SettingParameterInfo GetSettingsParameterFromDevice(IDeviceModel iDeviceModel, string pmPath)
        {
            switch (scopeType)
            {
                case ScopeType.SlowScope:
                    foreach (SettingParameterInfo settingParameterInfo in iDeviceModel.SlowScopeSettings.ConfigurableParameters)
                    {
                        if (pmPath.Equals(settingParameterInfo.Path))
                        {
                            return settingParameterInfo;
                        }
                        foreach (IDeviceModel childDeviceModel in iDeviceModel.DeviceModels)
                        {
                            GetSettingsParameterFromDevice(childDeviceModel, pmPath);
                        }
                    }
                    break;
                default:
                    foreach (SettingParameterInfo settingParameterInfo in iDeviceModel.FastScopeSettings.ConfigurableParameters)
                    {
                        if (pmPath.Equals(settingParameterInfo.Path))
                        {
                            return settingParameterInfo;
                        }
                        foreach (IDeviceModel childDeviceModel in iDeviceModel.DeviceModels)
                        {
                            GetSettingsParameterFromDevice(childDeviceModel, pmPath);
                        }
                    }
                    break;
            }
            return null;
        }

        internal bool AddParameter(SettingParameterInfo parameterInfo)
        {
            bool retValue = false;
            // A parameter counts as present when both device name and path match; the value plays
            // no part.
            foreach (SettingParameterInfo settingParameterInfo in parameterList)
            {
                if (settingParameterInfo.DeviceName.Equals(parameterInfo.DeviceName) &
                    settingParameterInfo.Path.Equals(parameterInfo.Path))
                {
                    retValue = true;
                }
            }
            if (!retValue)
            {
                // A new entry is appended to all five lists at once, with DisplayValue stored as
                // its value, which keeps the index alignment.
                modelParameterDeviceNamesList.Add(parameterInfo.DeviceName);
                modelParametersList.Add(parameterInfo.Path);
                modelParametersValues.Add(parameterInfo.DisplayValue);
                parameterList.Add(parameterInfo);
                parameterValue.Add(parameterInfo.DisplayValue);
                return true;
            }
            // A duplicate returns false and changes nothing.
            return false;
        }

        internal bool RemoveParameter(SettingParameterInfo parameterInfo)
        {
            int i = 0;
            bool retValue = false;
            // Only the first match is removed, at the same index in all five lists.
            foreach (SettingParameterInfo settingParameterInfo in parameterList)
            {
                if (settingParameterInfo.DeviceName.Equals(parameterInfo.DeviceName) &
                    settingParameterInfo.Path.Equals(parameterInfo.Path))
                {
                    modelParameterDeviceNamesList.RemoveAt(i);
                    modelParametersList.RemoveAt(i);
                    modelParametersValues.RemoveAt(i);
                    parameterList.RemoveAt(i);
                    parameterValue.RemoveAt(i);
                    retValue = true;
                    // Leaving the loop right after RemoveAt is required, because continuing to
                    // enumerate a modified List<T> throws InvalidOperationException.
                    break;
                }
                i++;
            }
            return retValue;
        }

        internal bool ModifyParameter(SettingParameterInfo oldParameterInfo, SettingParameterInfo newParameterInfo)
        {
            int i = 0;
            foreach (SettingParameterInfo settingParameterInfo in parameterList)
            {
                if (settingParameterInfo.DeviceName.Equals(oldParameterInfo.DeviceName) &
                    settingParameterInfo.Path.Equals(oldParameterInfo.Path))
                {
                    // With the same key, only the value item changes. With a different key, the
                    // three model items are removed and reinserted at index i, so the entry keeps
                    // its position.
                    if ((oldParameterInfo.DeviceName == newParameterInfo.DeviceName) 
                        && (oldParameterInfo.Path == newParameterInfo.Path))
                    {
                        modelParametersValues.SetItem(i, newParameterInfo.DisplayValue);
                    }
                    else
                    {
                        modelParameterDeviceNamesList.RemoveAt(i);
                        modelParametersList.RemoveAt(i);
                        modelParametersValues.RemoveAt(i);
                        modelParameterDeviceNamesList.Insert(i, newParameterInfo.DeviceName);
                        modelParametersList.Insert(i, newParameterInfo.Path);
                        modelParametersValues.Insert(i, newParameterInfo.DisplayValue);
                    }
                    // Assigning through the indexer also changes the list's version, so returning
                    // here keeps the foreach from throwing.
                    parameterList[i] = newParameterInfo;
                    parameterValue[i] = newParameterInfo.DisplayValue;
                    return true;
                }
                i++;
            }
            return false;
        }

        internal SettingParameterInfo GetParameter(string path, string deviceName)
        {
            // Empty strings are rejected as well, with ArgumentNullException rather than
            // ArgumentException.
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException();
            }
            // Returns the first entry that matches both path and device name, or null.
            foreach (SettingParameterInfo parameterInfo in parameterList)
            {
                if ((parameterInfo.Path.Equals(path)) && (parameterInfo.DeviceName.Equals(deviceName)))
                {
                    return parameterInfo;
                }
            }
            return null;
        }

        internal void SetParameterValue(SettingParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException();
            }
            int i = 0;
            foreach (SettingParameterInfo settingParameterInfo in parameterList)
            {
                if (settingParameterInfo.DeviceName.Equals(parameterInfo.DeviceName)
                    & settingParameterInfo.Path.Equals(parameterInfo.Path))
                {
                    parameterList[i] = parameterInfo;
                    // The in-memory value is the UserValue text, while the model list receives
                    // DisplayValue. The model item is replaced by RemoveAt and then Insert at the
                    // same index.
                    parameterValue[i] = parameterInfo.UserValue.ToString();
                    modelParametersValues.RemoveAt(i);
                    modelParametersValues.Insert(i, parameterInfo.DisplayValue);
                    // The break is needed because the indexer writes change the enumerated list.
                    // When nothing matches, nothing is written.
                    break;
                }
                i++;
            }
        }
    }
}
