using System;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>Provides data about a removed trace.</summary>
    public class TraceRemovedEventArgs : EventArgs
    {
        #region Fields (1) 

        private readonly string traceId;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>Initializes a new instance of TraceRemovedEventArgs</summary>
        /// <param name="traceId">The trace identifier</param>
        public TraceRemovedEventArgs(string traceId)
        {
            // No null or empty check is made.
            this.traceId = traceId;
        }

        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// Read-only, so handlers all see the identifier given at construction.
        /// </summary>
        public string TraceId
        {
            get { return traceId; }
        }

        #endregion Properties 
    }
}
