namespace ScopeGUI.Controller
{
    /// <summary>
    /// Enum representing HMI Trigger Identifiers
    /// </summary>
    public enum TriggersList
    {
        /// <summary>
        /// Trigger Start
        /// </summary>
        TriggerStart,
        /// <summary>
        /// Trigger Stop
        /// </summary>
        TriggerStop
    }
}
