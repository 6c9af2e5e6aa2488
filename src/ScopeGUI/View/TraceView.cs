/*
 * Plots channel traces and imported traces in a double-buffered control with a toolbar of
 * acquisition buttons and a status line. LoadData subscribes to the acquisition's events, clears
 * the view and registers every channel with an active trace and every imported trace. The add and
 * update methods copy trace data into points, keyed by trace id, and each change calls Redraw,
 * which invalidates the control unless a BeginUpdate is pending. OnPaint and SaveImage both call
 * Draw, which fits the axes to all drawable visible points and rebuilds the legend rectangles that
 * OnMouseClick uses to select a trace. UpdateTrace, the string RemoveChannel overload, the
 * per-trace ClearDataPoints, UpdateChannel and the status handler run through OnUi, so their work
 * happens on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;

namespace ScopeGUI.View
{
    /// <summary>
    /// The trace widget: draws the traces of the channels and the imported traces with GDI+ (fitted to their points,
    /// older kept traces of a channel paler), offers start, stop, force trigger and delete, and shows the acquisition status.
    /// </summary>
    public class TraceView : UserControl, ITraceView
    {
        #region Fields

        /// <summary>
        /// Channel traces are keyed by channel id, while imported traces are keyed by trace id.
        /// </summary>
        private readonly Dictionary<string, ChannelData> channels = new Dictionary<string, ChannelData>();
        private readonly Dictionary<string, TraceData> imported = new Dictionary<string, TraceData>();
        /// <summary>
        /// Holds the view's own copy of each trace's points, keyed by trace id; Draw plots a trace
        /// only when it has a non-empty entry here.
        /// </summary>
        private readonly Dictionary<string, Dictionary<double, double>> points = new Dictionary<string, Dictionary<double, double>>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        /// <summary>
        /// Every trace of a channel whose id is in hidden is skipped by Draw, and a channel whose
        /// id is in selected is drawn with a 3-pixel pen.
        /// </summary>
        private readonly HashSet<string> hidden = new HashSet<string>();
        private readonly HashSet<string> selected = new HashSet<string>();
        /// <summary>
        /// Rebuilt on every Draw; each entry pairs a legend rectangle with the channel id and the
        /// trace id, and the channel id is empty for imported traces.
        /// </summary>
        private readonly List<KeyValuePair<RectangleF, string[]>> legend = new List<KeyValuePair<RectangleF, string[]>>();
        private readonly FlowLayoutPanel toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
        private readonly Label status = new Label { Dock = DockStyle.Bottom, Height = 20 };
        private readonly Button start;
        private readonly Button stop;
        private readonly Button force;
        private readonly CheckBox keepTrace = new CheckBox { Text = "Keep trace", AutoSize = true };
        private TraceController presenter;
        private IScopeConfiguration scopeConfiguration;
        private TraceDisplayType displayType;
        /// <summary>
        /// Set by a legend click; the matching trace is drawn bold, and Delete trace acts on it.
        /// </summary>
        private string selectedTrace;
        /// <summary>
        /// The time window is set by SetTraceSampling, with rolling false, or by
        /// SetTraceSamplingWindow, with rolling true, and Draw uses both in Time display.
        /// </summary>
        private double timeWindow;
        private double delay;
        private bool rolling;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; Redraw invalidates only while it is zero.
        /// </summary>
        private int updating;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceView"/> class.
        /// </summary>
        public TraceView()
        {
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
            this.BackColor = Color.White;
            // Start prepares the acquisition before starting it, in that order.
            this.start = WidgetBase.NewButton("Start", (s, e) =>
            {
                this.presenter.PrepareStartDataAcquisition();
                this.presenter.StartDataAcquisition();
            });
            this.stop = WidgetBase.NewButton("Stop", (s, e) => this.presenter.StopDataAcquisition());
            this.force = WidgetBase.NewButton("Force trigger", (s, e) => this.presenter.ForceTrigger());
            this.keepTrace.CheckedChanged += (s, e) =>
            {
                // When LoadData sets the check box from the configuration, the values already
                // match, so nothing is written back.
                if (this.scopeConfiguration.KeepTrace != this.keepTrace.Checked)
                {
                    this.scopeConfiguration.KeepTrace = this.keepTrace.Checked;
                }
            };
            this.toolbar.Controls.AddRange(new Control[]
            {
                this.start, this.stop, this.force,
                WidgetBase.NewButton("Delete trace", (s, e) =>
                {
                    // Does nothing until a trace has been picked in the legend; the selection is
                    // cleared after deletion.
                    if (this.selectedTrace != null)
                    {
                        this.presenter.TraceDeleted(this.selectedTrace);
                        this.selectedTrace = null;
                        this.Redraw();
                    }
                }),
                WidgetBase.NewButton("Delete all", (s, e) => this.presenter.DeleteAllTrace()),
                this.keepTrace,
            });
            this.Controls.Add(this.toolbar);
            this.Controls.Add(this.status);
        }

        #region ITraceView

        /// <inheritdoc />
        public TraceController Presenter
        {
            set
            {
                this.presenter = value;
                value.View = this;
            }
        }

        /// <inheritdoc />
        public TraceDisplayType DisplayType
        {
            get
            {
                return this.displayType;
            }

            set
            {
                this.displayType = value;
                this.Redraw();
            }
        }

        /// <inheritdoc />
        public bool FirstRun { get; set; }

        /// <inheritdoc />
        public void ChangeTraceColor(string channelId, Color channelColor)
        {
            this.colors[channelId] = channelColor;
            this.Redraw();
        }

        /// <inheritdoc />
        public void ChangeTraceSelection(string id, bool isSelected)
        {
            if (isSelected)
            {
                this.selected.Add(id);
            }
            else
            {
                this.selected.Remove(id);
            }

            this.Redraw();
        }

        /// <inheritdoc />
        public void LoadData(IScopeConfiguration iScopeConfiguration)
        {
            EventHandler changed = this.AcquisitionChanged;
            // Removes the handler from both the previous and the new acquisition before adding it,
            // so calling LoadData again with the same configuration, as Reload does, never
            // subscribes twice; the delegates compare equal because they share target and method.
            foreach (ScopeAcquisition acquisition in new[] { this.scopeConfiguration == null ? null : this.scopeConfiguration.Acquisition, iScopeConfiguration.Acquisition })
            {
                if (acquisition != null)
                {
                    acquisition.StatusChange -= changed;
                    acquisition.RemainingTimeChange -= changed;
                    acquisition.StartEnableChange -= changed;
                    acquisition.StopEnableChange -= changed;
                }
            }

            this.scopeConfiguration = iScopeConfiguration;
            iScopeConfiguration.Acquisition.StatusChange += changed;
            iScopeConfiguration.Acquisition.RemainingTimeChange += changed;
            iScopeConfiguration.Acquisition.StartEnableChange += changed;
            iScopeConfiguration.Acquisition.StopEnableChange += changed;
            // Assigns the field rather than the property, so no separate redraw happens here;
            // Clear redraws below.
            this.displayType = iScopeConfiguration.ActiveDisplayType;
            this.keepTrace.Checked = iScopeConfiguration.KeepTrace;
            this.Clear();
            foreach (ChannelData channelData in iScopeConfiguration.ChannelLinkList)
            {
                // Only channels with a nonzero ActiveTrace are shown.
                if (channelData.ActiveTrace != 0)
                {
                    this.AddChannel(channelData);
                }
            }

            foreach (TraceData traceData in iScopeConfiguration.TraceDataList)
            {
                if (traceData.Type == TraceType.Imported)
                {
                    this.AddChannel(traceData);
                }
            }

            // Fills the status line and the button states at once instead of waiting for the first
            // acquisition event.
            this.AcquisitionChanged(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public void AddChannel(ChannelData channelData)
        {
            ChannelParameterInfo info = channelData.ChannelParamInfo;
            // IndexOf gives -1 for a channel missing from the list, which Math.Max turns into 0.
            int index = Math.Max(0, this.scopeConfiguration.ChannelLinkList.IndexOf(channelData));
            this.channels[channelData.Id] = channelData;
            // The channel's own colour wins when set; otherwise the palette entry at its list
            // position is used, wrapping so that position 5 in a 4-colour palette takes entry 1.
            this.colors[channelData.Id] = info != null && !info.ChannelColor.IsEmpty ? info.ChannelColor : ChannelView.Palette[index % ChannelView.Palette.Length];
            // A channel without parameter info is always shown; otherwise its ChannelEnabled flag
            // decides.
            if (info != null && !info.ChannelEnabled)
            {
                this.hidden.Add(channelData.Id);
            }
            else
            {
                this.hidden.Remove(channelData.Id);
            }

            foreach (TraceData traceData in channelData.Traces)
            {
                if (traceData != null)
                {
                    // Null trace slots are skipped, and every other trace's data is copied in
                    // whole, replacing earlier points.
                    this.points[traceData.Id] = new Dictionary<double, double>(traceData.Data);
                }
            }

            this.Redraw();
        }

        /// <inheritdoc />
        public void RemoveChannel(ChannelData channelData)
        {
            // Only the channel and its points are dropped; its colour and hidden flag entries
            // stay.
            this.channels.Remove(channelData.Id);
            foreach (TraceData traceData in channelData.Traces)
            {
                if (traceData != null)
                {
                    this.points.Remove(traceData.Id);
                }
            }

            this.Redraw();
        }

        /// <inheritdoc />
        public void RemoveChannel(string traceId)
        {
            this.OnUi(() =>
            {
                this.imported.Remove(traceId);
                this.points.Remove(traceId);
                this.Redraw();
            });
        }

        /// <inheritdoc />
        public void UpdateTrace(string traceId, Dictionary<double, double> data)
        {
            this.OnUi(() =>
            {
                TraceData traceData = this.scopeConfiguration.GetTraceData(traceId);
                Dictionary<double, double> line;
                // Outside Time display, the incoming data is ignored: the trace is switched to the
                // current display type and its whole data is copied again.
                if (this.displayType != TraceDisplayType.Time && traceData != null)
                {
                    traceData.TraceDisplayType = this.displayType;
                    this.points[traceId] = new Dictionary<double, double>(traceData.Data);
                }
                else
                {
                    // In Time display, or for a trace id the configuration does not know, the new
                    // points are merged in; a point at an existing x overwrites the old value.
                    if (!this.points.TryGetValue(traceId, out line))
                    {
                        this.points[traceId] = line = new Dictionary<double, double>();
                    }

                    foreach (KeyValuePair<double, double> point in data)
                    {
                        line[point.Key] = point.Value;
                    }
                }

                this.Redraw();
            });
        }

        /// <inheritdoc />
        public void ShowTrace(string channelId, bool showTrace)
        {
            if (showTrace)
            {
                this.hidden.Remove(channelId);
            }
            else
            {
                this.hidden.Add(channelId);
            }

            this.Redraw();
        }

        /// <inheritdoc />
        public void UpdateChannel(ChannelData channelData, bool keepTraceActive)
        {
            this.OnUi(() => this.AddChannel(channelData));
        }

        /// <inheritdoc />
        public void AddChannel(TraceData traceData)
        {
            this.imported[traceData.Id] = traceData;
            // Colours of imported traces start at palette offset 4 plus the count after insertion,
            // so the first imported trace takes entry 5 modulo the palette length.
            this.colors[traceData.Id] = ChannelView.Palette[(4 + this.imported.Count) % ChannelView.Palette.Length];
            this.points[traceData.Id] = new Dictionary<double, double>(traceData.Data);
            this.Redraw();
        }

        /// <inheritdoc />
        public void ClearDataPoints()
        {
            // Channels stay registered but draw nothing until new points arrive.
            this.points.Clear();
            this.Redraw();
        }

        /// <inheritdoc />
        public void AutoScale()
        {
            // Draw always fits both axes to the data, so scaling only needs a repaint.
            this.Redraw();
        }

        /// <inheritdoc />
        public void ClearDataPoints(string traceId)
        {
            this.OnUi(() =>
            {
                this.points.Remove(traceId);
                this.Redraw();
            });
        }

        /// <inheritdoc />
        public void SetTraceSampling(double samplingDuration)
        {
            this.timeWindow = samplingDuration;
            this.rolling = false;
            this.Redraw();
        }

        /// <inheritdoc />
        public void SetTraceSamplingWindow(double windowSize, double duration)
        {
            this.timeWindow = windowSize;
            this.rolling = true;
            this.Redraw();
        }

        /// <inheritdoc />
        public void SetTraceDelay(double tDelay)
        {
            this.delay = tDelay;
            this.Redraw();
        }

        /// <inheritdoc />
        public void ResetTraceAge(ChannelData channelData)
        {
            // Trace age is computed in Draw from ActiveTrace, so a repaint is all that is needed
            // here.
            this.Redraw();
        }

        /// <inheritdoc />
        public void UpdateTraceData(string traceId, Dictionary<double, double> data)
        {
            // Replaces the trace's points with a copy of the given data.
            this.points[traceId] = new Dictionary<double, double>(data);
            this.Redraw();
        }

        /// <inheritdoc />
        public void BeginUpdate()
        {
            // Calls must pair with EndUpdate; only the outermost EndUpdate, which brings the count
            // back to zero, actually invalidates.
            this.updating++;
        }

        /// <inheritdoc />
        public void EndUpdate()
        {
            this.updating--;
            this.Redraw();
        }

        #endregion

        /// <summary>
        /// Sets whether the force trigger is offered.
        /// </summary>
        internal bool ForceTriggerEnabled
        {
            set { this.force.Enabled = value; }
        }

        /// <summary>
        /// Reloads the traces from the scope configuration.
        /// </summary>
        internal void Reload()
        {
            // Reloads from the configuration held by the presenter, which also repeats the event
            // subscription safely.
            this.LoadData(this.presenter.ScopeConfiguration);
        }

        /// <summary>
        /// Removes every trace from the view.
        /// </summary>
        internal void Clear()
        {
            this.channels.Clear();
            this.imported.Clear();
            this.points.Clear();
            this.selected.Clear();
            this.selectedTrace = null;
            this.Redraw();
        }

        /// <summary>
        /// Saves the picture of the traces to a PNG file.
        /// </summary>
        internal void SaveImage(string fileName)
        {
            // The bitmap is at least 640×400 even when the control is smaller or hidden, and the
            // whole bitmap is the drawing area, so no toolbar offset applies.
            using (Bitmap bitmap = new Bitmap(Math.Max(this.Width, 640), Math.Max(this.Height, 400)))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                this.Draw(graphics, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                bitmap.Save(fileName, ImageFormat.Png);
            }
        }

        /// <summary>
        /// Draws the traces between the toolbar and the status line.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Draws only in the band between the toolbar's bottom and the status line's top.
            this.Draw(e.Graphics, new Rectangle(0, this.toolbar.Bottom, this.Width, this.status.Top - this.toolbar.Bottom));
        }

        /// <summary>
        /// Selects the trace whose legend was clicked.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Legend rows are stacked without overlap, so at most one entry contains the click
            // point.
            foreach (KeyValuePair<RectangleF, string[]> entry in this.legend)
            {
                if (entry.Key.Contains(e.Location))
                {
                    this.selectedTrace = entry.Value[1];
                    // Tells the presenter the channel id and the trace id; for an imported trace
                    // the channel id is empty.
                    this.presenter.SelectTrace(entry.Value[0], this.selectedTrace);
                    this.Redraw();
                }
            }
        }

        /// <summary>
        /// Points with NaN or infinite values are left out of both scaling and drawing; x values
        /// are not checked.
        /// </summary>
        private static bool Drawable(KeyValuePair<double, double> point)
        {
            return !double.IsNaN(point.Value) && !double.IsInfinity(point.Value);
        }

        private void OnUi(Action action)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the action on the UI thread and returns at once, so the
                // caller does not wait for it.
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void Redraw()
        {
            if (this.updating == 0)
            {
                this.Invalidate();
            }
        }

        private void AcquisitionChanged(object sender, EventArgs e)
        {
            this.OnUi(() =>
            {
                ScopeAcquisition acquisition = this.scopeConfiguration.Acquisition;
                this.status.Text = "Status: " + acquisition.Status + "    Remaining time: " + acquisition.RemainingTime;
                this.start.Enabled = acquisition.StartEnable;
                this.stop.Enabled = acquisition.StopEnable;
            });
        }

        /// <summary>
        /// Draws the grid, the traces fitted to their points, and the legend.
        /// </summary>
        private void Draw(Graphics graphics, Rectangle area)
        {
            // Lines to draw: channel id, trace id, name, colour, bold
            List<object[]> lines = new List<object[]>();
            // Each line to draw is stored as channel id, trace id, legend text, colour and a bold
            // flag, which the casts further down rely on.
            foreach (ChannelData channelData in this.channels.Values)
            {
                // Putting the hidden check in the loop condition skips every trace of a hidden
                // channel.
                for (int i = 0; i < channelData.Traces.Count && !this.hidden.Contains(channelData.Id); i++)
                {
                    TraceData traceData = channelData.Traces[i];
                    if (traceData != null && this.points.ContainsKey(traceData.Id) && this.points[traceData.Id].Count > 0)
                    {
                        // Age counts how many slots a trace lies before the 1-based ActiveTrace
                        // slot, wrapping around; the second modulo keeps it non-negative. Example:
                        // 3 slots with ActiveTrace 1 give i=0 age 0, i=2 age 1, since (1-1-2)%3 =
                        // -2 and (-2+3)%3 = 1.
                        int age = (((channelData.ActiveTrace - 1 - i) % channelData.Traces.Count) + channelData.Traces.Count) % channelData.Traces.Count;
                        string name = (channelData.ChannelParamInfo != null ? WidgetBase.Caption(channelData.ChannelParamInfo) : traceData.Name) + (age > 0 ? " (-" + age + ")" : string.Empty);
                        // Each step of age removes 50 from the alpha, so age 1 gives 205 and shows
                        // as " (-1)" after the name; the line is bold when the channel is selected
                        // or the trace was clicked.
                        lines.Add(new object[] { channelData.Id, traceData.Id, name, Color.FromArgb(255 - (50 * age), this.colors[channelData.Id]), this.selected.Contains(channelData.Id) || traceData.Id == this.selectedTrace });
                    }
                }
            }

            foreach (TraceData traceData in this.imported.Values.Where(t => this.points.ContainsKey(t.Id)))
            {
                // Imported traces use the parameter path when they have no name and are never
                // aged.
                lines.Add(new object[] { string.Empty, traceData.Id, string.IsNullOrEmpty(traceData.Name) ? traceData.ParameterPath : traceData.Name, this.colors[traceData.Id], traceData.Id == this.selectedTrace });
            }

            // Collected once as a list, because it is enumerated several times below.
            IEnumerable<KeyValuePair<double, double>> all = lines.SelectMany(l => this.points[(string)l[1]]).Where(Drawable).ToList();
            double x0 = all.Any() ? all.Min(p => p.Key) : 0;
            // With no drawable point, x spans 0 to the time window, or to 1 when the window is
            // under 1.
            double x1 = all.Any() ? all.Max(p => p.Key) : Math.Max(this.timeWindow, 1);
            if (this.displayType == TraceDisplayType.Time && this.timeWindow > 0)
            {
                // A rolling window shows the last timeWindow ending at the newest x, while a fixed
                // window stretches the right edge to at least x0 plus the window. Example with a
                // window of 10: points from 0 to 12 give 2–12 when rolling; points from 0 to 3
                // give 0–10 when fixed.
                x0 = this.rolling ? Math.Max(x0, x1 - this.timeWindow) : x0;
                x1 = this.rolling ? x1 : Math.Max(x1, x0 + this.timeWindow);
            }

            // The y range is fitted only to the points inside the visible x range.
            all = all.Where(p => p.Key >= x0 && p.Key <= x1).ToList();
            double y0 = all.Any() ? all.Min(p => p.Value) : 0;
            double y1 = all.Any() ? all.Max(p => p.Value) : 1;
            // Adds 5% of the y span on each side, with at least 1e-6, so a flat trace still gets
            // height. Example: y from 2 to 12 gives a margin of 0.5 and a range of 1.5–12.5.
            double margin = Math.Max((y1 - y0) * 0.05, 1e-6);
            y0 -= margin;
            y1 += margin;
            // A single x value would make the span zero, so the right edge is moved one unit past
            // it.
            x1 = x1 > x0 ? x1 : x0 + 1;
            // Leaves 60 pixels on the left for y labels, 10 on top, 15 on the right and 35 below
            // for the x labels and the axis title.
            RectangleF plot = new RectangleF(area.Left + 60, area.Top + 10, area.Width - 75, area.Height - 45);
            this.legend.Clear();
            // The legend is cleared before this early return, so clicks on a too-small control
            // select nothing.
            if (plot.Width <= 0 || plot.Height <= 0)
            {
                return;
            }

            // Five divisions per axis; each of the 6 labels is the linear interpolation of the
            // range at k/5.
            for (int k = 0; k <= 5; k++)
            {
                float x = plot.Left + (plot.Width * k / 5);
                float y = plot.Bottom - (plot.Height * k / 5);
                graphics.DrawLine(Pens.Gainsboro, x, plot.Top, x, plot.Bottom);
                graphics.DrawLine(Pens.Gainsboro, plot.Left, y, plot.Right, y);
                graphics.DrawString((x0 + ((x1 - x0) * k / 5)).ToString("G4"), this.Font, Brushes.Black, x - 12, plot.Bottom + 2);
                graphics.DrawString((y0 + ((y1 - y0) * k / 5)).ToString("G4"), this.Font, Brushes.Black, area.Left + 2, y - 6);
            }

            graphics.DrawRectangle(Pens.Gray, plot.X, plot.Y, plot.Width, plot.Height);
            graphics.DrawString(this.displayType == TraceDisplayType.FFT ? "Frequency (Hz)" : this.displayType == TraceDisplayType.dyDt ? "dy/dt, time (ms)" : "Time (ms)", this.Font, Brushes.Black, plot.Right - 100, plot.Bottom + 16);
            // Clipping keeps the trace lines and the legend inside the plot frame.
            graphics.SetClip(plot);
            // The dashed delay marker appears only in Time display and only when the delay lies
            // strictly inside the visible range.
            if (this.displayType == TraceDisplayType.Time && this.delay > x0 && this.delay < x1)
            {
                using (Pen pen = new Pen(Color.Gray) { DashStyle = DashStyle.Dash })
                {
                    float x = plot.Left + (float)((this.delay - x0) / (x1 - x0) * plot.Width);
                    graphics.DrawLine(pen, x, plot.Top, x, plot.Bottom);
                }
            }

            foreach (object[] line in lines)
            {
                // Points are filtered to the x range, sorted by x so the polyline runs left to
                // right, and mapped to pixels with y inverted because screen y grows downward.
                PointF[] pixels = this.points[(string)line[1]].Where(p => Drawable(p) && p.Key >= x0 && p.Key <= x1).OrderBy(p => p.Key)
                    .Select(p => new PointF(plot.Left + (float)((p.Key - x0) / (x1 - x0) * plot.Width), plot.Bottom - (float)((p.Value - y0) / (y1 - y0) * plot.Height))).ToArray();
                using (Pen pen = new Pen((Color)line[3], (bool)line[4] ? 3 : 1))
                {
                    // DrawLines needs at least two points; a one-point trace gets a legend entry
                    // but no line.
                    if (pixels.Length > 1)
                    {
                        graphics.DrawLines(pen, pixels);
                    }
                }

                // Legend rows are stacked 16 pixels apart at the plot's top right, using the
                // current legend count as the row index, so the legend follows the order of the
                // lines.
                RectangleF entry = new RectangleF(plot.Right - 180, plot.Top + 4 + (16 * this.legend.Count), 176, 15);
                using (Brush brush = new SolidBrush((Color)line[3]))
                {
                    graphics.FillRectangle(brush, entry.X, entry.Y + 4, 10, 8);
                    graphics.DrawString((string)line[2], this.Font, Brushes.Black, entry.X + 14, entry.Y);
                }

                this.legend.Add(new KeyValuePair<RectangleF, string[]>(entry, new[] { (string)line[0], (string)line[1] }));
            }

            graphics.ResetClip();
        }
    }
}
