namespace ScopeGUI
{
    using System;

    /// <summary>
    /// Event args for UnitChange events
    /// </summary>
    public class UnitChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path { get; private set; }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public string Unit { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitChangedEventArgs"/> class.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="path">The path.</param>
        /// <param name="unit">The unit.</param>
        public UnitChangedEventArgs(string deviceName, string path, string unit)
        {
            // Values are stored as given, null included, and private setters keep them fixed after
            // construction, so every handler sees the same device, path and unit.
            this.DeviceName = deviceName;
            this.Path = path;
            this.Unit = unit;
        }
    }
}
