namespace ScopeGUI
{
    using System;
    using System.Drawing;

    using ParametersManager.Valorizations.Parameters;

    using ScopeGUI.Architecture.ScopeModel;
    using ScopeGUI.Properties;

    /// <summary>
    /// Parameter informations
    /// </summary>
    public class ParameterInfo : IParameterInfo
    {
        /// <summary>
        /// Event to inform the user that a unit was changed
        /// </summary>
        public event EventHandler<UnitChangedEventArgs> UnitChanged;

        /// <summary>
        /// The id
        /// </summary>
        private string id;

        /// <summary>
        /// The device name
        /// </summary>
        private string deviceName;

        /// <summary>
        /// The parameter tooltip
        /// </summary>
        private string tooltip;

        /// <summary>
        /// The parameter
        /// </summary>
        private readonly IParameter parameter;

        /// <summary>
        /// The scope mapping
        /// </summary>
        private readonly DeviceScopeAttributeMapping scopeMapping;

        /// <summary>
        /// The unit
        /// </summary>
        private string unit;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterInfo"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="scopeMapping">The scope mapping.</param>
        public ParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
        {
            // Labels and display values are read live from the parameter's attributes through
            // scopeMapping, while the unit is cached.
            Id = id;
            this.parameter = parameter;
            this.scopeMapping = scopeMapping;
            // The unit is read once here. Subscribing also makes the attribute hold a reference to
            // this instance.
            var unitAttribute = parameter.GetAttribute(scopeMapping.UnitLabel);
            if (unitAttribute != null)
            {
                unit = unitAttribute.AsString();
                unitAttribute.ValueChanged += attribute_ValueChanged;
            }
            else
            {
                // Without a unit attribute, Unit stays empty for the whole lifetime and is never
                // null.
                unit = string.Empty;
            }
        }

        #region Indexer - Properties

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// <value>The display value.</value>
        public string DisplayValue
        {
            get
            {
                // A missing attribute gives null here, unlike the labels, which fall back to an
                // empty string.
                var attribute = parameter.GetAttribute(this.scopeMapping.DisplayParamAttribName);
                return attribute == null ? null : attribute.AsString();
            }
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public ParametersManager.Descriptors.DataTypes.IDataType DataType
        {
            get
            {
                // The type comes from the edit attribute, not the display one, and is null when
                // the parameter lacks it.
                var attribute = parameter.GetAttribute(this.scopeMapping.EditParamAttribName);
                return attribute == null ? null : attribute.DataType;
            }
        }

        /// <summary>
        /// Gets the long label.
        /// </summary>
        /// <value>The long label.</value>
        public string LongLabel
        {
            get
            {
                var attribute = parameter.GetAttribute(this.scopeMapping.LongLabel);
                return attribute == null ? string.Empty : attribute.AsString();
            }
        }

        /// <summary>
        /// Gets the short label.
        /// </summary>
        /// <value>The short label.</value>
        public string ShortLabel
        {
            get
            {
                var attribute = parameter.GetAttribute(this.scopeMapping.ShortLabel);
                
                return attribute == null ? string.Empty : attribute.AsString();
            }
        }

        /// <summary>
        /// Parameters the caption.
        /// </summary>
        /// <param name="itemIndex">Index of the item.</param>
        /// <returns></returns>
        public string ParameterCaption(int itemIndex)
        {
            // itemIndex picks the attribute name from the mapping's caption list. A missing
            // attribute gives an empty string.
            var attribute = parameter.GetAttribute(this.scopeMapping.ParameterCaption[itemIndex]);
            return attribute == null ? string.Empty : attribute.AsString();
        }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName
        {
            get { return this.deviceName; }
            set 
            { 
                this.deviceName = value; 
            }
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path
        {
            get
            {
                // Read from the parameter on every call, never cached.
                return this.parameter.Path;
            }
        }

        /// <summary>
        /// Gets or sets the parameter tooltip.
        /// </summary>
        /// <value>The parameter tooltip.</value>
        public string Tooltip
        {
            get { return tooltip; }
            set { tooltip = value; }
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public string Unit
        {
            get
            {
                // Cached value that follows the attribute only through attribute_ValueChanged.
                return unit;
            }
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <value>The parameter.</value>
        public IParameter Parameter
        {
            get { return this.parameter; }
        }

        /// <summary>
        /// Gets the scope mapping.
        /// </summary>
        /// <value>The scope mapping.</value>
        public DeviceScopeAttributeMapping ScopeMapping
        {
            get { return this.scopeMapping; }
        }

        #endregion

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        /// <returns>Return the param info tooltip</returns>
        public string GetTooltip()
        {
            // Rebuilds the text and overwrites any Tooltip assigned before.
            tooltip = Utility.GetToolTip(this);
            return tooltip;
        }

        /// <summary>
        /// Attributes the value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        private void attribute_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            // The cached unit is refreshed only while UnitChanged has subscribers. A change with
            // no listener is dropped, and Unit keeps the old text.
            if (UnitChanged != null)
            {
                unit = attribute.AsString();
                // deviceName is null here until DeviceName has been set.
                UnitChanged(this, new UnitChangedEventArgs(this.deviceName, this.Path, attribute.AsString()));
            }
        }
    }

    /// <summary>
    /// Parameter Informations
    /// </summary>
    public class ChannelParameterInfo : ParameterInfo
    {
        /// <summary>
        /// Channel name
        /// </summary>
        private string channelName;

        /// <summary>
        /// Channel color
        /// </summary>
        private Color channelColor;

        /// <summary>
        /// Channel is enabled or not
        /// </summary>
        private bool channelEnabled;

        /// <summary>
        /// Initializes a new instance of the ChannelParameterInfo class
        /// </summary>
        /// <param name="id">default id</param>
        /// <param name="parameter">default parameter</param>
        /// <param name="scopeMapping">The scope mapping.</param>
        public ChannelParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
            : base(id, parameter, scopeMapping)
        {
            this.Id = id;
            // Channels start enabled. ChannelColor stays default(Color) and ChannelName stays null
            // until assigned.
            this.channelEnabled = true;
        }
        #region Indexer - Property

        /// <summary>
        /// Gets or sets the channel color.
        /// </summary>
        /// <value>The channel color.</value>
        public Color ChannelColor
        {
            get { return this.channelColor; }
            set { this.channelColor = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [channel is enabled].
        /// </summary>
        /// <value><c>true</c> if [channel is enabled]; otherwise, <c>false</c>.</value>
        public bool ChannelEnabled
        {
            get { return this.channelEnabled; }
            set { this.channelEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the name of the channel.
        /// </summary>
        /// <value>The name of the channel.</value>
        public string ChannelName
        {
            get { return this.channelName; }
            set { this.channelName = value; }
        }
        #endregion
    }

    /// <summary>
    /// Paramter information
    /// </summary>
    public class TriggerParameterInfo : ParameterInfo
    {
        /// <summary>
        /// Is trigger enabled
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// Delay used for current trigger
        /// </summary>
        private double delay;

        /// <summary>
        /// Filter configured for the rising and falling edges of the trigger
        /// </summary>
        private double filter;

        /// <summary>
        /// The level at which the first trigger condition is checked.
        /// </summary>
        private string highLevel;

        /// <summary>
        /// The level at which the second trigger condition is checked.
        /// </summary>
        private string lowLevel;

        /// <summary>
        /// Trigger type 
        /// </summary>
        private EnumDataObject type;

        /// <summary>
        /// the current LogicalOperator Link condition with the next item
        /// </summary>
        private EnumDataObject conditionLinkWithNext;

        /// <summary>
        /// Initializes a new instance of the TriggerParameterInfo class
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="scopeMapping">The scope mapping.</param>
        public TriggerParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
            :
                base(id, parameter, scopeMapping)
        {
        }

        #region Indexer - Property

        /// <summary>
        /// Gets or sets whether the trigger is enabled.
        /// </summary>
        /// <value>The enabled.</value>
        public bool Enabled
        {
            // Triggers start enabled.
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Gets or sets the delay.
        /// </summary>
        /// <value>The delay.</value>
        public double Delay
        {
            get { return this.delay; }
            set { this.delay = value; }
        }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public double Filter
        {
            get { return this.filter; }
            set { this.filter = value; }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public EnumDataObject Type
        {
            // The constructor sets no trigger fields, so Type, ConditionLinkWithNext and both
            // levels are null until assigned.
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// Gets or sets the low level.
        /// </summary>
        /// <value>The low level.</value>
        public string LowLevel
        {
            // Levels are kept as text and are not parsed here.
            get { return this.lowLevel; }
            set { this.lowLevel = value; }
        }

        /// <summary>
        /// Gets or sets the high level.
        /// </summary>
        /// <value>The high level.</value>
        public string HighLevel
        {
            get { return this.highLevel; }
            set { this.highLevel = value; }
        }

        /// <summary>
        /// Gets or sets the type of the condition link with next.
        /// </summary>
        /// <value>The type of the condition link with next.</value>
        public EnumDataObject ConditionLinkWithNext
        {
            get { return this.conditionLinkWithNext; }
            set { this.conditionLinkWithNext = value; }
        }

        #endregion
    }

    /// <summary>
    /// Parameter informations
    /// </summary>
    public class SettingParameterInfo : ParameterInfo
    {
        /// <summary>
        /// Initializes a new instance of the SettingParameterInfo class
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="scopeMapping">The scope mapping.</param>
        public SettingParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
            : base(id, parameter, scopeMapping)
        {

        }

        /// <summary>
        /// Gets or sets the user value.
        /// </summary>
        /// <value>The user value.</value>
        public object UserValue { get; set; }
    }


    /// <summary>
    /// Capture data parameter informations
    /// </summary>
    public class CaptureDataParameterInfo : ParameterInfo
    {
        /// <summary>
        /// Initializes a new instance of the CaptureDataParameterInfo class
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="scopeMapping">The scope mapping.</param>
        public CaptureDataParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping)
            : base(id, parameter, scopeMapping)
        {

        }

        /// <summary>
        /// Gets or sets the capture value.
        /// </summary>
        /// <value>The capture value.</value>
        public string CaptureValue { get; set; }
    }
}
