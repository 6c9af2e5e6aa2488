/*
 * Builds the model for one scope from the parameters manager. The constructor stores the scope
 * type and service manager, then LoadModel reads the "ExtraDataPM" model. Only if that model and
 * its "ScopeConfig" configuration exist does it create the sampling, capture, settings and trigger
 * objects, plus one ChannelInfo per channel parameter. If either lookup returns null, those
 * objects stay null and the channel list stays empty, so callers of the properties must allow for
 * null.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ScopeGUI.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes.Enum;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;

    /// <summary>Holds the scope information model</summary>
    public class ScopeInformation
    {
        #region Fields (7) 

        private CaptureData captureData;
        /// <summary>
        /// LoadModel only appends to this list. It is filled once, from the constructor, with one
        /// entry per channel parameter in configuration order.
        /// </summary>
        private List<ChannelInfo> channels = new List<ChannelInfo>(10);
        private SamplingData samplingData;
        private ScopeType scopeType;
        private ScopeParameterSettingsData settingsData;
        private Triggers triggers;
        private ServiceManager servicesManager;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>Initializes a new instance of ScopeInformation</summary>
        public ScopeInformation(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager servicesManager)
        {
            // scopeType and servicesManager must be assigned before LoadModel, because it passes
            // both to every object it builds.
            this.scopeType = scopeType;
            this.servicesManager = servicesManager;
            LoadModel(scopeParameter);
        }

        #endregion Constructors 

        #region Properties (6) 

        /// <summary>
        /// Has no setter, so after an early return from LoadModel this stays null for the life of
        /// the instance.
        /// </summary>
        public ScopeParameterSettingsData SettingsData
        {
            get { return this.settingsData; }
        }

        /// <summary>Gets or sets the capture</summary>
        public CaptureData Capture
        {
            get { return captureData; }
            set { captureData = value; }
        }

        /// <summary>Gets or sets the scope type.</summary>
        public ScopeType ScopeType
        {
            get { return scopeType; }
            set { scopeType = value; }
        }

        /// <summary>Gets or sets the sampling</summary>
        public SamplingData Sampling
        {
            get { return samplingData; }
            set { samplingData = value; }
        }

        /// <summary>Gets or sets the channels.</summary>
        public List<ChannelInfo> Channels
        {
            get
            {
                return channels;
            }
            set
            {
                channels = value;
            }
        }

        /// <summary>Gets or sets the triggers.</summary>
        public Triggers Triggers
        {
            get
            {
                return triggers;
            }
            set
            {
                triggers = value;
            }
        }

        #endregion Properties 

        #region Methods (1) 

        /// <summary>Loads the model</summary>
        private void LoadModel(IParametersManagerPort scopeParameter)
        {
            // Every lookup below goes through this model. A missing model leaves all sub-objects
            // null rather than throwing.
            IModel model = scopeParameter.GetModel("ExtraDataPM");

            if (null == model)
            {
                return;
            }

            // The "ScopeConfig" configuration is only tested for existence here. Its absence stops
            // loading before any sub-object is created.
            if (null == model.GetConfiguration("ScopeConfig"))
            {
                return;
            }

            // All four sub-objects read the same port with the same scope type. Only the sampling
            // data is built without the service manager.
            samplingData = new SamplingData(scopeType, scopeParameter);
            captureData = new CaptureData(scopeType, scopeParameter, servicesManager);
            settingsData = new ScopeParameterSettingsData(scopeType, scopeParameter, servicesManager);
            triggers = new Triggers(scopeType, scopeParameter, servicesManager);

            // The configuration is looked up by the enum name, so ScopeType.SlowScope selects the
            // configuration named "SlowScope".
            IConfiguration scopeConfiguration= model.GetConfiguration(scopeType.ToString());

            // SlowScope reads "SlowChannels" and every other scope type reads "FastChannels".
            IList<IParameter> channelParameters = (scopeType == ScopeType.SlowScope ? scopeConfiguration.GetSubConfiguration("SlowChannels").GetParameters() : scopeConfiguration.GetSubConfiguration("FastChannels").GetParameters());
            for (int index = 0; index < channelParameters.Count; index++)
            {
                ChannelInfo channel = new ChannelInfo(scopeType, channelParameters[index], servicesManager);
                channels.Add(channel);
            }
        }
        #endregion Methods 
    }
}
