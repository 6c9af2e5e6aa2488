// Stand-in for the framework's GUILibraryInterfaces: the settings of a file dialog.
namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>The settings of an open or save file dialog.</summary>
    public class FileDialogSettings
    {
        /// <summary>Initializes a new instance of the <see cref="FileDialogSettings"/> class.</summary>
        /// <param name="dialogType">OpenFileDialog or SaveFileDialog.</param>
        /// <param name="initialDirectory">The folder shown first.</param>
        /// <param name="fileName">The file name proposed.</param>
        /// <param name="filter">The filter, in the dialog filter form (Text|*.txt|...).</param>
        /// <param name="multiselect">Whether several files may be chosen.</param>
        public FileDialogSettings(string dialogType, string initialDirectory, string fileName, string filter, bool multiselect)
        {
            this.DialogType = dialogType;
            this.InitialDirectory = initialDirectory;
            this.FileName = fileName;
            this.Filter = filter;
            this.Multiselect = multiselect;
        }

        /// <summary>Gets the dialog type: OpenFileDialog or SaveFileDialog.</summary>
        public string DialogType { get; }

        /// <summary>Gets the folder shown first.</summary>
        public string InitialDirectory { get; }

        /// <summary>Gets the file name proposed.</summary>
        public string FileName { get; }

        /// <summary>Gets the filter.</summary>
        public string Filter { get; }

        /// <summary>Gets whether several files may be chosen.</summary>
        public bool Multiselect { get; }
    }
}
