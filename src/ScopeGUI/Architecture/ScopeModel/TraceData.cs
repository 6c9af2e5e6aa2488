/*
 * Mirrors one trace parameter of the parameters-manager model as fields the GUI can read and edit.
 * The parameter constructor runs LoadModel, which caches each named attribute, copies its current
 * value, reads the existing points and subscribes to change events. Through those events the
 * points, config description and three settings lists follow the model; the finalizer
 * unsubscribes. Points accumulate in data keyed by x. dyDt and FFT results are derived from data
 * only when TraceDisplayType is set, and Data returns whichever matches the display type.
 * TraceDataUpdated reports only newly added points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    using ParametersManager.Valorizations.Parameters;

	/// <summary>Holds a Trace Information</summary>
    public class TraceData
    {
        #region Fields (38)

        /// <summary>
        /// A fresh GUID per instance, separate from traceId (which comes from the parameter). It is
        /// the id sent in TraceDataUpdateEventArgs.
        /// </summary>
        private readonly string id;
        private readonly IParameter parameter;
        private readonly List<string> parametersSettingsDeviceNamesList = new List<string>();
        private readonly List<string> parametersSettingsPathsList = new List<string>();
        private readonly List<string> parametersSettingsValuesList = new List<string>();
        private readonly ServiceManager servicesManager;
        /// <summary>
        /// Taken only by ReadTracePoints, so concurrent point reads are serialized but other
        /// members do not wait on it.
        /// </summary>
        private readonly object lockObject = new object();
        private string axisLabelX;
        private string axisLabelY;
        private string comments;
        private string configDescription;
        /// <summary>
        /// Raw points as x to y. An x already present is never overwritten, so the first y seen for
        /// an x is kept.
        /// </summary>
        private Dictionary<double, double> data = new Dictionary<double, double>();
        /// <summary>
        /// Recomputed from data only when TraceDisplayType is set to dyDt or FFT. Points added
        /// later do not refresh it until the display type is set again.
        /// </summary>
        private Dictionary<double, double> dyDtData = new Dictionary<double, double>();
        private Dictionary<double, double> fftData = new Dictionary<double, double>();

        private StringAttribute modelComment;
        private StringAttribute modelConfigDescription;
        private StringAttribute modelParameterDeviceName;
        private StringAttribute modelParameterPath;
        private ListOfStringsAttribute modelParametersSettingsDeviceNames;
        private ListOfStringsAttribute modelParametersSettingsPaths;
        private ListOfStringsAttribute modelParametersSettingsValues;
        private CircularQueueOfPairDoubleAttribute modelTrace;
        private UInt32EnumAttribute modelTraceType;
        private StringAttribute modelXAxisLabel;
        private StringAttribute modelYAxisLabel;
        private string parameterDeviceName;
        private string parameterPath;
        private string parametersSettingsDeviceNames;
        private string parametersSettingsPaths;
        private string parametersSettingsValues;
        private string traceId;
        private TraceType type;
        private StringAttribute modelName;
        private string name;
        private TraceDisplayType traceDisplayType;
        private DyDt dyDt;
        private IScopeConfiguration scopeConfiguration;
        private FFT fft;

        #endregion Fields

        #region Constructors (1)

        /// <summary>Initializes a new instance of TraceData</summary>
        public TraceData(ServiceManager servicesManager)
        {
            // This form loads no model, so parameter and every model attribute field stay null.
            // The finalizer returns early in exactly this case.
            this.id = Guid.NewGuid().ToString();
            this.comments = string.Empty;
            this.axisLabelX = string.Empty;
            this.axisLabelY = string.Empty;
            this.servicesManager = servicesManager;
        }

        #endregion Constructors

        /// <summary>Occurs when [ trace data points cleared ].</summary>
        public event EventHandler TraceDataPointsCleared = (e, n) => { };

        /// <summary>Occurs when [ trace data updated ].</summary>
        public event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated = (e, n) => { };

		/// <summary>Initializes a new instance of TraceData</summary>
		/// <param name="parameter">The trace parameter</param>
        public TraceData(IParameter parameter, ServiceManager servicesManager)
        {
			this.servicesManager = servicesManager;
            this.id = Guid.NewGuid().ToString();
            this.parameter = parameter;
            this.comments = string.Empty;
            this.axisLabelX = string.Empty;
            this.axisLabelY = string.Empty;
            // Needs parameter assigned first, since every attribute is read from it.
            LoadModel();
        }

        /// <summary>Detaches the model event handlers.</summary>
        ~TraceData()
        {
            // Only the parameter constructor subscribed handlers, so there is nothing to detach
            // without a parameter.
            if (this.parameter == null)
            {
                return;
            }

            this.ModelTrace.ValueChanged -= this.modelTrace_ValueChanged;
            this.ModelTrace.ValueCleared -= this.modelTrace_ValueCleared;
            this.modelConfigDescription.ValueChanged -= this.modelConfigDescription_ValueChanged;
            this.modelParametersSettingsDeviceNames.ValueChanged -= this.modelParametersSettingsDeviceNames_ValueChanged;
            this.modelParametersSettingsPaths.ValueChanged -= this.modelParametersSettingsPaths_ValueChanged;
            this.modelParametersSettingsValues.ValueChanged -= this.modelParametersSettingsValues_ValueChanged;
        }

        #region Properties (20) 

        public string Id
        {
            get { return this.id; }
        }

        /// <summary>Gets the data.</summary>
        public Dictionary<double, double> Data
        {
            get
            {
                // dyDt and FFT return their derived dictionaries. Every other display type returns
                // the raw points.
                switch (this.traceDisplayType)
                {
                    case TraceDisplayType.dyDt:
                        {
                            return this.dyDtData;
                        }

                    case TraceDisplayType.FFT:
                        {
                            return this.fftData;
                        }

                    default:
                        {
                            return this.data;
                        }
                }
            }
        }

        /// <summary>Gets or sets the data to display without FFT and dyDt applied.</summary>
        /// <value>The real data.</value>
        public Dictionary<double, double> RealData
        {
            get { return this.data; }
            // Copies the given dictionary, so later edits by the caller do not reach this trace. A
            // null value makes the Dictionary constructor throw ArgumentNullException.
            set { this.data = new Dictionary<double, double>(value); }
        }

        /// <summary>Gets or sets the type.</summary>
        public TraceType Type
        {
            get
            {
                return this.type;
            }

            set
            {
                // The model gets the enum name as a string. Switching to Free also wipes the
                // points and metadata through ClearData.
                if (this.type != value)
                {
                    this.type = value;
                    this.modelTraceType.ChangeFromString(this, this.type.ToString());
                    if (this.type == TraceType.Free)
                    {
                        this.ClearData();
                    }
                }
            }
        }

        /// <summary>Gets or sets the comments.</summary>
        /// <value>The comments.</value>
        public string Comments
        {
            get
            {
                return this.comments;
            }
            set
            {
                // Turns a null stored comment into empty so the Equals call below has an instance
                // to run on.
                if (string.IsNullOrEmpty(this.comments))
                {
                    this.comments = string.Empty;
                }

                if (!this.comments.Equals(value))
                {
                    this.comments = value;
                    this.modelComment.Value = this.comments;
                }
            }
        }

        /// <summary>Gets or sets the x axis label.</summary>
        public string AxisLabelX
        {
            get
            {
                return this.axisLabelX;
            }

            set
            {
                // Null and empty are both stored as empty. The attribute is written on every set,
                // even when the value is unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    this.axisLabelX = string.Empty;
                    this.modelXAxisLabel.Value = this.axisLabelX;
                    return;
                }

                this.axisLabelX = value;
                this.modelXAxisLabel.Value = this.axisLabelX;
            }
        }

        /// <summary>Gets or sets the y axis label.</summary>
        public string AxisLabelY
        {
            get
            {
                return this.axisLabelY;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.axisLabelY = string.Empty;
                    this.modelYAxisLabel.Value = this.axisLabelY;
                    return;
                }

                this.axisLabelY = value;
                this.modelYAxisLabel.Value = this.axisLabelY;
            }
        }

        /// <summary>Gets or sets the trace identifier.</summary>
        /// <value>The trace identifier.</value>
        public string TraceId
        {
            get
            {
                return this.traceId;
            }
            set
            {
                this.traceId = value;
            }
        }

        /// <summary>Gets or sets the name of the parameter device.</summary>
        /// <value>The name of the parameter device.</value>
        public string ParameterDeviceName
        {
            get
            {
                return this.parameterDeviceName;
            }
            set
            {
                if (!this.parameterDeviceName.Equals(value))
                {
                    this.parameterDeviceName = value;
                    this.modelParameterDeviceName.Value = this.parameterDeviceName;
                }
            }
        }

        /// <summary>Gets or sets the parameter path.</summary>
        /// <value>The parameter path.</value>
        public string ParameterPath
        {
            get
            {
                return this.parameterPath;
            }
            set
            {
                if (!this.parameterPath.Equals(value))
                {
                    this.parameterPath = value;
                    this.modelParameterPath.Value = this.parameterPath;
                }
            }
        }
        /// <summary>Gets or sets the name.</summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // When the parameter has no "Name" attribute, the set is ignored and name keeps
                // its old value.
                if (this.name != value)
                {
                    if (this.modelName != null)
                    {
                        this.name = value;
                        this.modelName.Value = this.name;
                    }
                }
            }
        }

        /// <summary>Gets or sets the configuration description.</summary>
        /// <value>The configuration description.</value>
        public string ConfigDescription
        {
            get
            {
                return this.configDescription;
            }
            set
            {
                if (this.configDescription != value)
                {
                    this.configDescription = value;
                    this.modelConfigDescription.Value = this.configDescription;
                }
            }
        }

        /// <summary>Gets or sets values of the Parameters that were captured with this trace to the Metadata.</summary>
        /// <value>The parameters settings values.</value>
        public string ParametersSettingsValues
        {
            get
            {
                return this.parametersSettingsValues;
            }
            set
            {
                if (!this.parametersSettingsValues.Equals(value))
                {
                    this.parametersSettingsValues = value;
                    // Only the string and the attribute change here. ParametersSettingsValuesList
                    // is rebuilt solely in modelParametersSettingsValues_ValueChanged.
                    this.modelParametersSettingsValues.ChangeFromString(this, this.parametersSettingsValues);
                }
            }
        }

        /// <summary>Gets or sets the device names of the Parameters that were captured with this trace to the Metadata.</summary>
        /// <value>The parameters settings device names.</value>
        public string ParametersSettingsDeviceNames
        {
            get
            {
                return this.parametersSettingsDeviceNames;
            }
            set
            {
                if (!this.parametersSettingsDeviceNames.Equals(value))
                {
                    this.parametersSettingsDeviceNames = value;
                    this.modelParametersSettingsDeviceNames.ChangeFromString(this, this.parametersSettingsDeviceNames);
                }
            }
        }

        /// <summary>Gets or sets paths of the Parameters that were captured with this trace to the Metadata.</summary>
        /// <value>The parameters settings paths.</value>
        public string ParametersSettingsPaths
        {
            get
            {
                return this.parametersSettingsPaths;
            }
            set
            {
                if (!this.parametersSettingsPaths.Equals(value))
                {
                    this.parametersSettingsPaths = value;
                    this.modelParametersSettingsPaths.ChangeFromString(this, this.parametersSettingsPaths);
                }
            }
        }

        /// <summary>Sets the data string.</summary>
        /// <value>The data string.</value>
        public string DataString
        {
            set
            {
                // Null or empty is ignored. Otherwise the string goes to the trace attribute, and
                // points reach data only through ReadTracePoints when that attribute raises
                // ValueChanged.
                if (!string.IsNullOrEmpty(value))
                {
                    this.modelTrace.ChangeFromString(this, value);
                }
            }
        }

        /// <summary>Gets the parameters settings device names list.</summary>
        /// <value>The parameters settings device names list.</value>
        public List<string> ParametersSettingsDeviceNamesList
        {
            get { return this.parametersSettingsDeviceNamesList; }
        }

        /// <summary>Gets the parameters settings paths list.</summary>
        /// <value>The parameters settings paths list.</value>
        public List<string> ParametersSettingsPathsList
        {
            get { return this.parametersSettingsPathsList; }
        }

        /// <summary>Gets the parameters settings values list.</summary>
        /// <value>The parameters settings values list.</value>
        public List<string> ParametersSettingsValuesList
        {
            get { return this.parametersSettingsValuesList; }
        }
        public TraceDisplayType TraceDisplayType
        {
            get { return this.traceDisplayType; }
            set
            {
                // Stored before the Free check, so Data switches dictionaries even for a Free
                // trace, though nothing is recomputed for it.
                this.traceDisplayType = value;
                if (this.type == ScopeGUI.TraceType.Free)
                {
                    return;
                }

                // Display types other than dyDt and FFT need no computation, because Data then
                // returns the raw points.
                switch (this.traceDisplayType)
                {
                    case TraceDisplayType.dyDt:
                        {
                            this.ApplyDyDt();
                            break;
                        }

                    case TraceDisplayType.FFT:
                        {
                            this.ApplyFFT();
                            break;
                        }
                }
            }
        }


        #endregion Properties 
        #region Methods (6) 

        private void ApplyDyDt()
        {
            if (this.dyDt == null)
            {
                // Created lazily and reused on later calls.
                this.dyDt = new DyDt();
            }

            // Replaces the dictionary reference rather than filling the old one, so a caller still
            // holding the previous Data result keeps stale values.
            this.dyDtData = this.dyDt.CalcDyDt(this.data);
        }

        internal void ApplyFFT()
        {
            // load the scope configuration (FFT setting)
            if (this.scopeConfiguration == null)
            {
                // Fetched from the service manager once and cached for later calls.
                this.scopeConfiguration = this.servicesManager.GetService<IScopeConfiguration>();
            }

            if (this.fft == null)
            {
                this.fft = new FFT(this.scopeConfiguration.FftSetting);
            }
            else
            {
                // The FFT instance is reused, but its setting is reloaded on each call so
                // configuration changes take effect.
                this.fft.FftSetting = this.scopeConfiguration.FftSetting;
            }

            // The sampling rate comes from ConfigDescription, and the result replaces fftData
            // through the out parameter.
            this.fft.CalcFFT(0, 0, 0, this.SamplingRate, this.data, out this.fftData);
        }

        private double SamplingRate
        {
            get
            {
                const double DefaultSamplingRate = 100000;
                double rate = DefaultSamplingRate;
                // For example, "cfg$250000" splits into two parts and gives 250000 / 1000000 =
                // 0.25. "a$b$c" or a string with no '$' returns 100000 unchanged, without the
                // division.
                string[] parsed = this.ConfigDescription.Split('$');
                if (parsed.Length == 2)
                {
                    // TryParse sets rate to 0 on failure, so an unparsable second part yields 0.
                    double.TryParse(parsed[1], out rate);
                    rate /= 1000000;
                }

                return rate;
            }
        }

        /// <summary>Gets the parameter identifier.</summary>
        /// <value>The parameter identifier.</value>
        public string ParameterId
        {
            get
            {
                // Derived from parameterPath on each read, so it follows ParameterPath changes.
                return Utility._GetIdFromModelParameterPath(this.parameterPath);
            }
        }

        public CircularQueueOfPairDoubleAttribute ModelTrace
        {
            get { return this.modelTrace; }
            set { this.modelTrace = value; }
        }

        /// <summary>Clears the data.</summary>
        private void ClearData()
        {
            // Empties the local points and the model queue. It then resets the metadata through
            // the property setters, which write to the model only where each setter's change check
            // allows.
            this.data.Clear();
            this.ModelTrace.Clear(this);
            this.ParameterDeviceName = string.Empty;
            this.ParameterPath = string.Empty;
            this.AxisLabelX = string.Empty;
            this.AxisLabelY = string.Empty;
            IList<string> emptyList = new List<string>();
            // The settings lists go through ChangeFrom with an empty list. The local list copies
            // follow only if the ValueChanged handlers run.
            this.modelParametersSettingsValues.ChangeFrom(this, emptyList);
            this.modelParametersSettingsDeviceNames.ChangeFrom(this, emptyList);
            this.modelParametersSettingsPaths.ChangeFrom(this, emptyList);
            this.Comments = string.Empty;
            this.ConfigDescription = string.Empty;
            // Ignored when the parameter has no "Name" attribute.
            this.Name = string.Empty;
        }

        /// <summary>Loads the model.</summary>
        private void LoadModel()
        {
            this.traceId = this.parameter.Id;
            // Each cast requires the attribute to be of that exact kind, or InvalidCastException
            // is thrown. Only "Name" is null-checked later, so it is the only attribute that may
            // be missing.
            this.modelParameterDeviceName = (StringAttribute)this.parameter.GetAttribute("ParameterDeviceName");
            this.modelParameterPath = (StringAttribute)this.parameter.GetAttribute("ParameterPath");
            this.modelName = (StringAttribute)this.parameter.GetAttribute("Name");
            this.ModelTrace = (CircularQueueOfPairDoubleAttribute)this.parameter.GetAttribute("Trace");
            this.modelTraceType = (UInt32EnumAttribute)this.parameter.GetAttribute("TraceType");
            this.modelComment = (StringAttribute)this.parameter.GetAttribute("Comment");
            this.modelConfigDescription = (StringAttribute)this.parameter.GetAttribute("ConfigDescription");
            this.modelParametersSettingsValues = (ListOfStringsAttribute)this.parameter.GetAttribute("ParametersSettingsValues");
            this.modelParametersSettingsDeviceNames = (ListOfStringsAttribute)this.parameter.GetAttribute("ParametersSettingsDeviceNames");
            this.modelParametersSettingsPaths = (ListOfStringsAttribute)this.parameter.GetAttribute("ParametersSettingsPath");
            this.modelXAxisLabel = (StringAttribute)this.parameter.GetAttribute("UnitXLabel");
            this.modelYAxisLabel = (StringAttribute)this.parameter.GetAttribute("UnitYLabel");

            this.parameterDeviceName = this.modelParameterDeviceName.Value;
            this.parameterPath = this.modelParameterPath.Value;
            if (modelName != null)
            {
                this.name = modelName.Value;
            }

            // Existing points are read before subscribing. This also raises TraceDataUpdated once
            // with all current points.
            this.ReadTracePoints();
            this.ModelTrace.ValueChanged += this.modelTrace_ValueChanged;
            this.ModelTrace.ValueCleared += this.modelTrace_ValueCleared;
            // AsObject must return a boxed uint, because unboxing to any other type throws.
            this.type = (TraceType)(uint)this.modelTraceType.AsObject();
            this.comments = this.modelComment.Value;
            this.configDescription = this.modelConfigDescription.Value;
            this.modelConfigDescription.ValueChanged += this.modelConfigDescription_ValueChanged;
            this.parametersSettingsDeviceNames = this.modelParametersSettingsDeviceNames.AsString();
            this.modelParametersSettingsDeviceNames.ValueChanged += this.modelParametersSettingsDeviceNames_ValueChanged;
            this.parametersSettingsPaths = this.modelParametersSettingsPaths.AsString();
            this.modelParametersSettingsPaths.ValueChanged += this.modelParametersSettingsPaths_ValueChanged;
            this.parametersSettingsValues = this.modelParametersSettingsValues.AsString();
            this.modelParametersSettingsValues.ValueChanged += this.modelParametersSettingsValues_ValueChanged;
            this.axisLabelX = this.modelXAxisLabel.Value;
            this.axisLabelY = this.modelYAxisLabel.Value;
            // The local lists are cleared and refilled so they hold exactly the model's current
            // entries.
            this.parametersSettingsDeviceNamesList.Clear();
            foreach (string deviceName in this.modelParametersSettingsDeviceNames.Value)
            {
                this.parametersSettingsDeviceNamesList.Add(deviceName);
            }

            this.parametersSettingsPathsList.Clear();
            foreach (string path in this.modelParametersSettingsPaths.Value)
            {
                this.parametersSettingsPathsList.Add(path);
            }

            this.parametersSettingsValuesList.Clear();
            foreach (string value in this.modelParametersSettingsValues.Value)
            {
                this.parametersSettingsValuesList.Add(value);
            }
        }

        private void modelParametersSettingsValues_ValueChanged(object sender, IAttribute attribute)
        {
            // The string form and the list copy are refreshed together, so both agree with the
            // attribute. The same pattern is used for device names and paths below.
            this.parametersSettingsValues = this.modelParametersSettingsValues.AsString();
            this.parametersSettingsValuesList.Clear();
            foreach (string value in this.modelParametersSettingsValues.Value)
            {
                this.parametersSettingsValuesList.Add(value);
            }
        }

        private void modelParametersSettingsDeviceNames_ValueChanged(object sender, IAttribute attribute)
        {
            this.parametersSettingsDeviceNames = this.modelParametersSettingsDeviceNames.AsString();
            this.parametersSettingsDeviceNamesList.Clear();
            foreach (string deviceName in this.modelParametersSettingsDeviceNames.Value)
            {
                this.parametersSettingsDeviceNamesList.Add(deviceName);
            }
        }

        private void modelParametersSettingsPaths_ValueChanged(object sender, IAttribute attribute)
        {
            this.parametersSettingsPaths = this.modelParametersSettingsPaths.AsString();
            this.parametersSettingsPathsList.Clear();
            foreach (string path in this.modelParametersSettingsPaths.Value)
            {
                this.parametersSettingsPathsList.Add(path);
            }
        }

        private void modelConfigDescription_ValueChanged(object sender, IAttribute attribute)
        {
            this.configDescription = this.modelConfigDescription.Value;
        }
        #endregion Methods 

        private void modelTrace_ValueChanged(object sender, IAttribute attribute)
        {
            // Only NewPoints are read on each change, and x values already held are skipped.
            this.ReadTracePoints();
        }

        private void modelTrace_ValueCleared(object sender, IAttribute attribute)
        {
            // Local caches are emptied before the event is raised, so handlers see an empty Data.
            this.ClearInternalDataPoints();
            this.TraceDataPointsCleared(this, EventArgs.Empty);
        }

        /// <summary>Reads the trace points.</summary>
        private void ReadTracePoints()
        {
            lock (this.lockObject)
            {
                // Example: with data {1:5}, new points (1,7) and (2,8) leave data as {1:5, 2:8},
                // and the event carries only {2:8}. A repeated x within one batch keeps its first
                // y.
                IList<PairDoubleAttribute> newPoints = this.ModelTrace.NewPoints;
                var dataUpdated = new Dictionary<double, double>(newPoints.Count);
                foreach (PairDoubleAttribute point in newPoints)
                {
                    double x = point.XValue;
                    double y = point.YValue;
                    if (!this.data.ContainsKey(x))
                    {
                        this.data.Add(x, y);
                        dataUpdated.Add(x, y);
                    }
                }

                // Raised even when nothing was new, in which case it carries an empty dictionary.
                // The event is initialised with an empty handler, so it is never null.
                this.TraceDataUpdated(this, new TraceDataUpdateEventArgs(this.id, dataUpdated));
            }
        }

        public void ClearDataPoints()
        {
            // Clears only the model queue. The local dictionaries are emptied by
            // modelTrace_ValueCleared when the attribute raises ValueCleared.
            this.ModelTrace.Clear(this);
        }

        private void ClearInternalDataPoints()
        {
            // The derived dictionaries are cleared too, so Data is empty whatever the display
            // type.
            this.data.Clear();
            this.fftData.Clear();
            this.dyDtData.Clear();            
        }
    }
}
