using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using GUIManager.Architecture;

namespace ScopeGUI.Services
{
    /// <summary>
    /// Shows messages and dialog panels through the host's GUI manager.
    /// </summary>
    public static class DialogService
    {
        /// <summary>
        /// Shows a message box.
        /// </summary>
        /// <param name="msgConf">The message box configuration</param>
        /// <param name="kernel">The kernel of the host</param>
        /// <param name="messages">The lines of the message</param>
        public static void DisplayMessageDialogBox(DD.FM.MsgConf msgConf, IKernel kernel, List<string> messages)
        {
            // The service's return value is discarded; the message lines are passed after the
            // configuration.
            kernel.ServicesManager.ExecuteInternalService(GUIManagerServices.MessageDialogBox, msgConf, messages);
        }

        /// <summary>
        /// Shows a dialog panel that the host defines.
        /// </summary>
        /// <param name="dialogPanelName">The name of the panel</param>
        /// <param name="kernel">The kernel of the host</param>
        /// <param name="arguments">The arguments handed to the panel</param>
        /// <returns>One element: "OK" or "Cancel" then the panel's results; null when the host does not define the panel.</returns>
        public static object[] ShowDialog(string dialogPanelName, IKernel kernel, object[] arguments)
        {
            // The host's result is returned unchanged, so callers must handle null before reading
            // element 0.
            return kernel.ServicesManager.ExecuteInternalService(GUIManagerServices.DialogPanel, dialogPanelName, arguments);
        }
    }
}
