using System.Collections.Generic;
using ParametersManager.Architecture;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// Description of IDeviceModel.
    /// </summary>
    public interface IDeviceModel
    {
        ScopeType ActiveScopeType { set; get; }
        ScopeSettings FastScopeSettings { set; get; }
        ScopeSettings SlowScopeSettings { set; get; }
		/// <summary>
		/// Return ScopeSettings from ActiveScopeType.
		/// </summary>
        ScopeSettings ActiveScopeSettings { get; }

        List<IDeviceModel> DeviceModels { get; }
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

	/// <summary>
	/// Interface IDevceParameterService.
	/// </summary>
	public interface IDeviceParameterService
	{
		/// <summary>
		/// Root package device.
		/// </summary>
		IDeviceModel RootDeviceModel { get; }

		/// <summary>
		/// List all DeviceModels.
		/// </summary>
		List<IDeviceModel> DeviceModels { get; }
		/// <summary>
		/// Gets DeviceParameterTreeCollection.
		/// </summary>
		Dictionary<string, IParametersManagerPort> DeviceParameterTreeCollection { get; }
		/// <summary>
		/// Gets ParameterValue.
		/// </summary>
		/// <param name="parameterPath">Parameter path.</param>
		/// <param name="deviceName">Package device name.</param>
		/// <returns>IParameter if found. Otherwise null.</returns>
		ParametersManager.Valorizations.Parameters.IParameter GetParameter<T>(string parameterPath, string deviceName);
		IDevicesScopeCapabilities FastScopeCapabilities { get; }
		IDevicesScopeCapabilities SlowScopeCapabilities { get; }

		/// <summary>
		/// Return the device scope capabilties corresponding to the ActiveScopeType.
		/// </summary>
		IDevicesScopeCapabilities ActiveScopeCapabilities { get; }

		/// <summary>
		/// OnChanged event.
		/// </summary>
		event Changed OnChanged;
		void SetActiveScope(ScopeType scopeType);
	}
}
