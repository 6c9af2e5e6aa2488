using System;
using ScopeGUI.Controller;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>Provides data about a channel whose keep trace state changed.</summary>
    public class KeepTraceChangedEventArgs : EventArgs
    {
        #region Fields (2)

        private readonly ChannelData channelInfoData;
        private readonly bool keepTraceActive;

        #endregion Fields

        #region Constructors (1)

        /// <summary>Initializes a new instance of KeepTraceChangedEventArgs</summary>
        /// <param name="channelInfoData">The channel</param>
        /// <param name="keepTraceActive">Whether keep trace is active</param>
        public KeepTraceChangedEventArgs(ChannelData channelInfoData, bool keepTraceActive)
        {
            this.channelInfoData = channelInfoData;
            this.keepTraceActive = keepTraceActive;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>Gets the channel.</summary>
        public ChannelData ChannelInfoData
        {
            get { return channelInfoData; }
        }

        /// <summary>Gets whether keep trace is active.</summary>
        public bool KeepTraceActive
        {
            get { return keepTraceActive; }
        }

        #endregion Properties
    }
}
