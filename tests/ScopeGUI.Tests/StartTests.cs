namespace ScopeGUI.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using CommissioningHost;

    using ParametersManager.Valorizations.Attributes;

    using ScopeGUI.Architecture;
    using ScopeGUI.IView;
    using ScopeGUI.View;

    using Xunit;

    /// <summary>Shows the start of the scope, the choice of the scope, the widgets, the device tree changes and the queries (jobs 1, 2, 13, 14, 16).</summary>
    public class StartTests
    {
        /// <summary>Shows that Start reads the device tree, works out the capabilities, hands the controller to the scope panel, fills the views and sets the menu states.</summary>
        [Fact]
        public void StartSetsTheScopeUp()
        {
            ScopeHost host = TestHost.Start(new AnsweringDialogs());

            Assert.Same(host.Brick.Controller, ((ScopeView)host.ScopePanel).ScopeController);
            Assert.Equal("ATV320", host.Brick.ScopeConfiguration.DtmId);
            Assert.Equal("ATV320,VW3A3420", host.Brick.ScopeConfiguration.UsedDevices);
            Assert.Equal(ScopeType.FastScope, host.Brick.Controller.SelectedScopeType);
            Assert.Equal(3, Steps.Row<ComboBox>(Steps.Widget(host, WidgetType.Channel), "Rate").Items.Count);
            Assert.True(Steps.State(host, ScopeFunctionServiceConstants.ScopeFastService, "Status.enabled"));
            Assert.True(Steps.State(host, ScopeFunctionServiceConstants.ScopeSlowService, "Status.enabled"));
            Assert.True(Steps.State(host, ScopeFunctionServiceConstants.ScopeFastService, "Status.checked"));
            Assert.False(Steps.State(host, ScopeFunctionServiceConstants.ScopeSlowService, "Status.checked"));
        }

        /// <summary>Shows that Start stops with its message without a device tree or without the scope parameters manager.</summary>
        /// <param name="withoutDeviceTree">True: no device tree; false: no scope parameters manager.</param>
        /// <param name="message">The message expected.</param>
        [Theory]
        [InlineData(true, "Device Parameter Manager is null.")]
        [InlineData(false, "Scope Parameter Manager is null.")]
        public void StartWithoutDeviceTreeOrScopeModelStops(bool withoutDeviceTree, string message)
        {
            ScopeHost host = new ScopeHost(new AnsweringDialogs(), new ScopeView());
            if (withoutDeviceTree)
            {
                host.DeviceTree = null;
            }
            else
            {
                host.ScopeParametersManager = null;
            }

            Assert.Equal(message, Assert.Throws<NullReferenceException>(() => host.Start()).Message);
            Assert.Null(host.Brick.Controller);
        }

        /// <summary>Shows that the slow scope combines the drive and its encoder card: the smaller channel count, the supported lists intersected.</summary>
        [Fact]
        public void SlowScopeCombinesTheDriveAndItsEncoderCard()
        {
            ScopeHost host = new ScopeHost(new AnsweringDialogs(), new ScopeView());
            ((IAttribute)host.Devices["VW3A3420"].GetElement("MDL#DeviceParameters|GRP#Scope|GRP#SlowScope|GRP#SlowTrigger|ATB#SupportedTriggerMode")).ChangeFromString(this, "Single");
            host.Start();

            IDeviceParameterService devices = host.Brick.ServicesManager.GetService<IDeviceParameterService>();
            IDevicesScopeCapabilities slow = devices.SlowScopeCapabilities;
            Assert.Equal(2, slow.MaxSupportedChannels);
            Assert.Equal(new[] { "Single" }, slow.SupportedTriggerModes.Select(m => m.Id));
            Assert.Equal(new[] { 10000.0, 100000.0 }, slow.SupportedRates.Select(r => r.Value));
            Assert.Equal(3, slow.MaxSupportedSettings);
            Assert.Equal(4, devices.FastScopeCapabilities.MaxSupportedChannels);
            Assert.Equal(3, devices.FastScopeCapabilities.SupportedTriggerModes.Count);
        }

        /// <summary>Shows that choosing the slow scope switches the active capabilities, the widgets and the menu checks, and frees the traces.</summary>
        [Fact]
        public void ChoosingTheSlowScopeSwitchesTheScope()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            Steps.Add(host, dialogs, WidgetType.Channel, "Speed");

            host.Choose(ScopeFunctionServiceConstants.ScopeSlowService);

            Assert.Equal(ScopeType.SlowScope, host.Brick.Controller.SelectedScopeType);
            Assert.Equal("SlowScope", Steps.Model(host, "CFG#ScopeConfig|ATB#SelectedScopeType"));
            Assert.False(host.Brick.Controller.ForceTriggerSupported);
            Assert.Equal(2, Steps.Row<ComboBox>(Steps.Widget(host, WidgetType.Channel), "Rate").Items.Count);
            Assert.Empty(Steps.List(Steps.Widget(host, WidgetType.Channel)).Items);
            Assert.All(host.Brick.ScopeConfiguration.TraceDataList, t => Assert.Equal(TraceType.Free, t.Type));
            Assert.True(Steps.State(host, ScopeFunctionServiceConstants.ScopeSlowService, "Status.checked"));
            Assert.False(Steps.State(host, ScopeFunctionServiceConstants.ScopeFastService, "Status.checked"));
        }

        /// <summary>Shows that the widgets are hidden from the menu and that their states and the panel width are kept in the configuration's user preferences.</summary>
        [Fact]
        public void WidgetStatesAreKeptInTheConfiguration()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            IScopeView view = (IScopeView)host.ScopePanel;
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            try
            {
                host.Choose(ScopeFunctionServiceConstants.ScopeTriggerService, false);
                view.SettingPanelWidth = 250;
                Assert.False(view.GetWidget<IWidgetBase>(WidgetType.Trigger).IsVisible);
                Assert.False(Steps.State(host, ScopeFunctionServiceConstants.ScopeTriggerService, "Status.checked"));

                dialogs.Files.Enqueue(Path.Combine(folder, "Scope.xml"));
                host.Choose(ScopeFunctionServiceConstants.ScopeSaveConfigurationService);
                host.Choose(ScopeFunctionServiceConstants.ScopeTriggerService, true);
                view.SettingPanelWidth = 400;
                dialogs.Files.Enqueue(Path.Combine(folder, "Scope.xml"));
                host.Choose(ScopeFunctionServiceConstants.ScopeOpenConfigurationService);

                Assert.False(view.GetWidget<IWidgetBase>(WidgetType.Trigger).IsVisible);
                Assert.True(view.GetWidget<IWidgetBase>(WidgetType.Channel).IsVisible);
                Assert.Equal(250, view.SettingPanelWidth);
                Assert.Empty(dialogs.Messages);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Shows that unplugging and plugging the encoder card makes the capabilities, the used devices and the views follow.</summary>
        [Fact]
        public void DeviceTreeChangesAreFollowed()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            IDeviceParameterService devices = host.Brick.ServicesManager.GetService<IDeviceParameterService>();
            host.Choose(ScopeFunctionServiceConstants.ScopeSlowService);
            Steps.Add(host, dialogs, WidgetType.Channel, "Position");

            host.Choose("UnplugEncoderCard");
            Assert.Equal(4, devices.SlowScopeCapabilities.MaxSupportedChannels);
            Assert.Equal("ATV320", host.Brick.ScopeConfiguration.UsedDevices);
            Assert.Empty(Steps.List(Steps.Widget(host, WidgetType.Channel)).Items);

            host.Choose("PlugEncoderCard");
            Assert.Equal(2, devices.SlowScopeCapabilities.MaxSupportedChannels);
            Assert.Equal("ATV320,VW3A3420", host.Brick.ScopeConfiguration.UsedDevices);
            Assert.Single(Steps.List(Steps.Widget(host, WidgetType.Channel)).Items);
            Assert.True(Steps.State(host, ScopeFunctionServiceConstants.ScopeSlowService, "Status.checked"));
        }

        /// <summary>Shows that the trace persistence, HasTrace, the capability queries and ReloadScopeHmi answer from the model.</summary>
        [Fact]
        public void QueriesFollowTheModel()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            host.Brick.Controller.SetTraceDataPersistence(true);
            Assert.True(host.Brick.ScopeConfiguration.IsTraceDataPersisted);
            Assert.True(host.Brick.Controller.ForceTriggerSupported);
            Assert.True(host.Brick.Controller.CaptureSupported);
            Assert.False(host.Brick.Controller.HasTrace);

            Steps.Add(host, dialogs, WidgetType.Channel, "Speed");
            Steps.Acquire(host);
            Assert.True(host.Brick.Controller.HasTrace);

            ((IAttribute)host.ScopeParametersManager.GetElement("MDL#ExtraDataPM|CFG#ScopeConfig|ATB#SelectedScopeType")).ChangeFromString(this, "SlowScope");
            host.Brick.ReloadScopeHmi();
            Assert.Equal(ScopeType.SlowScope, host.Brick.Controller.SelectedScopeType);
            Assert.False(host.Brick.Controller.ForceTriggerSupported);
            Assert.True(Steps.State(host, ScopeFunctionServiceConstants.ScopeSlowService, "Status.checked"));
            Assert.Equal(2, Steps.Row<ComboBox>(Steps.Widget(host, WidgetType.Channel), "Rate").Items.Count);
        }
    }

    /// <summary>The steps the tests take in the scope panel, as the user does.</summary>
    internal static class Steps
    {
        /// <summary>Gets a widget of the scope panel.</summary>
        /// <param name="host">The host.</param>
        /// <param name="widget">The widget type.</param>
        /// <returns>The widget.</returns>
        internal static Control Widget(ScopeHost host, WidgetType widget)
        {
            return ((IScopeView)host.ScopePanel).GetWidget<Control>(widget);
        }

        /// <summary>Adds a parameter with a widget's Add button, the parameter dialog answering the parameter of that id.</summary>
        /// <param name="host">The host.</param>
        /// <param name="dialogs">The dialogs.</param>
        /// <param name="widget">The widget type.</param>
        /// <param name="parameterId">The parameter id.</param>
        internal static void Add(ScopeHost host, AnsweringDialogs dialogs, WidgetType widget, string parameterId)
        {
            Answer(dialogs, parameterId);
            ((IWidgetBase)Widget(host, widget)).AddItem();
        }

        /// <summary>Makes the parameter dialog answer the parameter of that id.</summary>
        /// <param name="dialogs">The dialogs.</param>
        /// <param name="parameterId">The parameter id.</param>
        internal static void Answer(AnsweringDialogs dialogs, string parameterId)
        {
            dialogs.Panels[Constants.DialogPanelSelectParameter] = arguments => new object[] { "OK", Find((TreeNode)arguments[0], parameterId) };
        }

        /// <summary>Gets the parameter list of a widget.</summary>
        /// <param name="widget">The widget.</param>
        /// <returns>The list.</returns>
        internal static ListView List(Control widget)
        {
            return widget.Controls.OfType<ListView>().Single();
        }

        /// <summary>Selects an item of a widget's parameter list (the list keeps a selection once the panel's controls are created, as when shown).</summary>
        /// <param name="host">The host.</param>
        /// <param name="widget">The widget type.</param>
        /// <param name="index">The item index.</param>
        /// <returns>The widget.</returns>
        internal static IWidgetBase Select(ScopeHost host, WidgetType widget, int index)
        {
            host.ScopePanel.CreateControl();
            List(Widget(host, widget)).Items[index].Selected = true;
            return (IWidgetBase)Widget(host, widget);
        }

        /// <summary>Gets the control of a widget's row.</summary>
        /// <typeparam name="T">The control type.</typeparam>
        /// <param name="widget">The widget.</param>
        /// <param name="label">The row's label.</param>
        /// <returns>The control.</returns>
        internal static T Row<T>(Control widget, string label)
            where T : Control
        {
            int index = widget.Controls.IndexOf(widget.Controls.OfType<Label>().Single(l => l.Text == label));
            return (T)widget.Controls[index + 1];
        }

        /// <summary>Finds a control by its type and text among the children of a control.</summary>
        /// <typeparam name="T">The control type.</typeparam>
        /// <param name="parent">The control holding it.</param>
        /// <param name="text">Its text.</param>
        /// <returns>The control, or null.</returns>
        internal static T Find<T>(Control parent, string text)
            where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child is T && child.Text == text ? (T)child : Find<T>(child, text);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>Runs an acquisition with the trace view's Start button.</summary>
        /// <param name="host">The host.</param>
        internal static void Acquire(ScopeHost host)
        {
            Find<Button>(Widget(host, WidgetType.Trace), "Start").PerformClick();
        }

        /// <summary>Reads an attribute of the scope model.</summary>
        /// <param name="host">The host.</param>
        /// <param name="path">The path under MDL#ExtraDataPM.</param>
        /// <returns>The value.</returns>
        internal static string Model(ScopeHost host, string path)
        {
            return ((IAttribute)host.ScopeParametersManager.GetElement("MDL#ExtraDataPM|" + path)).AsString();
        }

        /// <summary>Reads a menu state of a scope function.</summary>
        /// <param name="host">The host.</param>
        /// <param name="function">The function id.</param>
        /// <param name="property">Status.enabled or Status.checked.</param>
        /// <returns>The state.</returns>
        internal static bool State(ScopeHost host, string function, string property)
        {
            return bool.Parse(host.Gui.functionsManagerPort.GetFunctionState(ScopeFunctionServiceConstants.SystemFunctions, function, property));
        }

        private static ParameterInfo Find(TreeNode tree, string parameterId)
        {
            ParameterInfo info = tree.Tag as ParameterInfo;
            if (info != null && info.Path.EndsWith("PRM#" + parameterId, StringComparison.Ordinal))
            {
                return info;
            }

            return tree.Nodes.Cast<TreeNode>().Select(n => Find(n, parameterId)).FirstOrDefault(i => i != null);
        }
    }
}
