/*
 * Carries a trace instance's id and the points newly added in one ReadTracePoints pass. The
 * dictionary reference is stored as given, not copied.
 */
using System;
using System.Collections.Generic;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class TraceDataUpdateEventArgs : EventArgs
    {
        private readonly string traceId;
        private readonly Dictionary<double, double> data;

        public TraceDataUpdateEventArgs(string traceId, Dictionary<double, double> data)
        {
            this.traceId = traceId;
            this.data = data;
        }

        public string TraceId
        {
            get { return this.traceId; }
        }

        public Dictionary<double, double> Data
        {
            get { return this.data; }
        }
    }
}
