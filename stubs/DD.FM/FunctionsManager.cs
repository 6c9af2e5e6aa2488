// Stand-in for the framework's DD.FM functions manager: message box configuration and the functions (menu items)
// whose states the bricks change.
namespace DD.FM
{
    /// <summary>The icon of a message box.</summary>
    public enum MsgIco
    {
        /// <summary>An information.</summary>
        Information,

        /// <summary>An error.</summary>
        Critical,
    }

    /// <summary>The style of a message box.</summary>
    public enum MsgStyle
    {
        /// <summary>Modal.</summary>
        Modal,

        /// <summary>A plain message to acknowledge.</summary>
        Ok,
    }

    /// <summary>The buttons of a message box.</summary>
    public enum MsgBt
    {
        /// <summary>An OK button.</summary>
        OK,
    }

    /// <summary>The configuration of a message box.</summary>
    public class MsgConf
    {
        /// <summary>Initializes a new instance of the <see cref="MsgConf"/> class.</summary>
        /// <param name="icon">The icon.</param>
        /// <param name="style">The style.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="title">The title.</param>
        public MsgConf(MsgIco icon, MsgStyle style, MsgBt buttons, string title)
        {
            this.Icon = icon;
            this.Style = style;
            this.Buttons = buttons;
            this.Title = title;
        }

        /// <summary>Gets the icon.</summary>
        public MsgIco Icon { get; }

        /// <summary>Gets the style.</summary>
        public MsgStyle Style { get; }

        /// <summary>Gets the buttons.</summary>
        public MsgBt Buttons { get; }

        /// <summary>Gets the title.</summary>
        public string Title { get; }
    }
}

namespace DD.FM.Architecture
{
    using System;
    using System.Collections.Generic;

    using ArchitectureLayer.Architecture;

    /// <summary>Gives the bricks the functions (menu items) of the host.</summary>
    public interface IFunctionsProvider
    {
        /// <summary>Changes a state of a function, such as Status.enabled or Status.checked.</summary>
        /// <param name="group">The function group.</param>
        /// <param name="function">The function id.</param>
        /// <param name="property">The state name.</param>
        /// <param name="value">The state value (true or false).</param>
        void ChangeFunctionState(string group, string function, string property, string value);
    }

    /// <summary>The functions of the host, with their states; the host's menu follows them.</summary>
    public class FunctionsManagerPort : FunctionalPort, IFunctionsProvider
    {
        private readonly Dictionary<string, string> states = new Dictionary<string, string>();

        /// <summary>Initializes a new instance of the <see cref="FunctionsManagerPort"/> class.</summary>
        /// <param name="owner">The owning brick.</param>
        public FunctionsManagerPort(IArchitectureElement owner)
            : base(owner)
        {
        }

        /// <summary>Raised when a state changes: group, function, state name, value.</summary>
        public event Action<string, string, string, string> FunctionStateChanged;

        /// <summary>Changes a state of a function.</summary>
        /// <param name="group">The function group.</param>
        /// <param name="function">The function id.</param>
        /// <param name="property">The state name.</param>
        /// <param name="value">The state value.</param>
        public void ChangeFunctionState(string group, string function, string property, string value)
        {
            this.states[group + "." + function + "." + property] = value;
            this.FunctionStateChanged?.Invoke(group, function, property, value);
        }

        /// <summary>Gets a state of a function.</summary>
        /// <param name="group">The function group.</param>
        /// <param name="function">The function id.</param>
        /// <param name="property">The state name.</param>
        /// <returns>The value, or null when never set.</returns>
        public string GetFunctionState(string group, string function, string property)
        {
            string value;
            return this.states.TryGetValue(group + "." + function + "." + property, out value) ? value : null;
        }

        /// <summary>Nothing to release.</summary>
        protected override void DoRelease()
        {
        }
    }
}
