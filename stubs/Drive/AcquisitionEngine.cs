// Stand-in for the drive's scope acquisition: a plain stand-in device that answers the scope services ScopeGUI writes into the
// ExtraDataPM model (ScopeServices), records the active scope's channels from the current values of its own parameters
// (the DeviceParameters models of the drive and its sub-devices) into the linked traces, and keeps ScopeAcquisition up to date.
// The acquisition runs in real time on the window's thread: a timer writes the points whose time has come.
namespace Drive
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;

    /// <summary>
    /// Answers the scope services of the ExtraDataPM model. A start records, for each channel of the active scope that names a
    /// device parameter, one point per sampling period from 0 to the duration (x in ms) into the channel's active trace:
    /// y = v + a * sin(2 * pi * 5 * x / D + (n - 1) * pi / 2), D the duration in ms, v the parameter's current Value, a = 2 % of max(|v|, 1),
    /// n the channel number. The points are written as their time comes; channels on a device that is not connected are skipped.
    /// </summary>
    public class AcquisitionEngine
    {
        #region Constants

        private const string ServiceConfigureScope = "SystemConfigureScope";
        private const string ServiceStartAcquisition = "SystemStartAcquisition";
        private const string ServiceStopAcquisition = "SystemStopAcquisition";
        private const string ServiceForceTriggerStart = "SystemForceTriggerStart";
        private const string ServiceForceTriggerStop = "SystemForceTriggerStop";
        private const string ExecuteServiceAsked = "ExecuteServiceAsked";
        private const string ExecutionSucceeded = "ExecutionSucceeded";
        private const string ExecutionFailed = "ExecutionFailed";
        private const int ChannelCount = 4;
        private const double RipplePeriods = 5;
        private const double RippleRatio = 0.02;
        private const int TickInterval = 50;

        #endregion

        #region Fields

        private readonly IModel scopeModel;
        private readonly IDictionary<string, IParametersManagerPort> devices;
        private readonly IConfiguration acquisition;
        private readonly Timer timer = new Timer { Interval = TickInterval };
        private readonly Stopwatch clock = new Stopwatch();
        private List<Tuple<int, IAttribute, CircularQueueOfPairDoubleAttribute>> records;
        private double rate;
        private double duration;
        private int written;
        private bool percent;

        #endregion

        /// <summary>Initializes a new instance of the <see cref="AcquisitionEngine"/> class and subscribes to the scope services.</summary>
        /// <param name="scopeParametersManager">The port holding the ExtraDataPM model.</param>
        /// <param name="devices">Each device's parameters manager (its DeviceParameters model) by device name (ATV320, VW3A3420).</param>
        public AcquisitionEngine(IParametersManagerPort scopeParametersManager, IDictionary<string, IParametersManagerPort> devices)
        {
            this.scopeModel = scopeParametersManager.GetModel("ExtraDataPM");
            this.devices = devices;
            this.acquisition = this.scopeModel.GetConfiguration("ScopeAcquisition");
            IConfiguration services = this.scopeModel.GetConfiguration("ScopeServices");
            foreach (string service in new[] { ServiceConfigureScope, ServiceStartAcquisition, ServiceStopAcquisition, ServiceForceTriggerStart, ServiceForceTriggerStop })
            {
                services.GetAttribute(service).ValueChanged += this.Service_ValueChanged;
            }

            this.timer.Tick += (sender, e) => this.Record();
        }

        #region Services

        private void Service_ValueChanged(object sender, IAttribute attribute)
        {
            if (attribute.AsString() != ExecuteServiceAsked)
            {
                return;
            }

            string error;
            switch (attribute.Id)
            {
                case ServiceStartAcquisition:
                    error = this.Start();
                    break;
                case ServiceStopAcquisition:
                    this.End("STOPPED", "Stopped");
                    error = null;
                    break;
                default:
                    // Configure and force trigger: possible as long as a scope is selected.
                    error = this.ActiveScope() == null ? "No scope type is selected." : null;
                    break;
            }

            if (error != null)
            {
                this.Set("LastErrorService", attribute.Id);
                this.Set("LastErrorMessage", error);
            }

            attribute.ChangeFromString(this, error == null ? ExecutionSucceeded : ExecutionFailed);
        }

        /// <summary>Records the used channels into their active traces.</summary>
        /// <returns>The error message, or null when the acquisition was done.</returns>
        private string Start()
        {
            string scope = this.ActiveScope();
            if (scope == null)
            {
                return "No scope type is selected.";
            }

            IConfiguration scopeConfiguration = this.scopeModel.GetConfiguration(scope);
            IParameter sampling = scopeConfiguration.GetParameter("Sampling");
            this.rate = Convert.ToDouble(sampling.GetAttribute("SelectedRate").AsObject(), CultureInfo.InvariantCulture);
            this.duration = Convert.ToDouble(sampling.GetAttribute("SelectedDuration").AsObject(), CultureInfo.InvariantCulture);
            if (this.rate <= 0 || this.duration < this.rate)
            {
                return string.Format(CultureInfo.InvariantCulture, "The sampling rate ({0} µs) and duration ({1} µs) do not allow an acquisition.", this.rate, this.duration);
            }

            // Check every channel of a connected device before anything changes.
            IConfiguration channels = scopeConfiguration.GetSubConfiguration(scope.Replace("Scope", "Channels"));
            var records = new List<Tuple<int, IAttribute, CircularQueueOfPairDoubleAttribute>>();
            string unit = null;
            for (int n = 1; n <= ChannelCount; n++)
            {
                IParameter channel = channels.GetParameter("Channel" + n);
                string deviceName = channel.GetAttribute("ParameterDeviceName").AsString();
                string path = channel.GetAttribute("ParameterPath").AsString();
                if (string.IsNullOrEmpty(deviceName) || string.IsNullOrEmpty(path))
                {
                    continue;
                }

                IParametersManagerPort device;
                if (!this.devices.TryGetValue(deviceName, out device))
                {
                    continue;
                }

                IAttribute value = (device.GetElement(path) as IParameter)?.GetAttribute("Value");
                if (value == null)
                {
                    return string.Format(CultureInfo.InvariantCulture, "Channel {0}: device {1} has no parameter {2}.", n, deviceName, path);
                }

                CircularQueueOfPairDoubleAttribute trace = this.LinkedTrace(n);
                if (trace == null)
                {
                    return string.Format(CultureInfo.InvariantCulture, "Channel {0} is not linked to a trace.", n);
                }

                records.Add(Tuple.Create(n, value, trace));
                unit = unit ?? (device.GetElement("MDL#DeviceParameters|GRP#Scope|GRP#" + scope + "|ATB#RemainingRecordingTimeType") as IAttribute)?.AsString();
            }

            if (records.Count == 0)
            {
                return "No channel is chosen: choose a parameter to record first.";
            }

            this.Set("StartEnable", "false");
            this.Set("StopEnable", "true");
            this.Set("Run", "true");
            this.percent = unit == "%";
            this.SetRemainingTime(this.duration);
            this.Set("ScopeStateCurrent", "WAITING");
            this.Set("Status", "Waiting for trigger");
            this.Set("ScopeStateCurrent", "TRIGGERING");
            this.Set("Status", "Recording");
            this.records = records;
            this.written = 0;
            records.ForEach(record => record.Item3.Clear(this));
            this.clock.Restart();
            this.timer.Start();
            return null;
        }

        /// <summary>Writes the points whose time has come, counts the remaining time down, and ends the acquisition with its last point.</summary>
        private void Record()
        {
            double elapsed = this.clock.Elapsed.TotalMilliseconds * 1000;
            int count = (int)Math.Floor(this.duration / this.rate) + 1;
            int due = Math.Min(count, (int)Math.Floor(elapsed / this.rate) + 1);
            foreach (var record in this.records)
            {
                double v = Convert.ToDouble(record.Item2.AsObject(), CultureInfo.InvariantCulture);
                double amplitude = RippleRatio * Math.Max(Math.Abs(v), 1);
                double phase = (record.Item1 - 1) * Math.PI / 2;
                record.Item3.Enqueue(this, Enumerable.Range(this.written, due - this.written).Select(i => i * this.rate / 1000).Select(
                    x => new PairDoubleAttribute(x, v + (amplitude * Math.Sin((2 * Math.PI * RipplePeriods * x * 1000 / this.duration) + phase)))));
            }

            this.written = due;
            if (due < count)
            {
                this.SetRemainingTime(Math.Max(0, this.duration - elapsed));
                return;
            }

            this.End("READY", "Acquisition complete");
        }

        /// <summary>Ends the recording, keeping the points recorded so far, and sets the state that allows a new start.</summary>
        /// <param name="state">The ScopeStateCurrent reached.</param>
        /// <param name="status">The status shown.</param>
        private void End(string state, string status)
        {
            this.timer.Stop();
            this.Set("Run", "false");
            this.Set("RemainingRecordingTime", "0");
            this.Set("ScopeStateCurrent", state);
            this.Set("Status", status);
            this.Set("StopEnable", "false");
            this.Set("StartEnable", "true");
        }

        #endregion

        #region Model

        /// <summary>Gets the active scope's configuration id.</summary>
        /// <returns>SlowScope or FastScope; null when no scope is selected.</returns>
        private string ActiveScope()
        {
            string scope = this.scopeModel.GetConfiguration("ScopeConfig").GetAttribute("SelectedScopeType").AsString();
            return scope == "SlowScope" || scope == "FastScope" ? scope : null;
        }

        /// <summary>Gets the Trace attribute of a channel's active trace.</summary>
        /// <param name="channel">The channel number.</param>
        /// <returns>The attribute, or null when the channel has no active trace.</returns>
        private CircularQueueOfPairDoubleAttribute LinkedTrace(int channel)
        {
            IParameter link = this.scopeModel.GetConfiguration("ScopeTraceChannelLinks").GetParameter("Channel" + channel);
            int active = (int)Convert.ToDouble(link.GetAttribute("ActiveTrace").AsObject(), CultureInfo.InvariantCulture);
            string traceId = active >= 1 && active <= 4 ? link.GetAttribute("Trace" + active).AsString() : null;
            IParameter trace = string.IsNullOrEmpty(traceId) ? null : this.scopeModel.GetConfiguration("ScopeTraces").GetParameter(traceId);
            return trace?.GetAttribute("Trace") as CircularQueueOfPairDoubleAttribute;
        }

        /// <summary>Sets the remaining recording time in the unit of the drive's model: % of the duration, or s.</summary>
        /// <param name="left">The time left in µs.</param>
        private void SetRemainingTime(double left)
        {
            this.Set("RemainingRecordingTime", Math.Round(this.percent ? 100 * left / this.duration : left / 1e6, 1).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Changes a ScopeAcquisition attribute.</summary>
        /// <param name="id">The attribute id.</param>
        /// <param name="value">The raw value.</param>
        private void Set(string id, string value)
        {
            this.acquisition.GetAttribute(id).ChangeFromString(this, value);
        }

        #endregion
    }
}
