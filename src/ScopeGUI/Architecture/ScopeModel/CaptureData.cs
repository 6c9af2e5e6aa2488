using System.Collections.Generic;
using ParametersManager.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>Holds the capture data of a scope.</summary>
    public class CaptureData
    {
        public CaptureData(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager servicesManager)
        {
            throw new System.NotImplementedException();
        }

        public bool CaptureEnable { get; set; }

        public List<ParameterInfo> ParametersList { get; }

        public string ModelParameterDeviceNamesList { get; set; }

        public string ModelParametersList { get; set; }

        public string ModelParametersValues { get; set; }

        internal bool AddParameter(CaptureDataParameterInfo parameterInfo) { throw new System.NotImplementedException(); }

        internal bool RemoveParameter(CaptureDataParameterInfo parameterInfo) { throw new System.NotImplementedException(); }

        internal bool ModifyParameter(CaptureDataParameterInfo oldParameterInfo, CaptureDataParameterInfo newParameterInfo) { throw new System.NotImplementedException(); }

        internal CaptureDataParameterInfo GetParameter(string path, string deviceName) { throw new System.NotImplementedException(); }

        internal void ReloadParameterList(ScopeType scopeType) { throw new System.NotImplementedException(); }
    }
}
