/*
 * Presents the acquisition state of a scope as properties backed by attributes of one
 * configuration. LoadModel binds each attribute and copies its value into a field. For run,
 * remaining time, start/stop enable, status and current state, it also subscribes to the
 * attribute's ValueChanged, and each handler refreshes its field and raises the matching plain
 * event. Run and KeepTrace are the only values written to the model. The last-error strings are
 * read live from the model, and WindowPoints is a local setting loaded once.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ScopeAcquisition
    {
        private readonly IConfiguration scopeAcquisitionConfig;
        private bool keepTrace;
        private BooleanAttribute modelKeepTrace;
        private StringAttribute modelLastErrorMessage;
        private StringAttribute modelLastErrorService;
        private DoubleAttribute modelRemainingTime;
        private BooleanAttribute modelRun;
        private Int32EnumAttribute modelScopeStateCurrent;
        private BooleanAttribute modelStartEnable;
        private StringAttribute modelStatus;
        private BooleanAttribute modelStopEnable;
        private double remainingTime;
        private bool run;
        private ScopeStates scopeStateCurrent;
        private bool startEnable;
        private string status;
        private bool stopEnable;

        /// <summary>
        /// Each event starts with an empty delegate, so the handlers can raise it without a null
        /// check.
        /// </summary>
        public event EventHandler RemainingTimeChange = delegate { };
        public event EventHandler StatusChange = delegate { };
        public event EventHandler StartEnableChange = delegate { };
        public event EventHandler StopEnableChange = delegate { };
        public event EventHandler RunChange = delegate { };
        public event EventHandler ScopeStateCurrentChanged = delegate { };

        public ScopeAcquisition(IConfiguration scopeAcquisitionConfig)
        {
            this.scopeAcquisitionConfig = scopeAcquisitionConfig;
            // The 180 default is set before LoadModel so that a WindowPoints attribute found there
            // can override it.
            WindowPoints = 180;
            LoadModel();
        }

        public bool Run
        {
            get { return run; }
            set
            {
                // Field and model are both written on every assignment, with no equality check.
                // This setter raises no event itself; any RunChange comes from the model's
                // ValueChanged.
                run = value;
                modelRun.Value = run;
            }
        }

        public double RemainingTime
        {
            get { return remainingTime; }
        }

        public bool KeepTrace
        {
            get { return keepTrace; }
            set
            {
                // KeepTrace has no ValueChanged subscription, so this field reflects the model
                // only at load time and after writes through this setter.
                keepTrace = value;
                modelKeepTrace.Value = keepTrace;
            }
        }

        public bool StartEnable
        {
            get { return startEnable; }
        }

        public bool StopEnable
        {
            get { return stopEnable; }
        }

        public string Status
        {
            get { return status; }
        }

        public string LastErrorService
        {
            // Unlike the other getters, the error strings are not cached and always return the
            // attribute's current value.
            get { return modelLastErrorService.Value; }
        }

        public string LastErrorMessage
        {
            get { return modelLastErrorMessage.Value; }
        }

        public ScopeStates ScopeStateCurrent
        {
            get { return scopeStateCurrent; }
        }

        public double WindowPoints { get; set; }

        private void LoadModel()
        {
            // Each value is read before its handler is attached, so the field starts from the
            // model's current value. The direct casts throw InvalidCastException if an attribute
            // has another type.
            modelRun = (BooleanAttribute)scopeAcquisitionConfig.GetAttribute("Run");
            run = modelRun.Value;
            modelRun.ValueChanged += modelRun_ValueChanged;

            modelRemainingTime = (DoubleAttribute)scopeAcquisitionConfig.GetAttribute("RemainingRecordingTime");
            remainingTime = modelRemainingTime.Value;
            modelRemainingTime.ValueChanged += modelRemainingTime_ValueChanged;

            modelKeepTrace = (BooleanAttribute)scopeAcquisitionConfig.GetAttribute("KeepTraceActivated");
            keepTrace = modelKeepTrace.Value;

            modelStartEnable = (BooleanAttribute)scopeAcquisitionConfig.GetAttribute("StartEnable");
            startEnable = modelStartEnable.Value;
            modelStartEnable.ValueChanged += modelStartEnable_ValueChanged;

            modelStopEnable = (BooleanAttribute)scopeAcquisitionConfig.GetAttribute("StopEnable");
            stopEnable = modelStopEnable.Value;
            modelStopEnable.ValueChanged += modelStopEnable_ValueChanged;

            modelStatus = (StringAttribute)scopeAcquisitionConfig.GetAttribute("Status");
            status = modelStatus.Value;
            modelStatus.ValueChanged += modelStatus_ValueChanged;

            modelLastErrorMessage = (StringAttribute)scopeAcquisitionConfig.GetAttribute("LastErrorMessage");
            modelLastErrorService = (StringAttribute)scopeAcquisitionConfig.GetAttribute("LastErrorService");

            // ScopeStateCurrent is optional. If the as-cast yields null, the field keeps
            // default(ScopeStates) and ScopeStateCurrentChanged is never raised.
            modelScopeStateCurrent = scopeAcquisitionConfig.GetAttribute("ScopeStateCurrent") as Int32EnumAttribute;
            if (modelScopeStateCurrent != null)
            {
                scopeStateCurrent = (ScopeStates)modelScopeStateCurrent.AsObject();
                modelScopeStateCurrent.ValueChanged += modelScopeStateCurrent_ValueChanged;
            }

            // If this attribute is null, WindowPoints keeps its 180 default.
            var modelWindowPoints = (DoubleAttribute)scopeAcquisitionConfig.GetAttribute("WindowPoints");
            if (modelWindowPoints != null)
            {
                WindowPoints = modelWindowPoints.Value;
            }
        }

        private void modelScopeStateCurrent_ValueChanged(object sender, IAttribute attribute)
        {
            // Converts the handler's attribute argument via AsObject instead of reading a stored
            // field.
            scopeStateCurrent = (ScopeStates)attribute.AsObject();
            ScopeStateCurrentChanged(this, EventArgs.Empty);
        }

        private void modelRun_ValueChanged(object sender, IAttribute attribute)
        {
            // Each handler stores the new value before raising its event, so subscribers that read
            // the property see the updated value.
            run = modelRun.Value;
            RunChange(this, EventArgs.Empty);
        }

        private void modelStatus_ValueChanged(object sender, IAttribute attribute)
        {
            status = modelStatus.Value;
            StatusChange(this, EventArgs.Empty);
        }

        private void modelStopEnable_ValueChanged(object sender, IAttribute attribute)
        {
            stopEnable = modelStopEnable.Value;
            StopEnableChange(this, EventArgs.Empty);
        }

        private void modelStartEnable_ValueChanged(object sender, IAttribute attribute)
        {
            startEnable = modelStartEnable.Value;
            StartEnableChange(this, EventArgs.Empty);
        }

        private void modelRemainingTime_ValueChanged(object sender, IAttribute attribute)
        {
            remainingTime = modelRemainingTime.Value;
            RemainingTimeChange(this, EventArgs.Empty);
        }
    }
}
