/*
 * Wraps one trigger configuration section for a slow or fast scope. At construction, LoadModel
 * picks the Slow- or Fast-prefixed sub-configurations for the given trigger type. It then resolves
 * the stored SelectedMode against the trigger mode list from IScopeConfiguration and builds
 * exactly two TriggerData entries. Setting Mode writes the chosen mode's Id back to the
 * SelectedMode attribute, so the model follows changes from the GUI. Loading and every property
 * get and set go through one shared lock.
 */
namespace ScopeGUI.Architecture.ScopeModel
{
    using System.Collections.Generic;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Attributes;
    using ScopeGUI.Services;
    
    /// <summary>Holds a Trigger data</summary>
    public class StandardExpertTrigger
    {
        #region Fields (8) 
        /// <summary>
        /// Guards mode, type and triggerList. LoadModel reads Type and TriggerList while already
        /// holding this lock, which works because C# lock is re-entrant on the same thread.
        /// </summary>
        private readonly object loadingLocker = new object();
        private readonly ScopeType scopeType;
        private readonly IConfiguration triggerConfiguration;
        private EnumDataObject mode;
        private StringAttribute modelMode;
        private string type;
        /// <summary>
        /// Capacity two matches the two TriggerData entries LoadModel adds.
        /// </summary>
        private List<TriggerData> triggerList = new List<TriggerData>(2);

        private readonly ServiceManager serviceManager;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>Initializes a new instance of Trigger</summary>
        /// <param name="scopeType">The type of the Scope.</param>
        /// <param name="type">The trigger type</param>
        /// <param name="triggerConfiguration">The trigger configuration</param>
        /// <param name="serviceManager">The Scope Services</param>
        public StandardExpertTrigger(ScopeType scopeType, string type, IConfiguration triggerConfiguration, ServiceManager serviceManager)
        {
            this.scopeType = scopeType;
            this.triggerConfiguration = triggerConfiguration;
            this.type = type;
            this.serviceManager = serviceManager;
            // Runs last because it builds configuration names from Type and asks serviceManager
            // for IScopeConfiguration.
            LoadModel();
        }

        #endregion Constructors 

        #region Properties (3) 

        /// <summary>Gets or sets the mode</summary>
        public EnumDataObject Mode
        {
            get
            {
                lock (this.loadingLocker)
                {
                    return this.mode;
                }
            }

            set
            {
                lock (this.loadingLocker)
                {
                    // Null is ignored, and so is a value the != operator treats as equal to the
                    // current mode, so the attribute is not rewritten for no change.
                    if (value != null && this.mode != value)
                    {
                        this.mode = value;
                        // Only the mode's Id string is stored in the model. LoadModel maps it back
                        // to an EnumDataObject on the next load.
                        this.modelMode.Value = this.mode.Id;
                    }
                }
            }
        }

        /// <summary>Gets or sets the type</summary>
        public string Type
        {
            get
            {
                lock (this.loadingLocker)
                {
                    return this.type;
                }
            }
            // Only changes the field. The sub-configurations were chosen from the type at
            // construction and are not reloaded.
            set
            {
                lock (this.loadingLocker)
                {
                    this.type = value;
                }
            }
        }

        /// <summary>Gets or sets the trigger info</summary>
        public List<TriggerData> TriggerList
        {
            get
            {
                lock (this.loadingLocker)
                {
                    return this.triggerList;
                }
            }

            set
            {
                lock (this.loadingLocker)
                {
                    this.triggerList = value;
                }
            }
        }
        #endregion Properties 

        #region Methods (1) 

        /// <summary>Loads the trigger Element</summary>
        private void LoadModel()
        {
            lock (this.loadingLocker)
            {
                IScopeConfiguration scopeConfiguration = this.serviceManager.GetService<IScopeConfiguration>();
                IConfiguration firstLevelTriggerXML;
                IConfiguration secondLevelTrigger1XML;
                IConfiguration secondLevelTrigger2XML;

                if (this.scopeType == ScopeType.SlowScope)
                {
                    // Names are built from the type. For example, type "Expert" on a slow scope
                    // reads "SlowExpertTriggers", then its children "SlowExpertTrigger1" and
                    // "SlowExpertTrigger2".
                    firstLevelTriggerXML = this.triggerConfiguration.GetSubConfiguration("Slow" + Type + "Triggers");
                    secondLevelTrigger1XML = firstLevelTriggerXML.GetSubConfiguration("Slow" + Type + "Trigger1");
                    secondLevelTrigger2XML = firstLevelTriggerXML.GetSubConfiguration("Slow" + Type + "Trigger2");
                }
                else
                {
                    // Any scope type other than SlowScope uses the Fast-prefixed names.
                    firstLevelTriggerXML = this.triggerConfiguration.GetSubConfiguration("Fast" + Type + "Triggers");
                    secondLevelTrigger1XML = firstLevelTriggerXML.GetSubConfiguration("Fast" + Type + "Trigger1");
                    secondLevelTrigger2XML = firstLevelTriggerXML.GetSubConfiguration("Fast" + Type + "Trigger2");
                }

                // The cast requires SelectedMode to be a StringAttribute; any other attribute type
                // throws InvalidCastException.
                this.modelMode = (StringAttribute)firstLevelTriggerXML.GetAttribute("SelectedMode");

                // If the stored value is empty, the first mode in the list is taken. Otherwise the
                // first mode whose Id equals the stored value is taken. If nothing matches, or the
                // list is empty, mode stays null.
                foreach (EnumDataObject currentMode in scopeConfiguration.FmkTriggerModeList)
                {
                    if (string.IsNullOrEmpty(this.modelMode.Value))
                    {
                        this.mode = currentMode;
                        break;
                    }
                    
                    if (currentMode.Id.Equals(this.modelMode.Value))
                    {
                        this.mode = currentMode;
                        break;
                    }
                }

                // Each entry is built from its own second-level configuration, so list index 0 is
                // Trigger1 and index 1 is Trigger2.
                TriggerData trigger1 = new TriggerData(secondLevelTrigger1XML, this.serviceManager, this.scopeType);
                TriggerData trigger2 = new TriggerData(secondLevelTrigger2XML, this.serviceManager, this.scopeType);
                this.TriggerList.Add(trigger1);
                this.TriggerList.Add(trigger2);
            }
        }

        #endregion Methods 
    }
}
