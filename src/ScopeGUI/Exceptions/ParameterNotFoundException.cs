namespace ScopeGUI
{
    using System;

    /// <summary>
    /// A class as a custom excepion for  parameter not found issue.
    /// </summary>
    public class ParameterNotFoundException : Exception
    {
        private string parameterPath;

        /// <summary>
        /// Creates a new instance of the ParameterNotFoundException exception class.
        /// </summary>
        /// <param name="path">Missing parameter name.</param>
        public ParameterNotFoundException(string path)
        {
            // The path is not passed to the base constructor, so Message does not contain it. Read
            // ParameterPath to find the missing parameter.
            this.parameterPath = path;
        }

        /// <summary>
        /// Gets or sets Missing parameter name.
        /// </summary>
        public string ParameterPath
        {
            get
            {
                return parameterPath;
            }
            set
            {
                parameterPath = value;
            }
        }
    }
}
