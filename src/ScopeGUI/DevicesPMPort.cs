namespace ScopeGUI
{
    using ArchitectureLayer.Architecture;

    using ParametersManager.Architecture;

    /// <summary>
    /// Device Port Definition
    /// </summary>
    public class DevicesPMPort : FunctionalPort, IDevicesPMPort
    {
        /// <summary>
        /// The scope GUI.
        /// </summary>
        private readonly ScopeGUIBrick scopeGUIBrick;

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesPMPort"/> class.
        /// Constructor for DevicesPMPort.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public DevicesPMPort(IArchitectureElement owner)
            : base(owner)
        {
            // The owner must be a ScopeGUIBrick: another type throws InvalidCastException here,
            // and a null owner passes the cast but fails on the first forwarded call.
            this.scopeGUIBrick = (ScopeGUIBrick)owner;
        }

        /// <summary>
        /// Set Scope PM
        /// </summary>
        /// <param name="devicesPM">The devices PM.</param>
        public void SetDevicesPM(ScopeGUI.tools.ITreeElement devicesPM)
        {
            // Passed on unchecked; the brick handles a null element.
            this.scopeGUIBrick.SetDevicesPM(devicesPM);
        }

        /// <summary>
        /// Unset Device PM
        /// </summary>
        public void UnSetDevicesPM()
        {
            this.scopeGUIBrick.UnSetDevicesPM();
        }

        /// <summary>
        /// Perform the port release specific behavior.
        /// </summary>
        protected override void DoRelease()
        {
          
        }


    }
}
