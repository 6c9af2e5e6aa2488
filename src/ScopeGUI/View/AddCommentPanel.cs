using System.Windows.Forms;
using GUIManager.Architecture;

namespace ScopeGUI.View
{
    /// <summary>
    /// The dialog panel that lets the user write the comment of a trace (Constants.DialogPanelAddComment).
    /// Argument: the current comment; result: the new comment.
    /// </summary>
    public class AddCommentPanel : UserControl, IDialogPanel
    {
        private readonly TextBox comment = new TextBox { Dock = DockStyle.Fill, Multiline = true };

        /// <summary>
        /// Initializes a new instance of the <see cref="AddCommentPanel"/> class.
        /// </summary>
        public AddCommentPanel()
        {
            this.Controls.Add(this.comment);
        }

        /// <inheritdoc />
        public void SetArguments(object[] arguments)
        {
            this.comment.Text = arguments[0] as string;
        }

        /// <inheritdoc />
        public object[] GetResults()
        {
            return new object[] { this.comment.Text };
        }
    }
}
