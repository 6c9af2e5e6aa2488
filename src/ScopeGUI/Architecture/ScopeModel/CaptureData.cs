/*
 * Keeps the captured parameters of one scope type in step with three parallel string lists of the
 * model's CaptureData parameter: device names, paths and captured values, matched by index. The
 * constructor binds those attributes and resolves each device name and path pair against the
 * device model to build ParametersList. AddParameter, RemoveParameter and ModifyParameter edit the
 * model lists and the in-memory list together. Setting a joined string through a Model* property
 * replaces a whole list and rebuilds ParametersList from the model. IndexOf locates entries by
 * device name and path over the shorter of the two key lists.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>Holds the capture data of a scope: the parameters read with each acquisition, kept in the model's CaptureData parameter.</summary>
    public class CaptureData
    {
        #region Fields (7)

        /// <summary>
        /// Holds only resolved entries, because ReloadParameterList skips pairs the device model
        /// can't resolve, so a position here need not equal a position in the model lists.
        /// </summary>
        private readonly List<ParameterInfo> parametersList = new List<ParameterInfo>();
        private readonly ScopeType scopeType;
        private readonly ServiceManager servicesManager;
        private readonly BooleanAttribute modelCaptureEnable;
        private readonly ListOfStringsAttribute modelParameterDeviceNamesList;
        private readonly ListOfStringsAttribute modelParametersList;
        /// <summary>
        /// This list can be shorter than the two key lists, so the remove, modify and reload paths
        /// check its Count before using an index on it.
        /// </summary>
        private readonly ListOfStringsAttribute modelParametersValues;

        #endregion Fields

        #region Constructors (1)

        /// <summary>Initializes a new instance of CaptureData from the CaptureData parameter of the scope</summary>
        /// <param name="scopeType">The scope type</param>
        /// <param name="scopeParameter">The scope parameters manager</param>
        /// <param name="servicesManager">The services manager</param>
        public CaptureData(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager servicesManager)
        {
            this.scopeType = scopeType;
            this.servicesManager = servicesManager;
            // Each ScopeType reads its own configuration of the scope model, so slow and fast
            // scopes keep separate lists.
            IParameter captureParameter = scopeParameter.GetModel(Constants.ScopeModelName).GetConfiguration(scopeType.ToString()).GetParameter(Constants.CaptureData);
            this.modelCaptureEnable = (BooleanAttribute)captureParameter.GetAttribute(Constants.CaptureDataEnable);
            this.modelParameterDeviceNamesList = (ListOfStringsAttribute)captureParameter.GetAttribute(Constants.ParameterDeviceNamesList);
            this.modelParametersList = (ListOfStringsAttribute)captureParameter.GetAttribute(Constants.ParametersList);
            this.modelParametersValues = (ListOfStringsAttribute)captureParameter.GetAttribute(Constants.ParametersValues);
            this.ReloadParameterList(scopeType);
        }

        #endregion Constructors

        #region Properties (5)

        /// <summary>Gets or sets whether the capture is enabled.</summary>
        public bool CaptureEnable
        {
            get { return this.modelCaptureEnable.Value; }
            set { this.modelCaptureEnable.Value = value; }
        }

        /// <summary>Gets the captured parameters (CaptureDataParameterInfo).</summary>
        public List<ParameterInfo> ParametersList
        {
            get { return this.parametersList; }
        }

        /// <summary>Gets or sets the device names of the model, joined with ';'.</summary>
        public string ModelParameterDeviceNamesList
        {
            get { return this.modelParameterDeviceNamesList.AsString(); }
            set { this.ChangeModel(this.modelParameterDeviceNamesList, value); }
        }

        /// <summary>Gets or sets the parameter paths of the model, joined with ';'.</summary>
        public string ModelParametersList
        {
            get { return this.modelParametersList.AsString(); }
            set { this.ChangeModel(this.modelParametersList, value); }
        }

        /// <summary>Gets or sets the parameter values of the model, joined with ';'.</summary>
        public string ModelParametersValues
        {
            get { return this.modelParametersValues.AsString(); }
            set { this.ChangeModel(this.modelParametersValues, value); }
        }

        #endregion Properties

        #region Methods (7)

        /// <summary>
        /// Returns false and changes nothing when the same device name and path are already listed.
        /// Otherwise it appends to the end of all three model lists, so with two entries the new
        /// one sits at index 2 in each. The display value is stored as the captured value.
        /// </summary>
        internal bool AddParameter(CaptureDataParameterInfo parameterInfo)
        {
            if (this.IndexOf(parameterInfo) >= 0)
            {
                return false;
            }

            this.modelParameterDeviceNamesList.Add(parameterInfo.DeviceName);
            this.modelParametersList.Add(parameterInfo.Path);
            this.modelParametersValues.Add(parameterInfo.DisplayValue);
            parameterInfo.CaptureValue = parameterInfo.DisplayValue;
            this.parametersList.Add(parameterInfo);
            return true;
        }

        /// <summary>
        /// Removes the model entries at the index that IndexOf found, skipping the value list when
        /// it has no item there. Returns false when the pair is not in the model.
        /// </summary>
        internal bool RemoveParameter(CaptureDataParameterInfo parameterInfo)
        {
            int index = this.IndexOf(parameterInfo);
            if (index < 0)
            {
                return false;
            }

            this.modelParameterDeviceNamesList.RemoveAt(index);
            this.modelParametersList.RemoveAt(index);
            if (index < this.modelParametersValues.Count)
            {
                this.modelParametersValues.RemoveAt(index);
            }

            // The in-memory entry is looked up again by path and device name, because its position
            // can differ from the model index. If nothing matches, Remove(null) leaves the list
            // unchanged.
            this.parametersList.Remove(this.GetParameter(parameterInfo.Path, parameterInfo.DeviceName));
            return true;
        }

        /// <summary>
        /// Overwrites the old entry's model items in place so list order is kept; the captured
        /// value changes only when the value list reaches that index.
        /// </summary>
        internal bool ModifyParameter(CaptureDataParameterInfo oldParameterInfo, CaptureDataParameterInfo newParameterInfo)
        {
            int index = this.IndexOf(oldParameterInfo);
            if (index < 0)
            {
                return false;
            }

            this.modelParameterDeviceNamesList.SetItem(index, newParameterInfo.DeviceName);
            this.modelParametersList.SetItem(index, newParameterInfo.Path);
            if (index < this.modelParametersValues.Count)
            {
                this.modelParametersValues.SetItem(index, newParameterInfo.DisplayValue);
                newParameterInfo.CaptureValue = newParameterInfo.DisplayValue;
            }

            // Returns true even when the old entry is missing from ParametersList; in that case
            // only the model lists were changed.
            int listIndex = this.parametersList.IndexOf(this.GetParameter(oldParameterInfo.Path, oldParameterInfo.DeviceName));
            if (listIndex >= 0)
            {
                this.parametersList[listIndex] = newParameterInfo;
            }

            return true;
        }

        internal CaptureDataParameterInfo GetParameter(string path, string deviceName)
        {
            // Returns the first entry whose path and device name both equal the arguments by
            // ordinal string comparison, or null if none does.
            return (CaptureDataParameterInfo)this.parametersList.Find(p => p.Path == path && p.DeviceName == deviceName);
        }

        /// <summary>Reads the captured parameters of the model again from the device models.</summary>
        /// <param name="scopeType">The scope type</param>
        internal void ReloadParameterList(ScopeType scopeType)
        {
            this.parametersList.Clear();
            IDeviceParameterService deviceParameterService = this.servicesManager.GetService<IDeviceParameterService>();
            // Only pairs present in both key lists are read: with 3 device names and 2 paths,
            // count is 2 and the third name is ignored.
            int count = Math.Min(this.modelParameterDeviceNamesList.Count, this.modelParametersList.Count);
            for (int i = 0; i < count; i++)
            {
                CaptureDataParameterInfo parameterInfo = Utility.GetParameterInfoFromDeviceModel<CaptureDataParameterInfo>(deviceParameterService.RootDeviceModel, scopeType, this.modelParameterDeviceNamesList.GetItem(i), this.modelParametersList.GetItem(i));
                // An unresolved pair is dropped, and later entries move up in ParametersList while
                // still reading their value at model index i.
                if (parameterInfo != null)
                {
                    // Missing values read as empty: with 3 pairs and 1 stored value, the entries
                    // at 1 and 2 get string.Empty.
                    parameterInfo.CaptureValue = i < this.modelParametersValues.Count ? this.modelParametersValues.GetItem(i) : string.Empty;
                    this.parametersList.Add(parameterInfo);
                }
            }
        }

        private void ChangeModel(ListOfStringsAttribute attribute, string value)
        {
            // Passes this instance along with the new text, then rebuilds ParametersList so it
            // matches the replaced list.
            attribute.ChangeFromString(this, value);
            this.ReloadParameterList(this.scopeType);
        }

        private int IndexOf(ParameterInfo parameterInfo)
        {
            // The first match wins, so a repeated pair further down the lists is never found.
            for (int i = 0; i < Math.Min(this.modelParameterDeviceNamesList.Count, this.modelParametersList.Count); i++)
            {
                if (this.modelParameterDeviceNamesList.GetItem(i) == parameterInfo.DeviceName && this.modelParametersList.GetItem(i) == parameterInfo.Path)
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion Methods
    }
}
