namespace ScopeGUI.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using CommissioningHost;

    using DD.FM;

    using GUIManager.Architecture;

    using GUILibraryInterfaces.DialogBox;

    using ParametersManager.Valorizations.Attributes;

    using ScopeGUI.Architecture;
    using ScopeGUI.IView;
    using ScopeGUI.View;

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
            // All lines of one message are joined with "\n" so a test can search a message as one
            // string. The configuration is not kept.
            this.Messages.Add(string.Join("\n", lines));
        }

        /// <summary>Answers a defined panel.</summary>
        /// <param name="name">The panel name.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>The answer, or null when the panel is not defined.</returns>
        public object[] ShowDialogPanel(string name, object[] arguments)
        {
            Func<object[], object[]> answer;
            // A panel the test has not defined answers null instead of throwing.
            return this.Panels.TryGetValue(name, out answer) ? answer(arguments) : null;
        }

        /// <summary>Answers the next queued file.</summary>
        /// <param name="settings">The settings.</param>
        /// <returns>The file, or null when none is queued.</returns>
        public string ShowFileDialog(FileDialogSettings settings)
        {
            // Each file dialog takes one entry, so the queue order must match the order the host
            // opens file dialogs. An empty queue answers null rather than letting Dequeue throw.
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

    /// <summary>The steps the tests take in the scope panel, as the user does.</summary>
    internal static class Steps
    {
        /// <summary>Gets a widget of the scope panel.</summary>
        /// <param name="host">The host.</param>
        /// <param name="widget">The widget type.</param>
        /// <returns>The widget.</returns>
        internal static Control Widget(ScopeHost host, WidgetType widget)
        {
            // The cast throws if the scope panel is not an IScopeView.
            return ((IScopeView)host.ScopePanel).GetWidget<Control>(widget);
        }

        /// <summary>Adds a parameter with a widget's Add button, the parameter dialog answering the parameter of that id.</summary>
        /// <param name="host">The host.</param>
        /// <param name="dialogs">The dialogs.</param>
        /// <param name="widget">The widget type.</param>
        /// <param name="parameterId">The parameter id.</param>
        internal static void Add(ScopeHost host, AnsweringDialogs dialogs, WidgetType widget, string parameterId)
        {
            // The answer must be set before AddItem, since the parameter dialog reads Panels when
            // it opens.
            Answer(dialogs, parameterId);
            ((IWidgetBase)Widget(host, widget)).AddItem();
        }

        /// <summary>Makes the parameter dialog answer the parameter of that id.</summary>
        /// <param name="dialogs">The dialogs.</param>
        /// <param name="parameterId">The parameter id.</param>
        internal static void Answer(AnsweringDialogs dialogs, string parameterId)
        {
            // This replaces any earlier answer. arguments[0] must be the root of the parameter
            // tree. When no node matches, the answer is still "OK" with a null parameter.
            dialogs.Panels[Constants.DialogPanelSelectParameter] = arguments => new object[] { "OK", Find((TreeNode)arguments[0], parameterId) };
        }

        /// <summary>Gets the parameter list of a widget.</summary>
        /// <param name="widget">The widget.</param>
        /// <returns>The list.</returns>
        internal static ListView List(Control widget)
        {
            // Single throws when the widget holds no ListView or more than one.
            return widget.Controls.OfType<ListView>().Single();
        }

        /// <summary>Selects an item of a widget's parameter list (the list keeps a selection once the panel's controls are created, as when shown).</summary>
        /// <param name="host">The host.</param>
        /// <param name="widget">The widget type.</param>
        /// <param name="index">The item index.</param>
        /// <returns>The widget.</returns>
        internal static IWidgetBase Select(ScopeHost host, WidgetType widget, int index)
        {
            // This must run before Selected is set, or the selection is not kept.
            host.ScopePanel.CreateControl();
            List(Widget(host, widget)).Items[index].Selected = true;
            return (IWidgetBase)Widget(host, widget);
        }

        /// <summary>Gets the control of a widget's row.</summary>
        /// <typeparam name="T">The control type.</typeparam>
        /// <param name="widget">The widget.</param>
        /// <param name="label">The row's label.</param>
        /// <returns>The control.</returns>
        internal static T Row<T>(Control widget, string label)
            where T : Control
        {
            // A row is a Label followed by its control at the next index in Controls. The label
            // text must match exactly and be unique, or Single throws.
            int index = widget.Controls.IndexOf(widget.Controls.OfType<Label>().Single(l => l.Text == label));
            // The cast throws when the control after the label is not a T.
            return (T)widget.Controls[index + 1];
        }

        /// <summary>Finds the first control of a type that matches, among the children of a control.</summary>
        /// <typeparam name="T">The control type.</typeparam>
        /// <param name="parent">The control holding it.</param>
        /// <param name="match">Whether a control is the one.</param>
        /// <returns>The control, or null.</returns>
        internal static T Find<T>(Control parent, Func<T, bool> match)
            where T : Control
        {
            // The search is depth first in Controls order and stops at the first match. A matching
            // control is returned before its own children are searched. It returns null when
            // nothing matches.
            return parent.Controls.Cast<Control>().Select(c => c is T && match((T)c) ? (T)c : Find(c, match)).FirstOrDefault(c => c != null);
        }

        /// <summary>Runs an acquisition with the trace view's Start button, pumping the window's messages until it has ended (at most 30 s).</summary>
        /// <param name="host">The host.</param>
        internal static void Acquire(ScopeHost host)
        {
            // A missing Start button makes Find return null, and the click then throws
            // NullReferenceException.
            Find<Button>(Widget(host, WidgetType.Trace), b => b.Text == "Start").PerformClick();
            Pump(host, 30000);
        }

        /// <summary>Pumps the window's messages while the acquisition runs, for at most a time.</summary>
        /// <param name="host">The host.</param>
        /// <param name="milliseconds">The time limit in ms.</param>
        internal static void Pump(ScopeHost host, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // At the deadline the loop returns without failing, even if the acquisition still
            // runs. Callers do not check which condition ended it.
            while (host.Brick.ScopeConfiguration.Acquisition.Run && DateTime.Now < end)
            {
                // This processes the window messages queued on this thread, which the loop would
                // otherwise block.
                Application.DoEvents();
                // The 5 ms sleep keeps the loop from spinning at full CPU between checks.
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>Runs a step with the window's thread in a culture, then gives the thread its culture back.</summary>
        /// <param name="culture">The culture name.</param>
        /// <param name="step">The step.</param>
        internal static void InCulture(string culture, Action step)
        {
            System.Globalization.CultureInfo previous = System.Threading.Thread.CurrentThread.CurrentCulture;
            // An unknown culture name throws here, before the try, so the thread's culture is left
            // unchanged.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
            try
            {
                step();
            }
            finally
            {
                // The culture is restored even when the step throws, so a failing test does not
                // leave later ones in another culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        /// <summary>Reads an attribute of the scope model.</summary>
        /// <param name="host">The host.</param>
        /// <param name="path">The path under MDL#ExtraDataPM.</param>
        /// <returns>The value.</returns>
        internal static string Model(ScopeHost host, string path)
        {
            // For example, path "CFG#FastScope|PRM#CaptureData|ATB#ParametersList" is read as
            // "MDL#ExtraDataPM|CFG#FastScope|PRM#CaptureData|ATB#ParametersList". The cast throws
            // if the element is not an attribute.
            return ((IAttribute)host.ScopeParametersManager.GetElement("MDL#ExtraDataPM|" + path)).AsString();
        }

        /// <summary>Reads a menu state of a scope function.</summary>
        /// <param name="host">The host.</param>
        /// <param name="function">The function id.</param>
        /// <param name="property">Status.enabled or Status.checked.</param>
        /// <returns>The state.</returns>
        internal static bool State(ScopeHost host, string function, string property)
        {
            // bool.Parse throws unless the state reads "True" or "False", ignoring case and
            // surrounding white space.
            return bool.Parse(host.Gui.functionsManagerPort.GetFunctionState(ScopeFunctionServiceConstants.SystemFunctions, function, property));
        }

        /// <summary>
        /// The suffix includes "PRM#", so id "Speed" matches "...|CFG#Motor|PRM#Speed" but not
        /// "...|PRM#SpeedReference". The comparison is ordinal.
        /// </summary>
        private static ParameterInfo Find(TreeNode tree, string parameterId)
        {
            ParameterInfo info = tree.Tag as ParameterInfo;
            if (info != null && info.Path.EndsWith("PRM#" + parameterId, StringComparison.Ordinal))
            {
                return info;
            }

            // The first match in node order is returned depth first. It is null when no node
            // matches.
            return tree.Nodes.Cast<TreeNode>().Select(n => Find(n, parameterId)).FirstOrDefault(i => i != null);
        }
    }
}
