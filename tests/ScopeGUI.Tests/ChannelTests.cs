/*
 * Each test drives a host started with an AnsweringDialogs queue: it queues the parameter names
 * the dialogs will answer, works the channel view through the Steps helpers, and checks the result
 * as attribute strings read by path from the scope model, as the channel list's rows, as the
 * dialogs' messages or, through a ScopeSession, as pixel counts in the copied trace image. Most
 * tests start their own host; the one that counts pixels uses a ScopeSession, whose working folder
 * receives the image file.
 */
namespace ScopeGUI.Tests
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using CommissioningHost;

    using ScopeGUI.Architecture.ScopeModel;
    using ScopeGUI.Controller;

    using Xunit;

    /// <summary>Shows the channels: their parameters, sampling and display, and the traces they are linked to.</summary>
    public class ChannelTests
    {
        /// <summary>
        /// Path prefix of channel 1's attributes in the scope model; a test appends the attribute
        /// name after "ATB#".
        /// </summary>
        private const string Channel1 = "CFG#FastScope|CFG#FastChannels|PRM#Channel1|ATB#";

        /// <summary>Shows that a parameter added, then changed, in the channel view is stored with its trace link in the scope model, with the sampling and display chosen.</summary>
        [Fact]
        public void ChannelsAreStoredInTheScopeModel()
        {
            // The dialogs are given to the host at start, so that the names queued on them later
            // answer the host's questions.
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            Control view = Steps.Widget(host, WidgetType.Channel);

            // The first parameter lands on channel 1, which the following asserts read.
            Steps.Add(host, dialogs, WidgetType.Channel, "Speed");
            Assert.Equal("ATV320", Steps.Model(host, Channel1 + "ParameterDeviceName"));
            Assert.Equal("MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Speed", Steps.Model(host, Channel1 + "ParameterPath"));
            Assert.Equal("1", Steps.Model(host, "CFG#ScopeTraceChannelLinks|PRM#Channel1|ATB#ActiveTrace"));
            // The link's Trace1 attribute holds the trace's name, which gives the path of that
            // trace's attributes under ScopeTraces.
            string trace = "CFG#ScopeTraces|PRM#" + Steps.Model(host, "CFG#ScopeTraceChannelLinks|PRM#Channel1|ATB#Trace1") + "|ATB#";
            Assert.Equal("Acquired", Steps.Model(host, trace + "TraceType"));
            Assert.Equal("SPD : Motor speed", Steps.List(view).Items.Cast<ListViewItem>().Single().Text);

            // The answer is queued before EditItem, which takes the new parameter from the
            // dialogs.
            Steps.Answer(dialogs, "Current");
            Steps.Select(host, WidgetType.Channel, 0).EditItem();
            // Index 1 is the second rate offered for the current duration; the model stores it as
            // "250", in microseconds, as the 1 ms rate is stored as "1000".
            Steps.Row<ComboBox>(view, "Rate").SelectedIndex = 1;
            Steps.Row<ComboBox>(view, "Display").SelectedItem = TraceDisplayType.FFT;

            Assert.Equal("MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Current", Steps.Model(host, Channel1 + "ParameterPath"));
            // The trace name is read again, so the check covers the trace linked after the edit.
            trace = "CFG#ScopeTraces|PRM#" + Steps.Model(host, "CFG#ScopeTraceChannelLinks|PRM#Channel1|ATB#Trace1") + "|ATB#";
            Assert.Equal("MDL#DeviceParameters|CFG#Main|CFG#Motor|PRM#Current", Steps.Model(host, trace + "ParameterPath"));
            Assert.Equal("250", Steps.Model(host, "CFG#FastScope|PRM#Sampling|ATB#SelectedRate"));
            Assert.Equal(TraceDisplayType.FFT, host.Brick.ScopeConfiguration.ActiveDisplayType);
            // No message means neither the add nor the edit was refused.
            Assert.Empty(dialogs.Messages);
        }

        /// <summary>Shows that the rates offered for each duration are those the drive's rate-duration compatibilities pair with it.</summary>
        [Fact]
        public void RatesOfferedAreThoseCompatibleWithTheDuration()
        {
            ScopeHost host = TestHost.Start(new AnsweringDialogs());
            Control view = Steps.Widget(host, WidgetType.Channel);

            Assert.Equal(
                new[] { "100 µs 250 µs", "250 µs 1 ms", "1 ms" },
                Enumerable.Range(0, 3).Select(i =>
                {
                    // Each duration chosen refills the Rate combo, whose labels are joined into
                    // one string per duration.
                    Steps.Row<ComboBox>(view, "Duration").SelectedIndex = i;
                    return string.Join(" ", Steps.Row<ComboBox>(view, "Rate").Items.Cast<RateDuration>().Select(r => r.Label));
                }));
            // The last duration, index 2, offers only 1 ms, so the selected rate becomes 1000 µs.
            Assert.Equal("1000", Steps.Model(host, "CFG#FastScope|PRM#Sampling|ATB#SelectedRate"));
        }

        /// <summary>Shows that when an edit or a preset fills the channel list again, no row is selected and no trace is drawn bold.</summary>
        [Fact]
        public void TraceSelectionFollowsTheRefilledList()
        {
            // A ScopeSession is used because Pixels saves the trace image into its folder.
            using (ScopeSession session = new ScopeSession())
            {
                Color color = session.AddChannel("Speed").ChannelParamInfo.ChannelColor;
                Steps.Acquire(session.Host);
                Steps.Answer(session.Dialogs, "Current");
                Steps.Select(session.Host, WidgetType.Channel, 0).EditItem();
                Steps.Acquire(session.Host);
                // The edit refilled the list, so no row is selected and this count is the
                // unselected drawing.
                int plain = session.Pixels(color);
                Steps.Select(session.Host, WidgetType.Channel, 0);
                // Selecting row 0 draws its trace bold, so more pixels take the channel's colour.
                Assert.True(session.Pixels(color) > plain);

                // Choosing a preset refills the list again, clearing the selection and the bold
                // drawing.
                Steps.Row<ComboBox>(session.ChannelView, "Preset").SelectedIndex = 0;
                Assert.Empty(Steps.List(session.ChannelView).SelectedItems);
                Assert.Equal(plain, session.Pixels(color));
            }
        }

        /// <summary>Shows that a parameter already on a channel, added or edited, and a fifth channel are refused with a message.</summary>
        [Fact]
        public void DuplicateOrFifthChannelIsRefused()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            // Of the six additions, the second Speed is refused as a duplicate, Current, Torque
            // and DCBusVoltage fill channels 2 to 4, and OutputFrequency is refused because all
            // four channels are taken.
            foreach (string parameter in new[] { "Speed", "Speed", "Current", "Torque", "DCBusVoltage", "OutputFrequency" })
            {
                Steps.Add(host, dialogs, WidgetType.Channel, parameter);
            }

            Steps.Answer(dialogs, "Speed");
            // Row 1 holds Current; editing it to Speed, already on channel 1, gives the third
            // message.
            Steps.Select(host, WidgetType.Channel, 1).EditItem();

            Assert.Equal(new[] { "The parameter is already chosen.", "No channel is free.", "The parameter is already chosen." }, dialogs.Messages);
            Assert.Equal(
                new[] { "Speed", "Current", "Torque", "DCBusVoltage" },
                Enumerable.Range(1, 4).Select(n => Steps.Model(host, "CFG#FastScope|CFG#FastChannels|PRM#Channel" + n + "|ATB#ParameterPath").Split('#').Last()));
        }

        /// <summary>Shows that keep trace gives a channel four traces, which the acquisitions fill in turn.</summary>
        [Fact]
        public void KeepTraceFillsFourTracesInTurn()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            Steps.Add(host, dialogs, WidgetType.Channel, "Speed");
            Steps.Find<CheckBox>(Steps.Widget(host, WidgetType.Trace), c => c.Text == "Keep trace").Checked = true;
            ChannelData channel = host.Brick.ScopeConfiguration.ChannelLinkList[0];
            // Distinct makes sure the four traces are different objects.
            Assert.Equal(4, channel.Traces.Where(t => t != null && t.Type == TraceType.Acquired).Distinct().Count());

            List<int> filled = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                Steps.Acquire(host);
                filled.Add(channel.ActiveTrace);
            }

            // Five acquisitions fill traces 1 to 4, then the fifth wraps back to trace 1.
            Assert.Equal(new[] { 1, 2, 3, 4, 1 }, filled);
            Assert.All(channel.Traces, t => Assert.NotEmpty(t.Data));
        }

        /// <summary>Shows that deleting a channel frees its traces (the four of keep trace) and its channel in the scope model.</summary>
        [Fact]
        public void DeletingAChannelFreesItsTraces()
        {
            AnsweringDialogs dialogs = new AnsweringDialogs();
            ScopeHost host = TestHost.Start(dialogs);
            Steps.Add(host, dialogs, WidgetType.Channel, "Speed");
            Steps.Find<CheckBox>(Steps.Widget(host, WidgetType.Trace), c => c.Text == "Keep trace").Checked = true;
            Steps.Acquire(host);
            // The trace objects are copied into an array before the delete, so they can still be
            // checked once the channel is gone.
            TraceData[] traces = host.Brick.ScopeConfiguration.ChannelLinkList[0].Traces.ToArray();
            Assert.NotEmpty(traces[0].Data);

            Steps.Select(host, WidgetType.Channel, 0).DeleteItem();

            Assert.All(traces, t => Assert.Equal(TraceType.Free, t.Type));
            Assert.Empty(traces[0].Data);
            Assert.Equal(string.Empty, Steps.Model(host, Channel1 + "ParameterPath"));
            Assert.Equal("0", Steps.Model(host, "CFG#ScopeTraceChannelLinks|PRM#Channel1|ATB#ActiveTrace"));
            Assert.Empty(Steps.List(Steps.Widget(host, WidgetType.Channel)).Items);
            // The first freed trace is the one handed out by the next GetFreeTrace call.
            Assert.Same(traces[0], host.Brick.ScopeConfiguration.GetFreeTrace());
        }
    }
}
