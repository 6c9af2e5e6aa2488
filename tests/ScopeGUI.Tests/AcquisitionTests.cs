namespace ScopeGUI.Tests
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using CommissioningHost;

    using ScopeGUI.Architecture;
    using ScopeGUI.Architecture.ScopeModel;
    using ScopeGUI.Controller;
    using ScopeGUI.IView;

    using Xunit;

    /// <summary>Shows that an acquisition records the drive's samples into the channels' traces, as the trace view starts it.</summary>
    public class AcquisitionTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own started host and
        /// folder, and Dispose ends them after that test.
        /// </summary>
        private readonly ScopeSession session = new ScopeSession();

        /// <summary>Ends the session.</summary>
        public void Dispose()
        {
            this.session.Dispose();
        }

        /// <summary>Shows that a channel added in the channel view and the trace view's Start give the drive's samples in its trace and in the picture.</summary>
        [Fact]
        public void StartRecordsTheDriveSamplesInTheChannelTrace()
        {
            ChannelData channel = this.session.AddChannel("Speed");
            Steps.Acquire(this.session.Host);

            // The drive: Speed 1500 rpm with a 2 % ripple of 5 periods over the 10 ms duration, a point every 100 µs.
            TraceData trace = channel.ActiveTraceData;
            // 10 ms at a point every 100 µs gives 100 intervals; both ends count, so 101 points.
            Assert.Equal(101, trace.RealData.Count);
            foreach (var point in trace.RealData)
            {
                // The keys are in ms: 5 periods over 10 ms is a 2 ms period, so sin(2π·t/2) =
                // sin(π·t). The amplitude is 2 % of 1500, so 30. The check holds to 6 decimal
                // places.
                Assert.Equal(1500 + (30 * Math.Sin(Math.PI * point.Key)), point.Value, 6);
            }

            Assert.Contains("Acquisition complete", Steps.Find<Label>(this.session.TraceView, l => l.Text.StartsWith("Status")).Text);
            // A count above zero shows the trace was drawn in the channel's own colour.
            Assert.True(this.session.Pixels(channel.ChannelParamInfo.ChannelColor) > 0);
        }

        /// <summary>Shows that the trace view's Stop ends a slow-scope acquisition as it records, keeping the points recorded so far.</summary>
        [Fact]
        public void StopEndsARunningAcquisition()
        {
            this.session.Choose(ScopeFunctionServiceConstants.ScopeSlowService);
            TraceData trace = this.session.AddChannel("Speed").ActiveTraceData;
            Button start = Steps.Find<Button>(this.session.TraceView, b => b.Text == "Start");
            Button stop = Steps.Find<Button>(this.session.TraceView, b => b.Text == "Stop");
            start.PerformClick();
            Steps.Pump(this.session.Host, 300);
            // While the acquisition runs, only Stop is enabled.
            Assert.True(stop.Enabled);
            Assert.False(start.Enabled);
            stop.PerformClick();

            Assert.Contains("Stopped", Steps.Find<Label>(this.session.TraceView, l => l.Text.StartsWith("Status")).Text);
            // A full acquisition gives 101 points, so at most 100 shows it ended early. At least 1
            // shows the points recorded before Stop were kept.
            Assert.InRange(trace.RealData.Count, 1, 100);
            Assert.True(start.Enabled);
        }

        /// <summary>Shows that a start the drive refuses (no channel chosen) shows the drive's error message.</summary>
        [Fact]
        public void AFailedStartShowsTheDriveErrorMessage()
        {
            // No channel was added in this test, so the drive refuses the start.
            Steps.Acquire(this.session.Host);

            Assert.Contains(this.session.Dialogs.Messages, m => m.Contains("No channel is chosen"));
            // The refused start leaves every trace empty.
            Assert.DoesNotContain(this.session.Configuration.TraceDataList, t => t.RealData.Count > 0);
        }

        /// <summary>Shows that the dy/dt display gives each point the slope to the next point.</summary>
        [Fact]
        public void DyDtDisplayShowsTheSlopeOfTheTrace()
        {
            TraceData trace = this.session.AddChannel("Speed").ActiveTraceData;
            Steps.Acquire(this.session.Host);
            Steps.Find<ComboBox>(this.session.ChannelView, c => c.Items.Contains(TraceDisplayType.dyDt)).SelectedItem = TraceDisplayType.dyDt;

            var points = trace.RealData.OrderBy(p => p.Key).ToList();
            // The last point has no next point, so it gets no slope.
            Assert.Equal(points.Count - 1, trace.Data.Count);
            for (int i = 0; i < points.Count - 1; i++)
            {
                // Each slope is stored under the key of the earlier of its two points.
                Assert.Equal((points[i + 1].Value - points[i].Value) / (points[i + 1].Key - points[i].Key), trace.Data[points[i].Key], 6);
            }
        }

        /// <summary>Shows that the FFT configuration chosen in its dialog recomputes the FFT display with the chosen number of points, starting point and mode, peaking at the drive's ripple.</summary>
        [Fact]
        public void FftConfigurationRecomputesTheDisplayWithTheChosenPoints()
        {
            TraceData trace = this.session.AddChannel("Speed").ActiveTraceData;
            TraceData current = this.session.AddChannel("Current").ActiveTraceData;
            Steps.Row<ComboBox>(this.session.ChannelView, "Preset").SelectedIndex = 1;
            Steps.Acquire(this.session.Host);
            Steps.Find<ComboBox>(this.session.ChannelView, c => c.Items.Contains(TraceDisplayType.FFT)).SelectedItem = TraceDisplayType.FFT;
            Assert.Equal(64, trace.Data.Count);

            FftSettings chosen = new FftSettings(0, 256, FftDisplayMode.Linear);
            // The panel's answer is "OK" with the settings, as if the user had confirmed them in
            // the dialog.
            this.session.Dialogs.Panels[Constants.DialogPanelFftConfiguration] = a => new object[] { "OK", chosen };
            this.session.Choose(ScopeFunctionServiceConstants.ScopeFFTConfigurationService);

            Assert.Equal(chosen, this.session.Configuration.FftSetting);
            // 256 points give 128 values, half the points. That is frequencies 0 to 127 times the
            // spacing.
            Assert.Equal(128, trace.Data.Count);

            // The Long preset samples every 1 ms: the frequencies go by 1 kHz / 256 points; the drive's ripple, 5 periods in 250 ms, peaks alone at 20 Hz.
            Assert.Equal(127 * 1000.0 / 256, trace.Data.Keys.Max(), 6);
            var peak = trace.Data.OrderBy(p => p.Value).Last();
            // The ripple at 20 Hz falls between two frequencies, so the peak must lie within half
            // a spacing of it (1000/512 ≈ 1.95 Hz).
            Assert.InRange(peak.Key, 20 - (1000.0 / 512), 20 + (1000.0 / 512));
            // Only the peak itself passes a tenth of its height.
            Assert.Single(trace.Data.Values, v => v > peak.Value / 10);

            this.session.Dialogs.Panels[Constants.DialogPanelFftConfiguration] = a => new object[] { "OK", new FftSettings(0, 256, FftDisplayMode.Logarithmic) };
            this.session.Choose(ScopeFunctionServiceConstants.ScopeFFTConfigurationService);
            // The logarithmic mode shows 10·log10 of the linear value: a linear 100 gives 20.
            Assert.Equal(10 * Math.Log10(peak.Value), trace.Data[peak.Key], 6);

            // From point 125 on, half the points are left: the ripple's power is about a quarter.
            this.session.Dialogs.Panels[Constants.DialogPanelFftConfiguration] = a => new object[] { "OK", new FftSettings(125, 256, FftDisplayMode.Linear) };
            this.session.Choose(ScopeFunctionServiceConstants.ScopeFFTConfigurationService);
            Assert.InRange(trace.Data[peak.Key] / peak.Value, 0.2, 0.3);

            // The current's small ripple over 1024 points stays below 0 dB: its spectrum is still shown.
            this.session.Dialogs.Panels[Constants.DialogPanelFftConfiguration] = a => new object[] { "OK", new FftSettings(0, 1024, FftDisplayMode.Logarithmic) };
            this.session.Choose(ScopeFunctionServiceConstants.ScopeFFTConfigurationService);
            // 1024 points give 512 values, as 256 gave 128.
            Assert.Equal(512, current.Data.Count);
            Assert.InRange(current.Data.Values.Max(), -20, 0);
        }

        /// <summary>Shows that the FFT configuration is refused when the host does not define its dialog panel.</summary>
        [Fact]
        public void FftConfigurationWithoutItsPanelIsRefused()
        {
            // A fresh session defines no dialog panels, so the FFT configuration has no panel to
            // show.
            Assert.Throws<InvalidOperationException>(() => this.session.Choose(ScopeFunctionServiceConstants.ScopeFFTConfigurationService));
        }

        /// <summary>Shows that an acquired trace carries the parameter settings and the values they had when it was recorded.</summary>
        [Fact]
        public void EachAcquiredTraceCarriesTheParameterSettings()
        {
            TraceData trace = this.session.AddChannel("Speed").ActiveTraceData;
            Steps.Answer(this.session.Dialogs, "AccelerationTime");
            ISettingsView settings = this.session.View.GetWidget<ISettingsView>(WidgetType.Settings);
            settings.AddItem();

            // The value set in the settings view: Mono selects list items once the panel's controls are created, as when shown.
            this.session.Host.ScopePanel.CreateControl();
            Steps.Find<ListView>((Control)settings, l => true).Items[0].Selected = true;
            Steps.Find<TextBox>((Control)settings, t => t.Parent == settings).Text = "7.5";
            Steps.Find<Button>((Control)settings, b => b.Text == "Set").PerformClick();
            Steps.Acquire(this.session.Host);

            Assert.Equal(new[] { "ATV320" }, trace.ParametersSettingsDeviceNamesList);
            // The path joins model, configurations and parameter with '|', in the form the channel
            // lookup matches by its "|PRM#" suffix.
            Assert.Equal(new[] { "MDL#DeviceParameters|CFG#Main|CFG#Control|PRM#AccelerationTime" }, trace.ParametersSettingsPathsList);
            // The value is kept as the text typed in the settings view.
            Assert.Equal(new[] { "7.5" }, trace.ParametersSettingsValuesList);
        }

        /// <summary>Shows that a parameter setting changed with Edit after an acquisition reaches the trace's settings, its list showing the new parameter's value.</summary>
        [Fact]
        public void EditingASettingAfterAnAcquisitionReachesTheTrace()
        {
            TraceData trace = this.session.AddChannel("Speed").ActiveTraceData;
            Steps.Add(this.session.Host, this.session.Dialogs, WidgetType.Settings, "AccelerationTime");
            Steps.Acquire(this.session.Host);
            Steps.Answer(this.session.Dialogs, "SwitchingFrequency");
            Control settings = (Control)Steps.Select(this.session.Host, WidgetType.Settings, 0);
            Steps.Find<Button>(settings, b => b.Text == "Edit").PerformClick();

            Assert.Equal(new[] { "MDL#DeviceParameters|CFG#Main|CFG#Control|PRM#SwitchingFrequency" }, trace.ParametersSettingsPathsList);
            // SubItems[2] is the list's third column, the one that holds the value.
            Assert.Equal("4", Steps.List(settings).Items[0].SubItems[2].Text);
        }
    }

    /// <summary>A started host whose files go to a fresh folder (its working folder too), with the steps the tests share.</summary>
    internal sealed class ScopeSession : IDisposable
    {
        /// <summary>
        /// The working folder at construction, put back in Dispose.
        /// </summary>
        private readonly string previousFolder = Environment.CurrentDirectory;

        /// <summary>Initializes a new instance of the <see cref="ScopeSession"/> class.</summary>
        public ScopeSession()
        {
            this.Folder = Path.Combine(Path.GetTempPath(), "scope-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
            // Files the host writes under a relative name land in this folder, so Dispose deletes
            // them with it.
            Environment.CurrentDirectory = this.Folder;
            // Dialogs is set by its initializer before this body runs, so the host gets it and not
            // null.
            this.Host = TestHost.Start(this.Dialogs);
        }

        /// <summary>Gets the dialogs' answers.</summary>
        public AnsweringDialogs Dialogs { get; } = new AnsweringDialogs();

        /// <summary>Gets the host.</summary>
        public ScopeHost Host { get; }

        /// <summary>Gets the folder of the files.</summary>
        public string Folder { get; }

        /// <summary>Gets the scope panel.</summary>
        public IScopeView View => (IScopeView)this.Host.ScopePanel;

        /// <summary>Gets the trace view.</summary>
        public Control TraceView => (Control)this.View.GetTraceWidget();

        /// <summary>Gets the channel view.</summary>
        public Control ChannelView => (Control)this.View.GetWidget<IChannelView>(WidgetType.Channel);

        /// <summary>Gets the scope model.</summary>
        public IScopeConfiguration Configuration => this.Host.Brick.ScopeConfiguration;

        /// <summary>Adds a drive parameter through the channel view.</summary>
        /// <returns>The channel link that records it.</returns>
        public ChannelData AddChannel(string parameter)
        {
            Steps.Answer(this.Dialogs, parameter);
            this.View.GetWidget<IChannelView>(WidgetType.Channel).AddItem();
            // The "|PRM#" prefix keeps a parameter whose name merely ends the same from matching.
            // First throws if the channel view added no link for the parameter. Links without a
            // parameter are skipped.
            return this.Configuration.ChannelLinkList.First(c => c.ChannelParamInfo != null && c.ChannelParamInfo.Path.EndsWith("|PRM#" + parameter));
        }

        /// <summary>Chooses a host function, its file dialog answering a file of the folder.</summary>
        /// <returns>The file, or null.</returns>
        public string Choose(string function, string fileName = null)
        {
            // With no file name, nothing is queued for the file dialog, and the returned file is
            // null.
            string file = fileName == null ? null : Path.Combine(this.Folder, fileName);
            if (file != null)
            {
                this.Dialogs.Files.Enqueue(file);
            }

            this.Host.Choose(function);
            return file;
        }

        /// <summary>Counts the pixels of a colour in the trace view's picture, copied with the trace image function.</summary>
        /// <returns>The number of pixels.</returns>
        public int Pixels(Color color)
        {
            // A Bitmap read from a file keeps that file locked until it is disposed. The using
            // frees it before Dispose deletes the folder.
            using (Bitmap bitmap = new Bitmap(this.Choose(ScopeFunctionServiceConstants.ScopeCopyTraceImageService, "trace.png")))
            {
                // Index i runs over every pixel: column i % width, row i / width. ToArgb compares
                // alpha too.
                return Enumerable.Range(0, bitmap.Width * bitmap.Height).Count(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb() == color.ToArgb());
            }
        }

        /// <summary>Ends the session and deletes its folder.</summary>
        public void Dispose()
        {
            // Windows cannot delete a folder that is a process's working folder, so it is put back
            // first.
            Environment.CurrentDirectory = this.previousFolder;
            this.Host.ScopePanel.Dispose();
            foreach (string file in Directory.GetFiles(this.Folder))
            {
                // Directory.Delete fails on read-only files, so their attributes are cleared
                // first.
                File.SetAttributes(file, FileAttributes.Normal);
            }

            Directory.Delete(this.Folder, true);
        }

    }
}
