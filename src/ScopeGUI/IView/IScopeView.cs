using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.IView {
    /// <summary>
    /// Represents the Scope View
    /// </summary>
    public interface IScopeView {
        /// <summary>
        /// Toggles the widget visibility
        /// </summary>
        /// <param name="widgetType"><see cref="WidgetType"/>enum type object</param>
        /// <param name="show">True or False</param>
        void ToggleWidget(WidgetType widgetType, bool show);
        /// <summary>
        /// Toggles showing a full trace and all sub trace or not
        /// </summary>
        /// <param name="show"></param>
        void ShowTraceFull(bool show);
        /// <summary>
        /// Gets the widget from the scopeView
        /// </summary>
        /// <param name="widgetType"><see cref="WidgetType"/>enum type object</param>
        /// <typeparam name="T">WidgetType</typeparam>
        /// <returns>type T</returns>
        T GetWidget<T>(WidgetType widgetType);
        /// <summary>
        /// Gets the trace widget from the scopeView
        /// </summary>
        /// <returns><see cref="ITraceView"/> object</returns>
        ITraceView GetTraceWidget();
        /// <summary>
        /// Whenever the scope type is changed
        /// </summary>
        /// <param name="scopeType"></param>
        void ScopeTypeChanged(ScopeType scopeType);
        /// <summary>
        /// Reloads the data onto the tool
        /// </summary>
        void ReloadData();
        /// <summary>
        /// Gets or sets the Setting panel width
        /// </summary>
        int SettingPanelWidth { get; set; }
        /// <summary>
        /// Clears the trace
        /// </summary>
        void ClearTraceHMI();
        /// <summary>
        /// Toggles the Comment Windows Open/Close state for adding a comment
        /// </summary>
        void AddTraceComment();
        /// <summary>
        /// Saves the trace screeshot to a file
        /// </summary>
        void SaveCopyTraceImage();
        /// <summary>
        /// Opens the FFT Configuration window, get setting from the window
        /// </summary>
        void GetFftConfiguration();
        /// <summary>
        /// Opens the scope configuration windows to open a scope configuration file
        /// </summary>
        void OpenScopeConfiguration();
        /// <summary>
        /// Opens the scope configuration to save the scope configuration file as
        /// </summary>
        void SaveScopeConfiguration();
        /// <summary>
        /// Opens the export menu to export the trace into specific format
        /// </summary>
        void ExportScopeTrace();
        /// <summary>
        /// Opens the Import menu to import a trace from specific format
        /// </summary>
        void ImportScopeTrace();
        /// <summary>
        /// Sets the scope type as ’Slow
        /// </summary>
        void SelectSlowScope();
        /// <summary>
        /// Sets the scope type as ‘Fast’
        /// </summary>
        void SelectFastScope();
    }
}
