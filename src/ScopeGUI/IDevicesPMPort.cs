/*
 * Declares setting and unsetting a tree element on an implementer.
 */
namespace ScopeGUI
{
	public interface IDevicesPMPort
	{
		void SetDevicesPM(tools.ITreeElement devicesPM);
		void UnSetDevicesPM();
	}
}
