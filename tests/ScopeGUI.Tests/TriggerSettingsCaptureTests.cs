/*
 * Tests that start a scope host with its own AnsweringDialogs, drive the trigger, settings and
 * capture-data widgets through their controls, and read the stored values back from the scope
 * model by path. Each test starts a new host, so the tests share no state. A model path joins
 * CFG#, PRM# and ATB# segments with "|", and the constants below are prefixes of those paths.
 * Steps.Add is given the dialogs object together with a parameter name, and Steps.Select returns
 * an object with DeleteItem and EditItem.
 */
namespace ScopeGUI.Tests
{
    using System.Linq;
    using System.Windows.Forms;

    using CommissioningHost;

    using ParametersManager.Valorizations.Attributes;

    using ScopeGUI.Controller;
    using ScopeGUI.ScopeData;

    using Xunit;

    /// <summary>Shows the triggers, the parameter settings and the capture data.</summary>
    public class TriggerSettingsCaptureTests
    {
        /// <summary>
        /// Ends with "|" so that a segment such as "ATB#SelectedDisplay" can be appended directly.
        /// </summary>
        private const string Triggers = "CFG#FastScope|CFG#FastTriggers|";
        /// <summary>
        /// Tests append a condition number and an attribute, so Conditions + "1|ATB#Type" reads
        /// "...|CFG#FastStandardTrigger1|PRM#Condition1|ATB#Type".
        /// </summary>
        private const string Conditions = Triggers + "CFG#FastStandardTriggers|CFG#FastStandardTrigger1|PRM#Condition";

        /// <summary>Shows that a condition added and set in the trigger view (staying selected after Apply, its stored values shown), the delay and the trigger view chosen are stored in the trigger configurations.</summary>
        [Fact]
        public void TriggersAreStoredInTheScopeModel()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            Control view = Steps.Widget(host, WidgetType.Trigger);

            Steps.Add(host, dialogs, WidgetType.Trigger, "Speed");
            // Adding a parameter stores its full model path in condition 1 and marks that
            // condition selected.
            Assert.Equal("MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Speed", Steps.Model(host, Conditions + "1|ATB#ParameterPath"));
            Assert.True(bool.Parse(Steps.Model(host, Conditions + "1|ATB#Selected")));

            // The delay is set before any condition is selected, and its value is checked later in
            // the trigger configuration.
            Steps.Row<ComboBox>(view, "Delay").SelectedIndex = 1;
            // Selecting the first condition (index 0) loads it into the condition rows edited
            // below.
            Steps.Select(host, WidgetType.Trigger, 0);
            Steps.Row<ComboBox>(view, "Condition type").SelectedIndex = 1;
            Steps.Row<ComboBox>(view, "Link with next").SelectedIndex = 1;
            Steps.Row<TextBox>(view, "Level 1").Text = "100";
            // Apply commits the rows, and the next two asserts check that the list keeps index 0
            // selected and the rows still show the applied values.
            Steps.Find<Button>(view, c => c.Text == "Apply").PerformClick();
            Assert.Equal(new[] { 0 }, Steps.List(view).SelectedIndices.Cast<int>());
            Assert.Equal(new[] { "Falling edge", "And", "100" }, new[] { "Condition type", "Link with next", "Level 1" }.Select(l => Steps.Row<Control>(view, l).Text));
            // Unchecking the list item is what clears ATB#Selected, which is asserted false below.
            Steps.List(view).Items[0].Checked = false;

            // Replace swaps the last segment, so the path ends
            // "CFG#FastStandardTrigger1|ATB#SelectedDelay", and delay index 1 is stored as "1000".
            Assert.Equal("1000", Steps.Model(host, Conditions.Replace("PRM#Condition", "ATB#SelectedDelay")));
            // Combo index 1, shown as "Falling edge", is stored as "FallingEdge".
            Assert.Equal("FallingEdge", Steps.Model(host, Conditions + "1|ATB#Type"));
            Assert.Equal("100", Steps.Model(host, Conditions + "1|ATB#Value1"));
            Assert.False(bool.Parse(Steps.Model(host, Conditions + "1|ATB#Selected")));

            // Choosing display index 1 stores "Expert", and the condition list is empty
            // afterwards.
            Steps.Row<ComboBox>(view, "Display").SelectedIndex = 1;
            Assert.Equal("Expert", Steps.Model(host, Triggers + "ATB#SelectedDisplay"));
            Assert.Empty(Steps.List(view).Items);
        }

        /// <summary>Shows that removing a trigger condition shifts the following conditions up, with their links.</summary>
        [Fact]
        public void RemovingAConditionShiftsTheFollowingUp()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            Control view = Steps.Widget(host, WidgetType.Trigger);
            foreach (string parameter in new[] { "Speed", "Current", "DCBusVoltage" })
            {
                Steps.Add(host, dialogs, WidgetType.Trigger, parameter);
            }

            // The second condition (Current) gets the "And" link so the test can follow the link
            // when the first condition is removed.
            Steps.Select(host, WidgetType.Trigger, 1);
            Steps.Row<ComboBox>(view, "Link with next").SelectedIndex = 1;
            Steps.Find<Button>(view, c => c.Text == "Apply").PerformClick();
            Steps.Select(host, WidgetType.Trigger, 0).DeleteItem();

            // Split('#').Last() keeps only the parameter name, and an empty path yields an empty
            // string, so conditions 3 and 4 read "".
            Assert.Equal(
                new[] { "Current", "DCBusVoltage", string.Empty, string.Empty },
                Enumerable.Range(1, 4).Select(n => Steps.Model(host, Conditions + n + "|ATB#ParameterPath").Split('#').Last()));
            // The widget is fetched again so the labels come from the list as it stands after the
            // delete.
            Assert.Equal(new[] { "LCR : Motor current", "ULN : DC bus voltage" }, Steps.List(Steps.Widget(host, WidgetType.Trigger)).Items.Cast<ListViewItem>().Select(i => i.Text));
            // The "And" link moved from condition 2 to condition 1 together with Current.
            Assert.Equal(new[] { "And", string.Empty, string.Empty }, Enumerable.Range(1, 3).Select(n => Steps.Model(host, Conditions + n + "|ATB#LinkWithNextCondition")));
        }

        /// <summary>Shows that a parameter setting is stored in ParametersSetting and written into the traces' settings metadata, and that a value set is written to the device.</summary>
        [Fact]
        public void SettingsAreStoredAndWrittenIntoTheTraces()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            Steps.Add(host, dialogs, WidgetType.Channel, "Speed");
            string trace = "CFG#ScopeTraces|PRM#" + Steps.Model(host, "CFG#ScopeTraceChannelLinks|PRM#Channel1|ATB#Trace1") + "|ATB#";
            const string Path = "MDL#DeviceParameters|CFG#Main|CFG#Control|PRM#AccelerationTime";

            // After the setting is added, its path, device name and values must match between
            // ParametersSetting and the trace attributes.
            Steps.Add(host, dialogs, WidgetType.Settings, "AccelerationTime");
            Assert.Equal(Path, Steps.Model(host, "CFG#FastScope|PRM#ParametersSetting|ATB#ParametersList"));
            Assert.Equal("ATV320", Steps.Model(host, "CFG#FastScope|PRM#ParametersSetting|ATB#ParameterDeviceNamesList"));
            Assert.Equal(Path, Steps.Model(host, trace + "ParametersSettingsPath"));
            Assert.Equal("ATV320", Steps.Model(host, trace + "ParametersSettingsDeviceNames"));
            Assert.Equal(Steps.Model(host, "CFG#FastScope|PRM#ParametersSetting|ATB#ParametersValues"), Steps.Model(host, trace + "ParametersSettingsValues"));

            Control view = Steps.Widget(host, WidgetType.Settings);
            Steps.Select(host, WidgetType.Settings, 0);
            // Typing "5" and pressing Set changes the parameter on the ATV320 device as well as
            // the stored value.
            Steps.Row<TextBox>(view, "Value").Text = "5";
            Steps.Find<Button>(view, c => c.Text == "Set").PerformClick();
            Assert.Equal(5.0, ((IAttribute)host.Devices["ATV320"].GetElement(Path + "|ATB#Value")).AsObject());
            // InvariantCulture keeps the parse independent of the machine's decimal separator.
            Assert.Equal(5.0, double.Parse(Steps.Model(host, "CFG#FastScope|PRM#ParametersSetting|ATB#ParametersValues"), System.Globalization.CultureInfo.InvariantCulture));

            // The value given with the parameter's path and device is the one recorded.
            SettingsController settings = new SettingsController(new SettingsData(host.Brick.ServicesManager), host.Brick.ServicesManager);
            settings.SetParameter(Path, "ATV320", "9");
            Assert.Equal("9", host.Brick.ScopeConfiguration.ActiveScope.SettingsData.ParameterValue(settings.GetParameter(Path, "ATV320")));

            // Deleting the only setting leaves both the list and the trace path as empty strings.
            Steps.Select(host, WidgetType.Settings, 0).DeleteItem();
            Assert.Equal(string.Empty, Steps.Model(host, "CFG#FastScope|PRM#ParametersSetting|ATB#ParametersList"));
            Assert.Equal(string.Empty, Steps.Model(host, trace + "ParametersSettingsPath"));
        }

        /// <summary>Shows that capture data parameters added, changed and removed in the capture view are stored in CaptureData, the list showing their values.</summary>
        [Fact]
        public void CaptureDataIsStoredInTheScopeModel()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            const string Capture = "CFG#FastScope|PRM#CaptureData|ATB#";
            // The capture-data service is chosen before its widget is fetched.
            host.Choose(ScopeFunctionServiceConstants.ScopeCaptureDataService, true);
            // The same ListView instance is read after each step, so its items reflect each
            // change.
            ListView list = Steps.List(Steps.Widget(host, WidgetType.CaptureData));

            Steps.Add(host, dialogs, WidgetType.CaptureData, "Temperature");
            Assert.Equal("MDL#DeviceParameters|CFG#Main|CFG#Drive|PRM#Temperature", Steps.Model(host, Capture + "ParametersList"));
            Assert.Equal("ATV320", Steps.Model(host, Capture + "ParameterDeviceNamesList"));
            Assert.True(bool.Parse(Steps.Model(host, Capture + "CaptureDataEnable")));
            // SubItems[2] is the value column, so the added Temperature shows "45".
            Assert.Equal("45", list.Items[0].SubItems[2].Text);

            // The answer is queued before EditItem so the edit replaces Temperature at index 0
            // with SpeedReference, whose value is "1500".
            Steps.Answer(dialogs, "SpeedReference");
            Steps.Select(host, WidgetType.CaptureData, 0).EditItem();
            Assert.Equal("MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#SpeedReference", Steps.Model(host, Capture + "ParametersList"));
            Assert.Equal("1500", list.Items[0].SubItems[2].Text);

            // Deleting the only entry empties both the stored list and the view.
            Steps.Select(host, WidgetType.CaptureData, 0).DeleteItem();
            Assert.Equal(string.Empty, Steps.Model(host, Capture + "ParametersList"));
            Assert.Empty(list.Items);
        }

        /// <summary>Shows that a parameter setting or a capture data parameter already chosen is refused with a message.</summary>
        /// <param name="widget">The widget.</param>
        /// <param name="parameter">The model parameter holding the list.</param>
        /// <param name="parameterId">The parameter chosen twice.</param>
        [Theory]
        [InlineData(WidgetType.Settings, "ParametersSetting", "AccelerationTime")]
        [InlineData(WidgetType.CaptureData, "CaptureData", "Temperature")]
        public void DuplicateSettingOrCaptureParameterIsRefused(WidgetType widget, string parameter, string parameterId)
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);

            // The same parameter is added twice, and only the second add is refused.
            Steps.Add(host, dialogs, widget, parameterId);
            Steps.Add(host, dialogs, widget, parameterId);

            // Exactly one message is shown, and it is the refusal text.
            Assert.Equal("The parameter is already chosen.", Assert.Single(dialogs.Messages));
            // The stored list is ";"-separated, so a single entry proves the duplicate was not
            // appended.
            Assert.Single(Steps.Model(host, "CFG#FastScope|PRM#" + parameter + "|ATB#ParametersList").Split(';'));
            Assert.Single(Steps.List(Steps.Widget(host, widget)).Items);
        }
    }
}
