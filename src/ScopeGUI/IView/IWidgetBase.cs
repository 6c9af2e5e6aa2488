namespace ScopeGUI.IView {
    /// <summary>
    /// Base Widget for this tool
    /// </summary>
    public interface IWidgetBase {
        /// <summary>
        /// To set or get the widget title text
        /// </summary>
        string TitleText { get; set; }
        /// <summary>
        /// To set or get widget visibility
        /// </summary>
        bool IsVisible { get; set; }
        /// <summary>
        /// AddItem button click functionality
        /// </summary>
        void AddItem();
        /// <summary>
        /// DeleteItem button click functionality
        /// </summary>
        void DeleteItem();
        /// <summary>
        /// EditItem button click functionality
        /// </summary>
        void EditItem();
    }
}
