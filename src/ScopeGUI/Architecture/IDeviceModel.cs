using System.Collections.Generic;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// Description of IDeviceModel.
    /// </summary>
    public interface IDeviceModel
    {
        /// <summary>
        /// Selects which of FastScopeSettings and SlowScopeSettings is returned by
        /// ActiveScopeSettings.
        /// </summary>
        ScopeType ActiveScopeType { set; get; }
        ScopeSettings FastScopeSettings { set; get; }
        ScopeSettings SlowScopeSettings { set; get; }
		/// <summary>
		/// Return ScopeSettings from ActiveScopeType.
		/// </summary>
        ScopeSettings ActiveScopeSettings { get; }

        /// <summary>
        /// Direct sub devices, which can nest further; GetSubDeviceById searches through these
        /// levels.
        /// </summary>
        List<IDeviceModel> DeviceModels { get; }
        /// <summary>
        /// Key that GetSubDeviceById compares against when searching the sub devices tree.
        /// </summary>
        string Id { get; }
        IDeviceModel Parent { get; set; }

        /// <summary>
        /// Package device name.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Package device label.
        /// </summary>
        string DeviceLabel { get; }

        /// <summary>
        /// Get IDeviceModel in sub devices tree.
        /// </summary>
        /// <param name="subDeviceId">SubDevice Id</param>
        /// <returns>IDeviceModel with the same Id in deepest subDevices tree. 
        /// If not found return null. 
        /// If subDeviceId = null return ItSelf.
        /// If subDeviceId = "" return ItSelf.</returns>
        IDeviceModel GetSubDeviceById(string subDeviceId);
    }
}
