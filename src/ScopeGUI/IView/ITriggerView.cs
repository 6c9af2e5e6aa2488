using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.ScopeData;

namespace ScopeGUI.IView {
    /// <summary>
    /// Represents the Trigger widget on the Scope View
    /// </summary>
    public interface ITriggerView {
        /// <summary>
        /// Gets or sets the visibility state of the trigger widget
        /// </summary>
        /// <value>True or False</value>
        bool IsVisible { get; set; }
        /// <summary>
        /// Gets or sets the presenter of the trigger widget
        /// </summary>
        TriggerController Presenter { set; }
        /// <summary>
        /// Executes an Add Item functionality in the tool
        /// </summary>
        void AddItem();
        /// <summary>
        /// Executes the Delete Item functionality in the tool
        /// </summary>
        void DeleteItem();
        /// <summary>
        /// Executes the Edit Item functionality in the tool
        /// </summary>
        void EditItem();
        /// <summary>
        /// Loads model data onto the tool
        /// </summary>
        /// <param name="triggerData">Used to render the view</param>
        /// <param name="iScopeConfiguration">Has the model data</param>
        void LoadData(ScopeData.TriggerData triggerData, IScopeConfiguration iScopeConfiguration);
    }
}
