/*
 * Shows the parameters recorded on the scope's channels and the sampling and display choices, and
 * forwards user changes to a ChannelController, which must be set through Presenter before any
 * handler runs. LoadData fills the controls from the channel data and scope configuration while
 * Loading is set, so the combo and check handlers stay quiet, then pushes the chosen duration and
 * rate to the controller. Choosing a duration or preset re-runs LoadData so the rate list is
 * filtered again for the new duration. Add, Edit and Delete end with a reload from the controller;
 * Add, Edit and Comment open host dialog panels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;

namespace ScopeGUI.View
{
    /// <summary>
    /// The channel widget: the parameters recorded on the channels (checked when shown), their colour and comment,
    /// the sampling duration, rate and preset, and the display mode.
    /// </summary>
    public class ChannelView : WidgetBase, IChannelView
    {
        #region Fields

        /// <summary>
        /// The colours given to the channels, by channel index.
        /// </summary>
        internal static readonly Color[] Palette = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Magenta, Color.Teal, Color.Brown, Color.Black };

        private readonly ComboBox color;
        private readonly ComboBox duration;
        private readonly ComboBox rate;
        private readonly ComboBox preset;
        private readonly ComboBox display;
        /// <summary>
        /// Set through Presenter; every handler below dereferences it.
        /// </summary>
        private ChannelController presenter;
        /// <summary>
        /// Kept from the last LoadData so the duration and preset handlers can reload with the same
        /// data.
        /// </summary>
        private ScopeData.ChannelData channelData;
        private IScopeConfiguration scopeConfiguration;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelView"/> class.
        /// </summary>
        public ChannelView()
            : base("Channels", "Parameter", "Device")
        {
            // The checkboxes show whether each channel is enabled; LoadData sets them from
            // ChannelEnabled.
            this.Parameters.CheckBoxes = true;
            this.Parameters.ItemChecked += (s, e) =>
            {
                ParameterInfo info = (ParameterInfo)e.Item.Tag;
                // Ignored during LoadData, where checking items from the stored state would
                // otherwise send that state back to the controller.
                if (!this.Loading)
                {
                    this.presenter.SetChannelEnable(info.Path, info.DeviceName, e.Item.Checked);
                }
            };
            this.Parameters.ItemSelectionChanged += (s, e) =>
            {
                // Not guarded by Loading, so the controller hears every selection change,
                // including those made by SelectTrace.
                ChannelParameterInfo info = (ChannelParameterInfo)e.Item.Tag;
                this.presenter.ChangeTraceSelection(info.Path, info.DeviceName, e.IsSelected);
                if (e.IsSelected)
                {
                    // FindIndex gives -1 for a colour outside Palette, which clears the combo, and
                    // the colour handler then skips because SelectedItem is null; a Red channel
                    // selects index 1. Setting the index fires the colour handler, which sends the
                    // same colour back to the controller.
                    this.color.SelectedIndex = Array.FindIndex(Palette, c => c.ToArgb() == info.ChannelColor.ToArgb());
                }
            };
            this.color = this.AddCombo("Colour", "Name", (s, e) =>
            {
                ParameterInfo info = this.SelectedParameter;
                if (info != null)
                {
                    // SelectedItems[0] exists here because SelectedParameter was not null; the
                    // item's text colour follows the channel colour.
                    this.presenter.SetChannelColor(info.Path, info.DeviceName, (Color)this.color.SelectedItem);
                    this.Parameters.SelectedItems[0].ForeColor = (Color)this.color.SelectedItem;
                }
            });
            // Combo indexes equal Palette indexes, which the selection handler relies on.
            foreach (Color item in Palette)
            {
                this.color.Items.Add(item);
            }

            this.AddRow(string.Empty, NewButton("Comment", (s, e) => this.AddComment()));
            this.duration = this.AddCombo("Duration", "Label", (s, e) =>
            {
                // The chosen duration is sent first, then LoadData re-runs so the rate list is
                // filtered for it and the matching or first rate is selected.
                this.presenter.SetSamplingDuration(((RateDuration)this.duration.SelectedItem).Value);
                this.LoadData(this.channelData, this.scopeConfiguration);
            });
            this.rate = this.AddCombo("Rate", "Label", (s, e) => this.presenter.SetSamplingRate(((RateDuration)this.rate.SelectedItem).Value));
            this.preset = this.AddCombo("Preset", "Label", (s, e) =>
            {
                // A preset sets the rate, then the duration, then the sampling level from its
                // label, and the reload shows the new values in the combos.
                Preset chosen = (Preset)this.preset.SelectedItem;
                this.presenter.SetSamplingRate(chosen.Rate);
                this.presenter.SetSamplingDuration(chosen.Duration);
                this.presenter.SetSamplingLevel(chosen.Label);
                this.LoadData(this.channelData, this.scopeConfiguration);
            });
            this.display = this.AddCombo("Display", null, (s, e) => this.presenter.SetTraceDisplayMode((TraceDisplayType)this.display.SelectedItem));
        }

        #region IChannelView

        /// <inheritdoc />
        public ChannelController Presenter
        {
            set
            {
                this.presenter = value;
                // The back-link lets the controller call this view through IChannelView.
                value.View = this;
            }
        }

        /// <inheritdoc />
        public override void AddItem()
        {
            // ScopeMaxParameters caps the list, 0 meaning no cap; a refused parameter is reported
            // as already chosen or as no free channel.
            this.AddChosen<ChannelParameterInfo>(this.channelData.ScopeMaxParameters, this.presenter.GetParameterList, this.presenter.GetParameter, this.presenter.AddParameter);
        }

        /// <inheritdoc />
        public override void DeleteItem()
        {
            // Only a selected ChannelParameterInfo is removed; RemoveChannel also reloads.
            ChannelParameterInfo info = this.SelectedParameter as ChannelParameterInfo;
            if (info != null)
            {
                this.RemoveChannel(info);
            }
        }

        /// <inheritdoc />
        public override void EditItem()
        {
            this.EditChosen<ChannelParameterInfo>(this.presenter.GetParameterList, this.presenter.GetParameter, this.presenter.ModifyParameter);
        }

        /// <inheritdoc />
        public void LoadData(ScopeData.ChannelData channelData, IScopeConfiguration iScopeConfiguration)
        {
            // Stored for the reloads the duration and preset handlers make.
            this.channelData = channelData;
            this.scopeConfiguration = iScopeConfiguration;
            SamplingData sampling = iScopeConfiguration.ActiveScope.Sampling;
            // Loading stays set until the list and combos are filled, so the selections made below
            // do not call back into the controller.
            this.Loading = true;
            // The stored duration is selected, or the first supported one when it is not listed.
            Fill(this.duration, channelData.SupportedDurations, d => d.Value == sampling.Duration);
            RateDuration chosen = this.duration.SelectedItem as RateDuration;
            // With SupportedRdc empty every rate is offered; otherwise only rates paired with the
            // chosen duration, so pairs (100, 10) and (200, 20) with duration 100 leave rate 10.
            // With pairs present and no duration chosen, no rate is offered.
            Fill(this.rate, channelData.SupportedRates.FindAll(r => channelData.SupportedRdc.Count == 0 || channelData.SupportedRdc.Exists(c => chosen != null && c.Duration == chosen.Value && c.Rate == r.Value)), r => r.Value == sampling.Rate);
            // Fill selects the first preset when none matches; the index is reset so a preset
            // shows only when it is the stored one.
            if (!Fill(this.preset, channelData.SupportedPresetRates, p => p.Label == sampling.PresetRate))
            {
                this.preset.SelectedIndex = -1;
            }

            // No colour shows until a channel is selected.
            this.color.SelectedIndex = -1;
            Fill(this.display, new[] { TraceDisplayType.Time, TraceDisplayType.dyDt, TraceDisplayType.FFT }, t => t == iScopeConfiguration.ActiveDisplayType);
            for (int i = 0; i < iScopeConfiguration.ActiveScope.Channels.Count; i++)
            {
                ChannelInfo channel = iScopeConfiguration.ActiveScope.Channels[i];
                if (channel.ChannelParamInfo != null)
                {
                    // A channel without a colour gets one by index, wrapping after eight: index 9
                    // gives 9 % 8 = 1, Red.
                    if (channel.ChannelParamInfo.ChannelColor.IsEmpty)
                    {
                        this.presenter.SetChannelColor(channel.ChannelParamInfo, Palette[i % Palette.Length]);
                    }

                    // The count check keeps the index inside ChannelLinkList; a link whose
                    // ActiveTrace is 0 has no active trace, so the channel is passed to
                    // AddChannelInfoToTrace.
                    if (i < iScopeConfiguration.ChannelLinkList.Count && iScopeConfiguration.ChannelLinkList[i].ActiveTrace == 0)
                    {
                        this.presenter.AddChannelInfoToTrace(channel);
                    }
                }
            }

            // Rebuilt from the controller after the loop, so the colours and links set above are
            // shown.
            this.FillList(this.presenter.GetSelectedParameters(), null);
            foreach (ListViewItem item in this.Parameters.Items)
            {
                item.Checked = ((ChannelParameterInfo)item.Tag).ChannelEnabled;
                item.ForeColor = ((ChannelParameterInfo)item.Tag).ChannelColor;
                // Each item is reported unselected, matching the freshly filled list where nothing
                // is selected.
                this.presenter.ChangeTraceSelection(((ChannelParameterInfo)item.Tag).Path, ((ChannelParameterInfo)item.Tag).DeviceName, false);
            }

            this.Loading = false;

            // The stored sampling, or the first supported one when none is stored, also sets the trace view's time window.
            if (this.duration.SelectedItem != null)
            {
                this.presenter.SetSamplingDuration(((RateDuration)this.duration.SelectedItem).Value);
            }

            if (this.rate.SelectedItem != null)
            {
                this.presenter.SetSamplingRate(((RateDuration)this.rate.SelectedItem).Value);
            }
        }

        /// <inheritdoc />
        public void RemoveTrace(ChannelParameterInfo channelParameterInfo, string traceId)
        {
            // Only the trace id is passed on.
            this.presenter.RemoveTrace(traceId);
        }

        /// <inheritdoc />
        public void SelectTrace(string path, string deviceName, string traceId)
        {
            // Selects the item with the given path and device and deselects the rest; each change
            // fires the selection handler, so the controller and colour combo follow. The trace id
            // is not used.
            foreach (ListViewItem item in this.Parameters.Items)
            {
                ParameterInfo info = (ParameterInfo)item.Tag;
                item.Selected = info.Path == path && info.DeviceName == deviceName;
            }
        }

        /// <inheritdoc />
        public void ChangeDisplayMode(bool timeDisplayMode)
        {
            // True selects Time, false FFT; dyDt is never chosen here. The display handler then
            // passes the mode to the controller unless LoadData is running.
            this.display.SelectedItem = timeDisplayMode ? TraceDisplayType.Time : TraceDisplayType.FFT;
        }

        /// <inheritdoc />
        public void RemoveChannel(ChannelParameterInfo channelParameterInfo)
        {
            this.presenter.RemoveParameter(channelParameterInfo);
            // Hands over to the controller's ReloadData.
            this.Reload();
        }

        /// <inheritdoc />
        public void UnSelectChannels()
        {
            this.Parameters.SelectedItems.Clear();
        }

        #endregion

        /// <inheritdoc />
        internal override void Reload()
        {
            this.presenter.ReloadData();
        }

        /// <summary>
        /// Lets the user write the comment of the selected channel's trace (the first channel when none is selected).
        /// </summary>
        internal void AddComment()
        {
            // Takes the selected item, else the first item, else nothing when the list is empty.
            ListViewItem item = this.Parameters.SelectedItems.Count > 0 ? this.Parameters.SelectedItems[0] : this.Parameters.Items.Count > 0 ? this.Parameters.Items[0] : null;
            if (item != null)
            {
                ChannelParameterInfo info = (ChannelParameterInfo)item.Tag;
                TraceData trace = this.presenter.GetTraceData(info.Path, info.DeviceName);
                // The panel starts with the trace's comment, or empty text when the channel has no
                // trace; ShowDialog throws when the host lacks the panel and gives null when the
                // user cancels.
                object[] chosen = ShowDialog(this.Brick, Constants.DialogPanelAddComment, trace == null ? string.Empty : trace.Comments);
                if (chosen != null)
                {
                    // The panel's only result is the new comment text.
                    this.presenter.AddComment(info, (string)chosen[0]);
                }
            }
        }
    }
}
