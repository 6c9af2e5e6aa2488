namespace ScopeGUI.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using CommissioningHost;

    using ParametersManager.Architecture;
    using ParametersManager.DataAccessLayer;
    using ParametersManager.Valorizations.Attributes;

    using ScopeGUI.Architecture;
    using ScopeGUI.IView;
    using ScopeGUI.View;

    using Xunit;

    /// <summary>Shows the start of the scope, the choice of the scope, the widgets, the device tree changes and the queries.</summary>
    public class StartTests
    {
        /// <summary>Shows that Start reads the device tree, works out the capabilities, hands the controller to the scope panel, fills the views and sets the menu states.</summary>
        [Fact]
        public void StartSetsTheScopeUp()
        {
            ScopeHost host = TestHost.Start(new AnsweringDialogs());

            // The scope panel is the concrete ScopeView, which holds the controller handed to it
            // by Start.
            Assert.Same(host.Brick.Controller, ((ScopeView)host.ScopePanel).ScopeController);
            Assert.Equal("ATV320", host.Brick.ScopeConfiguration.DtmId);
            // UsedDevices joins the drive and its encoder card with a comma, drive first.
            Assert.Equal("ATV320,VW3A3420", host.Brick.ScopeConfiguration.UsedDevices);
            Assert.Equal(ScopeType.FastScope, host.Brick.Controller.SelectedScopeType);
            // The fast scope offers three durations. The slow scope offers two, as checked in the
            // tests below.
            Assert.Equal(3, Steps.Row<ComboBox>(Steps.Widget(host, WidgetType.Channel), "Duration").Items.Count);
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
            // The host is built without Start so a dependency can be removed first.
            ScopeHost host = new ScopeHost(new AnsweringDialogs(), new ScopeView());
            if (withoutDeviceTree)
            {
                host.DeviceTree = null;
            }
            else
            {
                host.ScopeParametersManager = null;
            }

            // Start stops with a NullReferenceException carrying its own message, and no
            // controller is created.
            Assert.Equal(message, Assert.Throws<NullReferenceException>(() => host.Start()).Message);
            Assert.Null(host.Brick.Controller);
        }

        /// <summary>Shows that the slow scope combines the drive and its encoder card: the smaller channel count, the supported lists intersected, the capture data of the card when only the card has it.</summary>
        [Fact]
        public void SlowScopeCombinesTheDriveAndItsEncoderCard()
        {
            ScopeHost host = new ScopeHost(new AnsweringDialogs(), new ScopeView());
            ((IAttribute)host.Devices["VW3A3420"].GetElement("MDL#DeviceParameters|GRP#Scope|GRP#SlowScope|GRP#SlowTrigger|ATB#SupportedTriggerMode")).ChangeFromString(this, "Single");
            ((IAttribute)host.Devices["ATV320"].GetElement("MDL#DeviceParameters|GRP#Scope|GRP#SlowScope|ATB#CaptureDataSupported")).ChangeFromString(this, "false");
            // The device values are changed before Start, because Start works out the
            // capabilities.
            host.Start();

            IDeviceParameterService devices = host.Brick.ServicesManager.GetService<IDeviceParameterService>();
            IDevicesScopeCapabilities slow = devices.SlowScopeCapabilities;
            // The slow scope takes the smaller of the two channel counts.
            Assert.Equal(2, slow.MaxSupportedChannels);
            // Only "Single" is supported by both, since the card's trigger modes were reduced to
            // it.
            Assert.Equal(new[] { "Single" }, slow.SupportedTriggerModes.Select(m => m.Id));
            Assert.Equal(new[] { 10000.0, 100000.0 }, slow.SupportedRates.Select(r => r.Value));
            Assert.Equal(3, slow.MaxSupportedSettings);
            // Capture data counts as supported because the card has it, although the drive's was
            // turned off.
            Assert.True(slow.CaptureDataSupported);
            Assert.Equal(4, slow.MaxSupportedCapturedData);
            // The fast scope is not combined with the card and keeps the drive's four channels and
            // three trigger modes.
            Assert.Equal(4, devices.FastScopeCapabilities.MaxSupportedChannels);
            Assert.Equal(3, devices.FastScopeCapabilities.SupportedTriggerModes.Count);
        }

        /// <summary>Shows that the drive's rate-duration compatibilities are read with their decimal point where the culture writes a comma.</summary>
        [Fact]
        public void CompatibilitiesAreReadUnderACommaCulture()
        {
            ScopeHost host = new ScopeHost(new AnsweringDialogs(), new ScopeView());
            ((IAttribute)host.Devices["ATV320"].GetElement("MDL#DeviceParameters|GRP#Scope|GRP#FastScope|GRP#FastSampling|GRP#FastRateDurationCompatibilities|GRP#Compatibility1|GRP#Rate|ATB#ScopeValue")).ChangeFromString(this, "62.5");
            // Start runs under a culture whose decimal separator is a comma; "62.5" must still
            // read with a decimal point.
            Steps.InCulture("de-DE", host.Start);

            Assert.Equal(62.5, host.Brick.ServicesManager.GetService<IDeviceParameterService>().FastScopeCapabilities.SupportedRdc[0].Rate);
        }

        /// <summary>Shows that choosing the slow scope switches the active capabilities, the widgets and the menu checks, and frees the traces.</summary>
        [Fact]
        public void ChoosingTheSlowScopeSwitchesTheScope()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            Steps.Add(host, dialogs, WidgetType.Channel, "Speed");

            // Choosing the slow scope empties the channel list and frees every trace, so the speed
            // channel added above is gone.
            host.Choose(ScopeFunctionServiceConstants.ScopeSlowService);

            Assert.Equal(ScopeType.SlowScope, host.Brick.Controller.SelectedScopeType);
            Assert.Equal("SlowScope", Steps.Model(host, "CFG#ScopeConfig|ATB#SelectedScopeType"));
            Assert.False(host.Brick.Controller.ForceTriggerSupported);
            Assert.Equal(2, Steps.Row<ComboBox>(Steps.Widget(host, WidgetType.Channel), "Duration").Items.Count);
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
            // A unique temporary folder is used and deleted in the finally block, even when an
            // assert fails.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            try
            {
                // False hides the trigger widget and clears its menu check.
                host.Choose(ScopeFunctionServiceConstants.ScopeTriggerService, false);
                view.SettingPanelWidth = 250;
                Assert.False(view.GetWidget<IWidgetBase>(WidgetType.Trigger).IsVisible);
                Assert.False(Steps.State(host, ScopeFunctionServiceConstants.ScopeTriggerService, "Status.checked"));

                // The path is queued for the save dialog. It is queued again below for the open
                // dialog.
                dialogs.Files.Enqueue(Path.Combine(folder, "Scope.xml"));
                host.Choose(ScopeFunctionServiceConstants.ScopeSaveConfigurationService);
                // Both are changed after the save, so the open must bring back the hidden trigger
                // and the width of 250.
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

        /// <summary>Shows that unplugging and plugging the encoder card (with a sub-device of its own), or removing all the drive's sub-devices, makes the capabilities, the used devices and the views follow.</summary>
        [Fact]
        public void DeviceTreeChangesAreFollowed()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            IDeviceParameterService devices = host.Brick.ServicesManager.GetService<IDeviceParameterService>();
            host.Choose(ScopeFunctionServiceConstants.ScopeSlowService);
            Steps.Add(host, dialogs, WidgetType.Channel, "Speed");
            Steps.Add(host, dialogs, WidgetType.Channel, "Position");
            ParametersManagerPort sensor = new ParametersManagerPort();
            sensor.AddModel(ModelLoader.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "EncoderCard.xml")));
            // The card's sub-device is added under it, and its model joins the used devices.
            host.DeviceTree.GetChild(ScopeHost.EncoderCardId).AddChild("Sensor,VW3A3421", new TreeElement("Sensor,VW3A3421", sensor));
            Assert.Equal("ATV320,VW3A3420,VW3A3421", host.Brick.ScopeConfiguration.UsedDevices);

            // Unplugging drops the card and its sub-device. The slow scope falls back to the
            // drive's four channels, and only the drive's channel is left in the list.
            host.Choose("UnplugEncoderCard");
            Assert.Equal(4, devices.SlowScopeCapabilities.MaxSupportedChannels);
            Assert.Equal("ATV320", host.Brick.ScopeConfiguration.UsedDevices);
            Assert.Equal(new[] { ScopeHost.DriveId }, devices.DeviceParameterTreeCollection.Keys);
            Assert.Single(Steps.List(Steps.Widget(host, WidgetType.Channel)).Items);

            // The drive's channel is recorded; the card's channel is skipped.
            Steps.Acquire(host);
            Assert.Empty(dialogs.Messages);
            Assert.Equal(101, host.Brick.ScopeConfiguration.ChannelLinkList[0].ActiveTraceData.RealData.Count);

            // Plugging the card back brings back its channel and two-channel limit, and the slow
            // scope stays chosen.
            host.Choose("PlugEncoderCard");
            Assert.Equal(2, devices.SlowScopeCapabilities.MaxSupportedChannels);
            Assert.Equal("ATV320,VW3A3420", host.Brick.ScopeConfiguration.UsedDevices);
            Assert.Equal(2, Steps.List(Steps.Widget(host, WidgetType.Channel)).Items.Count);
            Assert.True(Steps.State(host, ScopeFunctionServiceConstants.ScopeSlowService, "Status.checked"));

            // Removing every sub-device leaves the drive alone, as after the unplug.
            host.DeviceTree.RemoveAllChilds();
            Assert.Equal(4, devices.SlowScopeCapabilities.MaxSupportedChannels);
            Assert.Equal("ATV320", host.Brick.ScopeConfiguration.UsedDevices);
            Assert.Single(Steps.List(Steps.Widget(host, WidgetType.Channel)).Items);
        }

        /// <summary>Shows that the trace persistence, HasTrace, the capability queries and ReloadScopeHmi answer from the model.</summary>
        [Fact]
        public void QueriesFollowTheModel()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            // The persistence flag set on the controller is stored in the scope configuration.
            host.Brick.Controller.SetTraceDataPersistence(true);
            Assert.True(host.Brick.ScopeConfiguration.IsTraceDataPersisted);
            Assert.True(host.Brick.Controller.ForceTriggerSupported);
            Assert.True(host.Brick.Controller.CaptureSupported);
            // No trace holds data before an acquisition.
            Assert.False(host.Brick.Controller.HasTrace);

            Steps.Add(host, dialogs, WidgetType.Channel, "Speed");
            Steps.Acquire(host);
            Assert.True(host.Brick.Controller.HasTrace);

            ((IAttribute)host.ScopeParametersManager.GetElement("MDL#ExtraDataPM|CFG#ScopeConfig|ATB#SelectedScopeType")).ChangeFromString(this, "SlowScope");
            // The scope type is changed in the model directly; the reload must read it back into
            // the controller, menu and widgets.
            host.Brick.ReloadScopeHmi();
            Assert.Equal(ScopeType.SlowScope, host.Brick.Controller.SelectedScopeType);
            Assert.False(host.Brick.Controller.ForceTriggerSupported);
            Assert.True(Steps.State(host, ScopeFunctionServiceConstants.ScopeSlowService, "Status.checked"));
            Assert.Equal(2, Steps.Row<ComboBox>(Steps.Widget(host, WidgetType.Channel), "Duration").Items.Count);
        }
    }
}
