using System.Windows.Forms;
using GUIManager.Architecture;

namespace ScopeGUI.View
{
    /// <summary>
    /// The dialog panel that lets the user choose a parameter in a parameter tree (Constants.DialogPanelSelectParameter).
    /// Argument: the tree node of a controller's GetParameterList(); result: the ParameterInfo chosen, or null.
    /// </summary>
    public class SelectParameterPanel : UserControl, IDialogPanel
    {
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private ParameterInfo chosen;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectParameterPanel"/> class.
        /// </summary>
        public SelectParameterPanel()
        {
            this.Controls.Add(this.tree);

            // Kept on selection: under Mono the tree loses its selection when the host closes the dialog.
            this.tree.AfterSelect += (s, e) => this.chosen = e.Node.Tag as ParameterInfo;
        }

        /// <inheritdoc />
        public void SetArguments(object[] arguments)
        {
            this.tree.Nodes.Clear();
            this.tree.Nodes.Add((TreeNode)arguments[0]);
            this.tree.ExpandAll();
        }

        /// <inheritdoc />
        public object[] GetResults()
        {
            return new object[] { (this.tree.SelectedNode == null ? null : this.tree.SelectedNode.Tag as ParameterInfo) ?? this.chosen };
        }
    }
}
