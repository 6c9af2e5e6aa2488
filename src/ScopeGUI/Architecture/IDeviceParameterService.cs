using System.Collections.Generic;
using ParametersManager.Architecture;

namespace ScopeGUI.Architecture
{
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
		/// <summary>
		/// Capabilities for each scope type; ActiveScopeCapabilities returns one of these two
		/// according to the active scope type.
		/// </summary>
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
		/// <summary>
		/// Changes the scope type that ActiveScopeCapabilities follows, so later reads of it give
		/// the matching Fast or Slow set.
		/// </summary>
		void SetActiveScope(ScopeType scopeType);
	}
}
