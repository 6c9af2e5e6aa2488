using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.ScopeData;

namespace ScopeGUI.IView
{
    /// <summary>
    /// Represents the Capture View 
    /// </summary>
    public interface ICaptureView
    {
        /// <summary>
        /// Gets or sets the presenter
        /// </summary>
        CaptureDataController Presenter { get; set; }
        /// <summary>
        /// Adds a capture file
        /// </summary>
        void AddItem();
        /// <summary>
        /// Deletes a capture file
        /// </summary>
        void DeleteItem();
        /// <summary>
        /// Edits the name of a capture file
        /// </summary>
        void EditItem();
        /// <summary>
        /// The visibility state of the control
        /// </summary>
        /// <value>True or False</value>
        bool IsVisible { get; set; }
        /// <summary>
        /// Loads the data
        /// </summary>
        /// <param name="captureData">The <see cref="CaptureData"/></param>
        /// <param name="iScopeConfiguration">The <see cref="IScopeConfiguration"/></param>
        void LoadData(ScopeData.CaptureData captureData, IScopeConfiguration iScopeConfiguration);
    }
}
