namespace ScopeGUI
{
    /// <summary>
    /// Define the user pre saved values
    /// </summary>
    public class UserPreference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreference"/> class.
        /// Setting up the User values by default 
        /// </summary>
        public UserPreference()
        {
            // A new instance holds these defaults until its public setters change them: panel
            // width 100, with no range check on it, and every section shown except capture.
            this.SettingPanelWidth = 100;
            this.ChannelVisible = true;
            this.TriggerVisible = true;
            this.SettingsVisible = true;
            // Capture is the only section hidden by default, so it stays out of view until a
            // preference turns it on.
            this.CaptureVisible = false;
        }

        /// <summary>
        /// Gets or sets the width of the setting panel.
        /// </summary>
        /// <value>The width of the setting panel.</value>
        public int SettingPanelWidth { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [channel visible].
        /// </summary>
        /// <value><c>true</c> if [channel visible]; otherwise, <c>false</c>.</value>
        public bool ChannelVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [trigger visible].
        /// </summary>
        /// <value><c>true</c> if [trigger visible]; otherwise, <c>false</c>.</value>
        public bool TriggerVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [settings visible].
        /// </summary>
        /// <value><c>true</c> if [settings visible]; otherwise, <c>false</c>.</value>
        public bool SettingsVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [capture visible].
        /// </summary>
        /// <value><c>true</c> if [capture visible]; otherwise, <c>false</c>.</value>
        public bool CaptureVisible { get; set; }
    }
}
