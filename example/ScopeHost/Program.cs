namespace ScopeHost
{
    using System;
    using System.Windows.Forms;

    using CommissioningHost;

    using GUIManager.Architecture;

    using ScopeGUI.Architecture;
    using ScopeGUI.View;

    /// <summary>Starts the host stand-in with ScopeGUI and runs its window.</summary>
    public static class Program
    {
        /// <summary>The entry point.</summary>
        [STAThread]
        public static void Main()
        {
            WindowDialogHost dialogs = new WindowDialogHost();
            // Each lambda builds a new panel whenever the dialog host invokes it for that name.
            dialogs.DefineDialogPanel(Constants.DialogPanelFftConfiguration, () => new FftConfigurationPanel());
            dialogs.DefineDialogPanel(Constants.DialogPanelAddComment, () => new AddCommentPanel());
            dialogs.DefineDialogPanel(Constants.DialogPanelSelectParameter, () => new SelectParameterPanel());
            ScopeHost host = new ScopeHost(dialogs, new ScopeView());
            HostWindow window = host.CreateWindow();
            host.Start();
            // Blocks until the window closes.
            Application.Run(window);
        }
    }
}
