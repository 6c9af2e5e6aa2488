using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.ScopeData;

namespace ScopeGUI.IView {
    /// <summary>
    /// Represents the Channel widget View
    /// </summary>
    public interface IChannelView {
        /// <summary>
        /// The presenter of the Channel widget View
        /// </summary>
        ChannelController Presenter { set; }
        /// <summary>
        /// Represents the Add Item button in the Channel widget
        /// </summary>
        void AddItem();
        /// <summary>
        /// Represents the DeleteItem button in the Channel widget
        /// </summary>
        void DeleteItem();
        /// <summary>
        /// Represents the EditItem button in the Channel widget
        /// </summary>
        void EditItem();
        /// <summary>
        /// Represents the visibility state of the widget
        /// </summary>
        /// <value>true or false</value>
        bool IsVisible { get; set; }
        /// <summary>
        /// Loads model data onto the GUI
        /// </summary>
        /// <param name="channelData"><see cref="ScopeData.ChannelData"> object</see></param>
        /// <param name="iScopeConfiguration"><see cref="IScopeConfiguration"> object</see></param>
        void LoadData(ScopeData.ChannelData channelData, IScopeConfiguration iScopeConfiguration);
        /// <summary>
        /// Removes a trace
        /// </summary>
        /// <param name="channelParameterInfo"><see cref="ChannelParameterInfo"> object</see></param>
        /// <param name="traceId">traceId string to remove</param>
        void RemoveTrace(ChannelParameterInfo channelParameterInfo, string traceId);
        /// <summary>
        /// Selects the trace
        /// </summary>
        /// <param name="path">The scope object path</param>
        /// <param name="deviceName">The device name</param>
        /// <param name="traceId">The trace id</param>
        void SelectTrace(string path, string deviceName, string traceId);
        /// <summary>
        /// Changes the trace display to time axis or frequency axis
        /// </summary>
        /// <param name="timeDisplayMode">if True, change to time display mode, else frequency display mode</param>
        void ChangeDisplayMode(bool timeDisplayMode);
        /// <summary>
        /// Removes a channel
        /// </summary>
        /// <param name="channelParameterInfo"><see cref="ChannelParameterInfo"> object</see></param>
        void RemoveChannel(ChannelParameterInfo channelParameterInfo);
        /// <summary>
        /// UnSelects channels, used when configuring the scope
        /// </summary>
        void UnSelectChannels();
    }
}
