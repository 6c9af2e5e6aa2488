namespace ScopeGUI
{
    using System;

    /// <summary>
    /// A class as a custom excepion for invalid scope configuration file.
    /// </summary>
    public class InvalidScopeConfigFileException : Exception
    {
        /// <summary>
        /// Creates a new instance of the InvalidScopeConfigFileException exception class.
        /// </summary>
        public InvalidScopeConfigFileException()
            : base()
        {
        }
    }
}
