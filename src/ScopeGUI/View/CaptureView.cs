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
                value.View = this;
            }
        }

        /// <inheritdoc />
        public override void AddItem()
        {
            int max = this.captureData.ScopeMaxParameters;
            if (max > 0 && this.Parameters.Items.Count >= max)
            {
                this.Refuse();
                return;
            }

            CaptureDataParameterInfo info = this.ChooseParameter(this.presenter.GetParameterList()) as CaptureDataParameterInfo;
            if (info != null)
            {
                if (!this.presenter.AddParameter(info))
                {
                    this.Refuse();
                }

                this.presenter.ReloadData();
            }
        }

        /// <inheritdoc />
        public override void DeleteItem()
        {
            CaptureDataParameterInfo info = this.SelectedParameter as CaptureDataParameterInfo;
            if (info != null)
            {
                this.presenter.RemoveParameter(info);
                this.presenter.ReloadData();
            }
        }

        /// <inheritdoc />
        public override void EditItem()
        {
            CaptureDataParameterInfo old = this.SelectedParameter as CaptureDataParameterInfo;
            CaptureDataParameterInfo info = old == null ? null : this.ChooseParameter(this.presenter.GetParameterList()) as CaptureDataParameterInfo;
            if (info != null && info != old)
            {
                if (this.presenter.GetParameter(info.Path, info.DeviceName) != null)
                {
                    this.Refuse();
                    return;
                }

                this.presenter.ModifyParameter(old, info);
                this.presenter.ReloadData();
            }
        }

        /// <inheritdoc />
        public void LoadData(ScopeData.CaptureData captureData, IScopeConfiguration iScopeConfiguration)
        {
            this.captureData = captureData;
            this.FillList(this.presenter.GetSelectedParameters(), info => ((CaptureDataParameterInfo)info).CaptureValue);
        }

        #endregion

        /// <inheritdoc />
        internal override void Reload()
        {
            this.presenter.ReloadData();
        }
    }
}
