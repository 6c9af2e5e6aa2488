/*
 * Edits the active trigger of the active scope: which trigger view is shown, its mode, the delay
 * and filter, and the list of conditions. LoadData fills the combos from the configuration's
 * lists, narrowed to what the device supports. It then lists the start trigger's conditions, plus
 * the stop trigger's in start/stop mode, with each row's Name set to "0" or "1" to mark which
 * trigger it belongs to. Selecting a row copies its condition into the editors through
 * ShowCondition, and Apply writes them back. Check boxes, combos and the add, edit and delete
 * actions call the presenter, and most of them then call ReloadData. The Loading flag keeps the
 * handlers from acting while the list and the editors are being filled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;

namespace ScopeGUI.View
{
    /// <summary>
    /// The trigger widget: standard or expert trigger, its mode, delay and filter, and its conditions (checked when enabled)
    /// with their type, levels and link; in start/stop mode, the start and the stop conditions.
    /// </summary>
    public class TriggerView : WidgetBase, ITriggerView
    {
        #region Fields

        /// <summary>
        /// The Display combo's selected Id is parsed as a TriggerType name.
        /// </summary>
        private readonly ComboBox display;
        private readonly ComboBox mode;
        private readonly ComboBox delay;
        private readonly ComboBox filter;
        /// <summary>
        /// These two combos are enabled only in start/stop mode and set the stop trigger's delay
        /// and filter.
        /// </summary>
        private readonly ComboBox stopDelay;
        private readonly ComboBox stopFilter;
        private readonly ComboBox type;
        private readonly TextBox level1;
        private readonly TextBox level2;
        private readonly ComboBox link;
        private TriggerController presenter;
        /// <summary>
        /// Set by LoadData; supplies the supported modes, types, links, delays and filters and the
        /// MultiTriggerSupported flag that AddItem reads.
        /// </summary>
        private ScopeData.TriggerData triggerData;
        private IScopeConfiguration scopeConfiguration;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerView"/> class.
        /// </summary>
        public TriggerView()
            : base("Trigger", "Parameter", "Device", "Condition")
        {
            this.Parameters.CheckBoxes = true;
            this.Parameters.ItemChecked += (s, e) =>
            {
                // Setting Checked on items while LoadData fills the list raises ItemChecked, and
                // without this guard every condition would be sent back to the presenter.
                if (!this.Loading)
                {
                    ((TriggerParameterInfo)e.Item.Tag).Enabled = e.Item.Checked;
                    this.UpdateTrigger(e.Item);
                }
            };
            this.Parameters.SelectedIndexChanged += (s, e) => this.ShowCondition();
            this.display = this.AddCombo("Display", null, (s, e) =>
            {
                // Enum.Parse throws if the Id is not a TriggerType name.
                this.presenter.SetTriggerView((TriggerType)Enum.Parse(typeof(TriggerType), ((EnumDataObject)this.display.SelectedItem).Id));
                this.presenter.ReloadData();
            });
            this.mode = this.AddCombo("Mode", null, (s, e) =>
            {
                this.presenter.SetTriggerMode((EnumDataObject)this.mode.SelectedItem);
                this.presenter.ReloadData();
            });
            // The Delay and Filter combos set the start trigger, the Stop combos the stop trigger,
            // each by the RateDuration's Value.
            this.delay = this.AddCombo("Delay", "Label", (s, e) => this.presenter.SetTriggerDelay(StartStop.Start, ((RateDuration)this.delay.SelectedItem).Value));
            this.filter = this.AddCombo("Filter", "Label", (s, e) => this.presenter.SetTriggerFilter(StartStop.Start, ((RateDuration)this.filter.SelectedItem).Value));
            this.stopDelay = this.AddCombo("Stop delay", "Label", (s, e) => this.presenter.SetTriggerDelay(StartStop.Stop, ((RateDuration)this.stopDelay.SelectedItem).Value));
            this.stopFilter = this.AddCombo("Stop filter", "Label", (s, e) => this.presenter.SetTriggerFilter(StartStop.Stop, ((RateDuration)this.stopFilter.SelectedItem).Value));
            // The type and link combos do nothing on change; their values take effect only when
            // Apply is pressed.
            this.type = this.AddCombo("Condition type", null, (s, e) => { });
            this.level1 = this.AddRow("Level 1", new TextBox());
            this.level2 = this.AddRow("Level 2", new TextBox());
            this.link = this.AddCombo("Link with next", null, (s, e) => { });
            this.AddRow(string.Empty, NewButton("Apply", (s, e) => this.ApplyCondition()));
        }

        #region ITriggerView

        /// <inheritdoc />
        public TriggerController Presenter
        {
            set
            {
                this.presenter = value;
                value.View = this;
            }
        }

        /// <inheritdoc />
        public override void AddItem()
        {
            // Without multi-trigger support, only one condition is allowed outside start/stop
            // mode, and further adds are refused.
            if (!this.triggerData.MultiTriggerSupported && this.Parameters.Items.Count > 0 && !this.IsStartStop)
            {
                this.Refuse();
                return;
            }

            TriggerParameterInfo start = this.NewCondition(this.ChooseParameter(this.presenter.GetParameterList()), null);
            if (start == null)
            {
                return;
            }

            // In start/stop mode, each add asks for a start parameter and then a stop parameter;
            // cancelling either choice adds nothing.
            if (this.IsStartStop)
            {
                TriggerParameterInfo stop = this.NewCondition(this.ChooseParameter(this.presenter.GetParameterList()), null);
                if (stop == null)
                {
                    return;
                }

                this.presenter.AddParameter(start, stop);
            }
            else if (!this.presenter.AddParameter(start))
            {
                this.Refuse();
            }

            // The data is reloaded even when the presenter refused the condition.
            this.presenter.ReloadData();
        }

        /// <inheritdoc />
        public override void DeleteItem()
        {
            TriggerParameterInfo info = this.SelectedParameter as TriggerParameterInfo;
            if (info != null)
            {
                // A row named "1" belongs to the stop trigger; any other row belongs to the start
                // trigger.
                this.presenter.RemoveParameter(info, this.Parameters.SelectedItems[0].Name == "1" ? TriggersList.TriggerStop : TriggersList.TriggerStart);
                this.presenter.ReloadData();
            }
        }

        /// <inheritdoc />
        public override void EditItem()
        {
            TriggerParameterInfo old = this.SelectedParameter as TriggerParameterInfo;
            // Editing replaces the condition with one built from a newly chosen parameter; it
            // keeps the old enabled flag, type and link, but resets both levels to the new
            // parameter's display value.
            TriggerParameterInfo info = old == null ? null : this.NewCondition(this.ChooseParameter(this.presenter.GetParameterList()), old);
            if (info == null)
            {
                return;
            }

            if (this.IsStartStop)
            {
                this.presenter.ModifyParameter(this.Parameters.SelectedItems[0].Name == "1" ? StartStop.Stop : StartStop.Start, old, info);
            }
            else
            {
                this.presenter.ModifyParameter(old, info);
            }

            this.presenter.ReloadData();
        }

        /// <inheritdoc />
        public void LoadData(ScopeData.TriggerData triggerData, IScopeConfiguration iScopeConfiguration)
        {
            this.triggerData = triggerData;
            this.scopeConfiguration = iScopeConfiguration;
            Triggers triggers = iScopeConfiguration.ActiveScope.Triggers;
            StandardExpertTrigger active = triggers.ActiveTrigger;
            this.Loading = true;
            Fill(this.display, iScopeConfiguration.FmkTriggerViewsList, v => v.Id == triggers.SelectedDisplay.ToString());
            // modeFound holds Fill's result for the stored mode and is used after loading to
            // decide whether to push the combo's selection.
            bool modeFound = Fill(this.mode, Supported(iScopeConfiguration.FmkTriggerModeList, triggerData.SupportedModes), m => active.Mode != null && m.Id == active.Mode.Id);
            // TriggerList[0] is the start trigger and TriggerList[1] the stop trigger; both are
            // read in every mode, and each combo preselects the entry whose Value equals the
            // stored one.
            Fill(this.delay, triggerData.SupportedDelays, d => d.Value == active.TriggerList[0].Delay);
            Fill(this.filter, triggerData.SupportedFilters, f => f.Value == active.TriggerList[0].Filter);
            Fill(this.stopDelay, triggerData.SupportedDelays, d => d.Value == active.TriggerList[1].Delay);
            Fill(this.stopFilter, triggerData.SupportedFilters, f => f.Value == active.TriggerList[1].Filter);
            this.stopDelay.Enabled = this.stopFilter.Enabled = this.IsStartStop;
            // No condition type is preselected here; ShowCondition selects the selected row's
            // type.
            Fill(this.type, Supported(iScopeConfiguration.FmkTriggerConditionTypeList, triggerData.SupportedTypes), t => false);
            this.link.Items.Clear();
            // The empty first entry stands for no link; SelectId leaves it selected when a
            // condition has no link.
            this.link.Items.Add(string.Empty);
            this.link.Items.AddRange(Supported(iScopeConfiguration.FmkTriggerMultiConditionLinksList, triggerData.SupportedTriggerConditions).ToArray());
            this.Parameters.Items.Clear();
            // One pass over the start trigger, and a second over the stop trigger in start/stop
            // mode; the pass index becomes the row's Name.
            for (int index = 0; index < (this.IsStartStop ? 2 : 1); index++)
            {
                foreach (TriggerCondition condition in active.TriggerList[index].Conditions)
                {
                    TriggerParameterInfo info = condition.TriggerParameter;
                    if (info != null)
                    {
                        ListViewItem item = this.Parameters.Items.Add(Caption(info));
                        item.Tag = info;
                        item.Name = index.ToString();
                        item.Checked = info.Enabled;
                        item.SubItems.Add(info.DeviceName);
                        // The Condition column shows "Stop: " for stop rows, then the type, the
                        // high and low levels and the link.
                        item.SubItems.Add((index == 1 ? "Stop: " : string.Empty) + info.Type + " " + info.HighLevel + " / " + info.LowLevel + " " + info.ConditionLinkWithNext);
                    }
                }
            }

            this.Loading = false;
            // When Fill returned false and the combo still holds a selection, that mode is pushed
            // to the presenter after loading, so the stored mode matches the one shown.
            if (!modeFound && this.mode.SelectedItem != null)
            {
                this.presenter.SetTriggerMode((EnumDataObject)this.mode.SelectedItem);
            }
        }

        #endregion

        private bool IsStartStop
        {
            get
            {
                EnumDataObject activeMode = this.scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode;
                // Read live from the configuration, so it requires LoadData to have set
                // scopeConfiguration.
                return activeMode != null && activeMode.Id == Constants.TRIGGER_MODE_START_STOP;
            }
        }

        /// <inheritdoc />
        internal override void Reload()
        {
            this.presenter.ReloadData();
        }

        private static List<EnumDataObject> Supported(List<EnumDataObject> all, List<EnumDataObject> supported)
        {
            // An empty supported list means no restriction; otherwise entries of all are kept, in
            // their order, when their Id appears in supported. Example: all A,B,C with supported
            // C,A gives A,C.
            return supported.Count == 0 ? all : all.FindAll(e => supported.Exists(s => s.Id == e.Id));
        }

        private static void SelectId(ComboBox combo, EnumDataObject value)
        {
            // Selects the first item by default, then the item whose Id matches; a null value or
            // no match leaves the first item.
            combo.SelectedIndex = combo.Items.Count > 0 ? 0 : -1;
            foreach (object item in combo.Items)
            {
                if (value != null && item is EnumDataObject && ((EnumDataObject)item).Id == value.Id)
                {
                    combo.SelectedItem = item;
                }
            }
        }

        private TriggerParameterInfo NewCondition(ParameterInfo chosen, TriggerParameterInfo like)
        {
            if (chosen == null)
            {
                return null;
            }

            // A new condition starts with both levels at the chosen parameter's display value.
            TriggerParameterInfo info = new TriggerParameterInfo(chosen.Id, chosen.Parameter, chosen.ScopeMapping);
            info.DeviceName = chosen.DeviceName;
            info.HighLevel = info.LowLevel = chosen.DisplayValue;
            // New conditions are enabled; edited ones keep the old flag.
            info.Enabled = like == null || like.Enabled;
            // Without an earlier condition, the type defaults to the first type offered, or null
            // when none is offered.
            info.Type = like != null ? like.Type : this.type.Items.Count > 0 ? (EnumDataObject)this.type.Items[0] : null;
            info.ConditionLinkWithNext = like == null ? null : like.ConditionLinkWithNext;
            return info;
        }

        private void ShowCondition()
        {
            TriggerParameterInfo info = this.SelectedParameter as TriggerParameterInfo;
            if (info != null)
            {
                this.Loading = true;
                SelectId(this.type, info.Type);
                SelectId(this.link, info.ConditionLinkWithNext);
                this.level1.Text = info.HighLevel;
                this.level2.Text = info.LowLevel;
                this.Loading = false;
            }
        }

        private void ApplyCondition()
        {
            TriggerParameterInfo info = this.SelectedParameter as TriggerParameterInfo;
            if (info != null)
            {
                // The row position is kept so that, after ReloadData, the row at the same position
                // is selected again, which refreshes the editors through ShowCondition.
                int index = this.Parameters.SelectedIndices[0];
                info.Type = this.type.SelectedItem as EnumDataObject;
                info.HighLevel = this.level1.Text;
                info.LowLevel = this.level2.Text;
                // The empty link entry is a string, so the as cast turns it into no link.
                info.ConditionLinkWithNext = this.link.SelectedItem as EnumDataObject;
                this.UpdateTrigger(this.Parameters.SelectedItems[0]);
                this.presenter.ReloadData();
                this.Parameters.Items[index].Selected = true;
            }
        }

        private void UpdateTrigger(ListViewItem item)
        {
            if (this.IsStartStop)
            {
                // In start/stop mode, the row's Name picks the stop or the start trigger.
                this.presenter.UpdateTrigger(item.Name == "1" ? StartStop.Stop : StartStop.Start, (TriggerParameterInfo)item.Tag);
            }
            else
            {
                // Outside start/stop mode, every condition belongs to the start trigger list.
                this.presenter.UpdateTrigger((TriggerParameterInfo)item.Tag, TriggersList.TriggerStart);
            }
        }
    }
}
