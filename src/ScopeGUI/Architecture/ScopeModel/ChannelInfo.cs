using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>Holds a channel of a scope: the device parameter it records, kept in the model's Channel{n} parameter.</summary>
    public class ChannelInfo
    {
        #region Fields (3)

        private readonly StringAttribute modelDeviceName;
        private readonly StringAttribute modelParameterPath;
        private readonly ServiceManager servicesManager;

        #endregion Fields

        #region Constructors (1)

        /// <summary>Initializes a new instance of ChannelInfo</summary>
        /// <param name="scopeType">The scope type</param>
        /// <param name="channelParameter">The channel parameter of the model</param>
        /// <param name="servicesManager">The services manager</param>
        public ChannelInfo(ScopeType scopeType, IParameter channelParameter, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;
            this.modelDeviceName = (StringAttribute)channelParameter.GetAttribute(Constants.ParameterDeviceName);
            this.modelParameterPath = (StringAttribute)channelParameter.GetAttribute(Constants.ParameterPath);
            if (!string.IsNullOrEmpty(this.ParameterPath))
            {
                this.ReloadParameterList(scopeType);
            }
        }

        #endregion Constructors

        #region Properties (3)

        /// <summary>Gets or sets the device name of the recorded parameter.</summary>
        public string DeviceName
        {
            get { return this.modelDeviceName.Value; }
            set { this.modelDeviceName.ChangeFromString(this, value); }
        }

        /// <summary>Gets or sets the path of the recorded parameter.</summary>
        public string ParameterPath
        {
            get { return this.modelParameterPath.Value; }
            set { this.modelParameterPath.ChangeFromString(this, value); }
        }

        /// <summary>Gets or sets the recorded parameter; null when the channel is free.</summary>
        public ChannelParameterInfo ChannelParamInfo { get; set; }

        #endregion Properties

        #region Methods (1)

        /// <summary>Reads the recorded parameter again from the device models, keeping its colour and state.</summary>
        /// <param name="scopeType">The scope type</param>
        internal void ReloadParameterList(ScopeType scopeType)
        {
            ChannelParameterInfo previous = this.ChannelParamInfo;
            this.ChannelParamInfo = Utility.GetParameterInfoFromDeviceModel<ChannelParameterInfo>(this.servicesManager.GetService<IDeviceParameterService>().RootDeviceModel, scopeType, this.DeviceName, this.ParameterPath);
            if (previous != null && this.ChannelParamInfo != null)
            {
                this.ChannelParamInfo.ChannelColor = previous.ChannelColor;
                this.ChannelParamInfo.ChannelEnabled = previous.ChannelEnabled;
            }
        }

        #endregion Methods
    }
}
