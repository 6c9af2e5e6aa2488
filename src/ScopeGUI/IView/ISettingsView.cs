using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.ScopeData;
namespace ScopeGUI.IView {

    /// <summary>
    /// Represents the Settings View
    /// </summary>
    public interface ISettingsView {
        /// <summary>
        /// Returns the visibility state of the widget
        /// </summary>
        /// <value>True or False</value>
        bool IsVisible { get; set; }
        /// <summary>
        /// Returns the presenter of the settings view
        /// </summary>
        SettingsController Presenter { set; }
        /// <summary>
        /// Adds a setting
        /// </summary>
        void AddItem();
        /// <summary>
        /// Deletes a setting
        /// </summary>
        void DeleteItem();
        /// <summary>
        /// Edits the setting name of an existing setting
        /// </summary>
        void EditItem();
        /// <summary>
        /// Loads the data onto the widget
        /// </summary>
        /// <param name="settingsData"><see cref="SettingsData"/>The object</param>
        /// <param name="iScopeConfiguration"><see cref="IScopeConfiguration"/></param>
        /// <param name="scopeAttribMapping"></param>
        void LoadData(SettingsData settingsData, IScopeConfiguration iScopeConfiguration, DeviceScopeAttributeMapping scopeAttribMapping);
    }
}
