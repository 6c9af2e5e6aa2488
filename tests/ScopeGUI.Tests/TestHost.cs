namespace ScopeGUI.Tests
{
    using System;
    using System.Collections.Generic;

    using CommissioningHost;

    using DD.FM;

    using GUIManager.Architecture;

    using GUILibraryInterfaces.DialogBox;

    using ScopeGUI.View;

    using Xunit;

    /// <summary>Answers the host's dialogs without a window: messages are kept, files and panels answered from the test's queue.</summary>
    public class AnsweringDialogs : IDialogHost
    {
        /// <summary>Gets the messages shown, one string a message.</summary>
        public List<string> Messages { get; } = new List<string>();

        /// <summary>Gets the files the next file dialogs answer.</summary>
        public Queue<string> Files { get; } = new Queue<string>();

        /// <summary>Gets the dialog panels the host defines: name, then the answer to the arguments.</summary>
        public Dictionary<string, Func<object[], object[]>> Panels { get; } = new Dictionary<string, Func<object[], object[]>>();

        /// <summary>Keeps the message.</summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="lines">The lines.</param>
        public void ShowMessage(MsgConf configuration, IList<string> lines)
        {
            this.Messages.Add(string.Join("\n", lines));
        }

        /// <summary>Answers a defined panel.</summary>
        /// <param name="name">The panel name.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>The answer, or null when the panel is not defined.</returns>
        public object[] ShowDialogPanel(string name, object[] arguments)
        {
            Func<object[], object[]> answer;
            return this.Panels.TryGetValue(name, out answer) ? answer(arguments) : null;
        }

        /// <summary>Answers the next queued file.</summary>
        /// <param name="settings">The settings.</param>
        /// <returns>The file, or null when none is queued.</returns>
        public string ShowFileDialog(FileDialogSettings settings)
        {
            return this.Files.Count > 0 ? this.Files.Dequeue() : null;
        }
    }

    /// <summary>Starts the host with the project's scope panel, as the program does.</summary>
    public static class TestHost
    {
        /// <summary>Starts a host.</summary>
        /// <param name="dialogs">The dialogs' answers.</param>
        /// <returns>The started host.</returns>
        public static ScopeHost Start(AnsweringDialogs dialogs)
        {
            ScopeHost host = new ScopeHost(dialogs, new ScopeView());
            host.Start();
            return host;
        }
    }
}
