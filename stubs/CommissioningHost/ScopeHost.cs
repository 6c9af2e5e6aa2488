// Stand-in for the commissioning framework's host: the kernel with the GUI manager, the scope parameters manager (ExtraDataPM),
// the device tree of the drive stand-in (the drive and its encoder card) with its acquisition engine, and ScopeGUIBrick, whose
// scope panel the host holds; the host's functions (its menu) call the scope panel.
namespace CommissioningHost
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Architecture.Attributes;

    using Drive;

    using GUIManager.Architecture;

    using ParametersManager.Architecture;
    using ParametersManager.DataAccessLayer;
    using ParametersManager.Services;

    using ScopeGUI;
    using ScopeGUI.IView;
    using ScopeGUI.tools;

    /// <summary>The host: starts ScopeGUIBrick with the framework and the drive stand-ins.</summary>
    public class ScopeHost
    {
        /// <summary>The device tree id of the drive.</summary>
        public const string DriveId = "ATV drive,ATV320";

        /// <summary>The device tree id of the drive's encoder card.</summary>
        public const string EncoderCardId = "Encoder card,VW3A3420";

        /// <summary>The path of the scope panel.</summary>
        public const string ScopePanelPath = "DeviceView.TabsPanel.ScopePanel";

        private const string HostFunctions = "HostFunctions";

        private readonly List<Tuple<string, string, string, bool>> menu = new List<Tuple<string, string, string, bool>>();
        private readonly Dictionary<string, Action<bool>> functions = new Dictionary<string, Action<bool>>();
        private readonly TreeElement encoderCard;

        /// <summary>Initializes a new instance of the <see cref="ScopeHost"/> class.</summary>
        /// <param name="dialogs">Who shows the dialogs: windows, or a test's answers.</param>
        /// <param name="scopePanel">The scope panel (the project's ScopeView).</param>
        public ScopeHost(IDialogHost dialogs, Control scopePanel)
        {
            string dataPath = AppDomain.CurrentDomain.BaseDirectory;
            this.Kernel = new Kernel(dataPath);
            this.Kernel.RegisterService(ParametersManagerServices.ServiceId, ParametersManagerServices.Execute);
            this.Gui = new GUIManagerBrick(dialogs);
            this.ScopePanel = scopePanel;
            this.Gui.guiManagerPort.Hold(ScopePanelPath, scopePanel);
            this.ScopeParametersManager = Load(dataPath, "ExtraDataPM");
            this.Devices = new Dictionary<string, IParametersManagerPort>
            {
                { "ATV320", Load(dataPath, "DeviceParameters") },
                { "VW3A3420", Load(dataPath, "EncoderCard") },
            };
            this.DeviceTree = new TreeElement(DriveId, this.Devices["ATV320"]);
            this.encoderCard = new TreeElement(EncoderCardId, this.Devices["VW3A3420"]);
            this.DeviceTree.AddChild(EncoderCardId, this.encoderCard);
            this.Brick = new ScopeGUIBrick();
            this.DefineFunctions();
        }

        /// <summary>Gets the kernel.</summary>
        public Kernel Kernel { get; }

        /// <summary>Gets the GUI manager.</summary>
        public GUIManagerBrick Gui { get; }

        /// <summary>Gets the scope brick.</summary>
        public ScopeGUIBrick Brick { get; }

        /// <summary>Gets the scope panel.</summary>
        public Control ScopePanel { get; }

        /// <summary>Gets or sets the scope parameters manager handed to the brick (null: none).</summary>
        public ParametersManagerPort ScopeParametersManager { get; set; }

        /// <summary>Gets or sets the device tree handed to the brick (null: none).</summary>
        public TreeElement DeviceTree { get; set; }

        /// <summary>Gets the devices' parameters managers, by device name.</summary>
        public Dictionary<string, IParametersManagerPort> Devices { get; }

        /// <summary>Gets the drive's acquisition engine (once started).</summary>
        public AcquisitionEngine Engine { get; private set; }

        /// <summary>Loads the bricks and runs their lifecycle.</summary>
        public void Start()
        {
            this.Kernel.Add(this.Gui);
            this.Kernel.Add(new ScopePMBrick(this.ScopeParametersManager));
            this.Kernel.Add(new DevicesPMBrick(this.DeviceTree));
            this.Kernel.Add(this.Brick);
            this.Kernel.Start();

            // The drive answers a service within the change that asks it: it listens after the brick's scope services.
            this.Engine = new AcquisitionEngine(this.ScopeParametersManager, this.Devices);
        }

        /// <summary>Chooses a function, as its menu item does.</summary>
        /// <param name="function">The function id (ScopeFunctionServiceConstants, or PlugEncoderCard / UnplugEncoderCard).</param>
        /// <param name="isChecked">The check state a click gives a check item.</param>
        public void Choose(string function, bool isChecked = false)
        {
            this.functions[function](isChecked);
        }

        /// <summary>Creates the host window: the menu of functions and the scope panel.</summary>
        /// <returns>The window.</returns>
        public HostWindow CreateWindow()
        {
            HostWindow window = new HostWindow(this.Gui.functionsManagerPort);
            foreach (Tuple<string, string, string, bool> item in this.menu)
            {
                string group = item.Item1 == "Device" ? HostFunctions : ScopeFunctionServiceConstants.SystemFunctions;
                window.AddFunction(item.Item1, group, item.Item2, item.Item3, item.Item4, this.functions[item.Item2]);
            }

            window.AddPanel(ScopeFunctionServiceConstants.ScopeOscilloscope, this.ScopePanel);
            return window;
        }

        private static ParametersManagerPort Load(string dataPath, string modelFile)
        {
            ParametersManagerPort port = new ParametersManagerPort();
            port.AddModel(ModelLoader.Load(Path.Combine(dataPath, "Models", modelFile + ".xml")));
            return port;
        }

        private void DefineFunctions()
        {
            IScopeView view = (IScopeView)this.ScopePanel;
            this.Define("Scope", ScopeFunctionServiceConstants.ScopeSlowService, "Slow scope", false, c => this.Brick.Controller.SelectSlowScope());
            this.Define("Scope", ScopeFunctionServiceConstants.ScopeFastService, "Fast scope", false, c => this.Brick.Controller.SelectFastScope());
            this.Define("Scope", ScopeFunctionServiceConstants.ScopeFFTConfigurationService, "FFT configuration...", false, c => view.GetFftConfiguration());
            this.Define("Scope", ScopeFunctionServiceConstants.ScopeAddTraceCommentService, "Trace comment...", false, c => view.AddTraceComment());
            this.Define("Scope", ScopeFunctionServiceConstants.ScopeCopyTraceImageService, "Save trace image...", false, c => view.SaveCopyTraceImage());
            this.Define("File", ScopeFunctionServiceConstants.ScopeOpenConfigurationService, "Open configuration...", false, c => view.OpenScopeConfiguration());
            this.Define("File", ScopeFunctionServiceConstants.ScopeSaveConfigurationService, "Save configuration...", false, c => view.SaveScopeConfiguration());
            this.Define("File", ScopeFunctionServiceConstants.ScopeExportService, "Export traces...", false, c => view.ExportScopeTrace());
            this.Define("File", ScopeFunctionServiceConstants.ScopeImportService, "Import traces...", false, c => view.ImportScopeTrace());
            this.Define("Widgets", ScopeFunctionServiceConstants.ScopeChannelService, "Channels", true, c => view.ToggleWidget(WidgetType.Channel, c));
            this.Define("Widgets", ScopeFunctionServiceConstants.ScopeTriggerService, "Trigger", true, c => view.ToggleWidget(WidgetType.Trigger, c));
            this.Define("Widgets", ScopeFunctionServiceConstants.ScopeParameterSettingsService, "Parameter settings", true, c => view.ToggleWidget(WidgetType.Settings, c));
            this.Define("Widgets", ScopeFunctionServiceConstants.ScopeCaptureDataService, "Capture data", true, c => view.ToggleWidget(WidgetType.CaptureData, c));
            this.Define("Device", "PlugEncoderCard", "Plug the encoder card", false, c => this.PlugEncoderCard(true));
            this.Define("Device", "UnplugEncoderCard", "Unplug the encoder card", false, c => this.PlugEncoderCard(false));
        }

        private void Define(string menuName, string function, string text, bool checkOnClick, Action<bool> action)
        {
            this.menu.Add(Tuple.Create(menuName, function, text, checkOnClick));
            this.functions[function] = action;
        }

        private void PlugEncoderCard(bool plugged)
        {
            if (plugged)
            {
                this.Devices["VW3A3420"] = (IParametersManagerPort)this.encoderCard.Element;
                this.DeviceTree.AddChild(EncoderCardId, this.encoderCard);
            }
            else
            {
                this.DeviceTree.RemoveChild(EncoderCardId);
                this.Devices.Remove("VW3A3420");
            }
        }

        /// <summary>Provides the scope parameters manager port.</summary>
        private class ScopePMBrick : Brick
        {
            [ProvidedPort("ScopePMPort")]
            public IParametersManagerPort scopePMPort;

            public ScopePMBrick(IParametersManagerPort port)
            {
                this.scopePMPort = port;
            }
        }

        /// <summary>Hands the device tree to the brick that provides the devices PM port.</summary>
        private class DevicesPMBrick : Brick
        {
            [ConsumedPort("DevicesPMPort")]
            public IDevicesPMPort devicesPMPort;

            private readonly ITreeElement tree;

            public DevicesPMBrick(ITreeElement tree)
            {
                this.tree = tree;
            }

            protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
            {
                if (this.tree != null)
                {
                    this.devicesPMPort.SetDevicesPM(this.tree);
                }
            }
        }
    }
}
