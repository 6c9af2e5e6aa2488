namespace ScopeGUI
{
    using System;

   /// <summary>
   /// A class as a custom excepion for device mismatch issue.
   /// </summary>
    public class DeviceMismatchException : Exception
    {
        private string deviceName;
        private string usedDevices;

        /// <summary>
        /// Creates a new instance of the DeviceMismatchException exception class.
        /// </summary>
        /// <param name="device">Device name</param>
        /// <param name="usedDevices">Devices using as combined.</param>
        public DeviceMismatchException(string device, string usedDevices)
        {
            // Nothing is passed to the base constructor, so Message stays the default text and the
            // details are only in DeviceName and UsedDevices.
            this.deviceName = device;
            this.usedDevices = usedDevices;
        }

        /// <summary>
        /// Gets or sets Device name.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            // Both properties can be changed after construction, so whoever catches the exception
            // sees the latest values, not necessarily the ones it was created with.
            set
            {
                deviceName = value;
            }
        }

        /// <summary>
        ///  Gets or sets Devices using as combined.
        /// </summary>
        public string UsedDevices
        {
            get
            {
                return usedDevices;
            }
            set
            {
                usedDevices = value;
            }
        }
    }
}
