/*
 * Shows the parameters whose values are recorded with the traces, and lets the user type a value
 * for the selected one and write it to the device. Selecting a row reads the parameter's current
 * edit-mode value through the ScopeParameterManagerService, using the attribute named by its scope
 * mapping. The Set button checks and writes that value, then passes the parameter to the presenter
 * and reloads. Add, delete and edit go through the WidgetBase helpers with presenter callbacks.
 * The Presenter setter must run before LoadData or any button, and LoadData before AddItem,
 * because these read the presenter and settingsData.
 */
using System.Drawing;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;

namespace ScopeGUI.View
{
    /// <summary>
    /// The parameter settings widget: the parameters whose values are recorded with the traces, and the value to record,
    /// written to the device through the scope parameter manager service.
    /// </summary>
    public class SettingsView : WidgetBase, ISettingsView
    {
        #region Fields

        private readonly TextBox value;
        private SettingsController presenter;
        private SettingsData settingsData;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsView"/> class.
        /// </summary>
        public SettingsView()
            : base("Parameter settings", "Parameter", "Device", "Value")
        {
            // The text box's background goes back to the window colour when a row is selected or a
            // write succeeds, and turns MistyRose when a value is refused.
            this.value = this.AddRow("Value", new TextBox());
            this.AddRow(string.Empty, NewButton("Set", (s, e) => this.SetValue()));
            // With no row selected, SelectedParameter is null and the previous text stays in the
            // box.
            this.Parameters.SelectedIndexChanged += (s, e) =>
            {
                ParameterInfo info = this.SelectedParameter;
                if (info != null)
                {
                    this.value.Text = this.Service.GetEditModeValueOfEditionAttribute(EditAttribute(info));
                    this.value.BackColor = SystemColors.Window;
                }
            };
        }

        #region ISettingsView

        /// <inheritdoc />
        public SettingsController Presenter
        {
            // Links both ways, so the controller can call back into this view as soon as it is
            // assigned.
            set
            {
                this.presenter = value;
                value.View = this;
            }
        }

        /// <inheritdoc />
        public override void AddItem()
        {
            // settingsData is only set by LoadData, so adding needs a prior load to supply
            // ScopeMaxParameters.
            this.AddChosen<SettingParameterInfo>(this.settingsData.ScopeMaxParameters, this.presenter.GetParameterList, this.presenter.GetParameter, this.presenter.AddParameter);
        }

        /// <inheritdoc />
        public override void DeleteItem()
        {
            this.DeleteSelected<SettingParameterInfo>(this.presenter.RemoveParameter);
        }

        /// <inheritdoc />
        public override void EditItem()
        {
            this.EditChosen<SettingParameterInfo>(this.presenter.GetParameterList, this.presenter.GetParameter, this.presenter.ModifyParameter);
        }

        /// <inheritdoc />
        public void LoadData(SettingsData settingsData, IScopeConfiguration iScopeConfiguration, DeviceScopeAttributeMapping scopeAttribMapping)
        {
            this.settingsData = settingsData;
            this.value.Text = string.Empty;
            // Each row's value column is read from the active scope's settings data, and the cast
            // requires every listed parameter to be a SettingParameterInfo.
            this.FillList(this.presenter.GetSelectedParameters(), info => iScopeConfiguration.ActiveScope.SettingsData.ParameterValue((SettingParameterInfo)info));
        }

        #endregion

        /// <summary>
        /// Looked up from the brick's services manager on every access rather than held in a field.
        /// </summary>
        private ScopeParameterManagerService Service
        {
            get { return this.Brick.ServicesManager.GetService<ScopeParameterManagerService>(); }
        }

        /// <inheritdoc />
        internal override void Reload()
        {
            this.presenter.ReloadData();
        }

        private static IAttribute EditAttribute(ParameterInfo info)
        {
            // Reading and writing both use the attribute whose name the parameter's scope mapping
            // gives in EditParamAttribName.
            return info.Parameter.GetAttribute(info.ScopeMapping.EditParamAttribName);
        }

        /// <summary>
        /// Writes the value typed to the device, when it is in range, and records it.
        /// </summary>
        private void SetValue()
        {
            // Rows that are not SettingParameterInfo, or no selection, make Set do nothing.
            SettingParameterInfo info = this.SelectedParameter as SettingParameterInfo;
            if (info == null)
            {
                return;
            }

            IAttribute attribute = EditAttribute(info);
            // The && short-circuits, so an out-of-range text is never written; written is false if
            // either the range check or the write fails.
            bool written = this.Service.IsValueInRangeOfEditionAttribute(attribute, this.value.Text) && this.Service.WriteEditModeValueOfEditionAttribute(attribute, this.value.Text);
            this.value.BackColor = written ? SystemColors.Window : Color.MistyRose;
            if (written)
            {
                // UserValue is recorded only after the device accepted the value; the presenter
                // then stores the parameter and the list is reloaded.
                info.UserValue = this.value.Text;
                this.presenter.SetParameter(info);
                this.presenter.ReloadData();
            }
        }
    }
}
