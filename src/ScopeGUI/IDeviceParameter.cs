/*
 * Declares a device-parameter tree node with an id, a settable parent, and children looked up and
 * removed by id.
 */
namespace ScopeGUI
{
	public interface IDeviceParameter
	{
		string Id { get; }

		IDeviceParameter GetChild(string theId);
		System.Collections.Generic.Dictionary<string, IDeviceParameter> GetChilds();

		IDeviceParameter Parent { get; set; }

		bool AddChild(IDeviceParameter theObject);
		bool RemoveChild(string theId);
		void RemoveAllChild();
	}
}
