/*
 * Mirrors the sampling settings of one scope type (rate, duration and preset rate), which are held
 * as attributes of the Sampling parameter in the ExtraDataPM model. The constructor binds the
 * three attributes once and copies their current values into fields. The getters return these
 * cached copies, and each setter writes a changed value back to the model. No subscription is
 * made, so changes made elsewhere in the model are not read back after construction.
 */
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class SamplingData
    {
        private readonly IParametersManagerPort scopeParameter;
        private readonly ScopeType scopeType;
        private double duration;
        private DoubleAttribute modelDuration;
        private StringAttribute modelPreset;
        private DoubleAttribute modelRate;
        private string preset;
        private double rate;

        public SamplingData(ScopeType scopeType, IParametersManagerPort scopeParameter)
        {
            this.scopeType = scopeType;
            this.scopeParameter = scopeParameter;
            LoadModel();
        }

        public double Duration
        {
            get { return duration;}
            set
            {
                // Only a value that differs reaches the model, and this object is passed as the
                // origin of the change. Doubles are compared exactly. The setter needs LoadModel
                // to have bound the attribute.
                if (duration != value)
                {
                    duration = value;
                    modelDuration.ChangeFrom(this, duration);
                }
            }
        }

        public double Rate
        {
            get { return rate; }
            set 
            {
                if (rate != value)
                {
                    rate = value;
                    modelRate.ChangeFrom(this, rate);
                }
            }
        }

        public string PresetRate
        {
            get { return preset; }
            set
            {
                if (preset != value)
                {
                    preset = value;
                    modelPreset.ChangeFrom(this, preset);
                }
            }
        }

        private void LoadModel()
        {
            IModel extraDataPMModel = scopeParameter.GetModel("ExtraDataPM");
            // Without the ExtraDataPM model or its ScopeConfig configuration, the method returns
            // early. The attributes stay unbound and the fields keep their defaults (0, 0 and
            // null).
            if (extraDataPMModel == null)
                return;

            if (extraDataPMModel.GetConfiguration("ScopeConfig") == null)
                return;

            // The configuration read here is the one named after the scope type, for example
            // "SlowScope" for ScopeType.SlowScope, not ScopeConfig.
            var samplingParameter = extraDataPMModel.GetConfiguration(scopeType.ToString()).GetParameter("Sampling");
            modelRate = (DoubleAttribute)samplingParameter.GetAttribute("SelectedRate");
            modelDuration = (DoubleAttribute)samplingParameter.GetAttribute("SelectedDuration");
            modelPreset = (StringAttribute)samplingParameter.GetAttribute("SelectedPresetRate");
            rate = modelRate.Value;
            duration = modelDuration.Value;
            preset = modelPreset.Value;
        }
    }
}
