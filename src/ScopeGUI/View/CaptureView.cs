/*
 * Shows the parameters captured with an acquisition and forwards the user's add, delete and edit
 * actions to a CaptureDataController through the WidgetBase helpers. Assigning the controller
 * wires it both ways. LoadData stores the capture data that AddItem needs for ScopeMaxParameters,
 * then fills the rows from the controller's selected parameters.
 */
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;

namespace ScopeGUI.View
{
    /// <summary>
    /// The capture data widget: the parameters captured with an acquisition.
    /// </summary>
    public class CaptureView : WidgetBase, ICaptureView
    {
        #region Fields

        private CaptureDataController presenter;
        private ScopeData.CaptureData captureData;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureView"/> class.
        /// </summary>
        public CaptureView()
            : base("Capture data", "Parameter", "Device", "Value")
        {
        }

        #region ICaptureView

        /// <inheritdoc />
        public CaptureDataController Presenter
        {
            get
            {
                return this.presenter;
            }

            set
            {
                this.presenter = value;
                // Makes this view the controller's View, so the value must not be null.
                value.View = this;
            }
        }

        /// <inheritdoc />
        public override void AddItem()
        {
            // captureData is set only by LoadData, so LoadData must have run before the user can
            // add an item.
            this.AddChosen<CaptureDataParameterInfo>(this.captureData.ScopeMaxParameters, this.presenter.GetParameterList, this.presenter.GetParameter, this.presenter.AddParameter);
        }

        /// <inheritdoc />
        public override void DeleteItem()
        {
            this.DeleteSelected<CaptureDataParameterInfo>(this.presenter.RemoveParameter);
        }

        /// <inheritdoc />
        public override void EditItem()
        {
            this.EditChosen<CaptureDataParameterInfo>(this.presenter.GetParameterList, this.presenter.GetParameter, this.presenter.ModifyParameter);
        }

        /// <inheritdoc />
        public void LoadData(ScopeData.CaptureData captureData, IScopeConfiguration iScopeConfiguration)
        {
            this.captureData = captureData;
            // The value column shows each entry's CaptureValue, the value stored with the capture,
            // rather than its display value.
            this.FillList(this.presenter.GetSelectedParameters(), info => ((CaptureDataParameterInfo)info).CaptureValue);
        }

        #endregion

        /// <inheritdoc />
        internal override void Reload()
        {
            // Refreshing is left to the controller instead of refilling the rows here.
            this.presenter.ReloadData();
        }
    }
}
