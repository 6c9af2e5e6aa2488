namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>Holds one code of an enumerated model attribute with its displayed value.</summary>
    public class EnumDataObject
    {
        #region Constructors (1)

        /// <summary>Initializes a new instance of EnumDataObject</summary>
        /// <param name="id">The code</param>
        /// <param name="value">The displayed value</param>
        public EnumDataObject(string id, string value)
        {
            this.Id = id;
            this.Value = value;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>Gets the code.</summary>
        public string Id { get; private set; }

        /// <summary>Gets the displayed value.</summary>
        public string Value { get; private set; }

        #endregion Properties

        /// <summary>Returns the displayed value.</summary>
        /// <returns>The displayed value.</returns>
        public override string ToString()
        {
            return this.Value;
        }
    }
}
