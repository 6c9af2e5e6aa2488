/*
 * Reads one scope type's capture-data description from the parameter model into this object.
 * LoadFromModel walks from the DeviceParameters model to its Scope group and then to the subgroup
 * named after the scope type. It reads whether capture is supported and, if so, the maximum
 * capture count. It then converts each parameter of the slow or fast capture group into a
 * CaptureDataParameterInfo and appends it to CaptureDataParameters.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Architecture
{
    public class CaptureSettings : IParameterModelAware
    {
        private readonly IList<IParameterInfo> captureDataParameters;
        private readonly string deviceName;
        private readonly ScopeType scopeType;
        /// <summary>
        /// Stays 0 until a load finds capture supported, since the early return skips reading the
        /// maximum.
        /// </summary>
        private int dataCaptureCount;
        private bool dataCaptureSupported;
        private DeviceScopeAttributeMapping scopeMapping;

        private const string _CaptureDataSupported = "CaptureDataSupported";
        private const string _GrpFastCaptureParameters = "FastSupportedCaptureDataParameters";
        private const string _GrpSlowCaptureParameters = "SlowSupportedCaptureDataParameters";
        private const string _MaxCaptureDataSupported = "MaxCaptureDataSupported";

        public CaptureSettings(ScopeType scopeType, string deviceName, DeviceScopeAttributeMapping scopeMapping)
        {
            // An empty name is rejected with ArgumentNullException, the same as null.
            if (string.IsNullOrEmpty(deviceName))
                throw new ArgumentNullException("deviceName");
            if (scopeMapping == null)
                throw new ArgumentNullException("scopeMapping");

            this.scopeType = scopeType;
            this.deviceName = deviceName;
            this.scopeMapping = scopeMapping;
            // Starts empty; LoadFromModel only appends to it, so loading twice adds every
            // parameter again.
            this.captureDataParameters = new List<IParameterInfo>();
        }

        public IList<IParameterInfo> CaptureDataParameters
        {
            get { return this.captureDataParameters; }
        }

        public int MaxDataCapture
        {
            get { return this.dataCaptureCount; }
            set { this.dataCaptureCount = value; }
        }

        public bool DataCaptureSupported
        {
            get { return this.dataCaptureSupported; }
            set { this.dataCaptureSupported = value; }
        }

        /// <summary>
        /// Returns false when the DeviceParameters model, its Scope group or the scope-type
        /// subgroup is missing. Returns true otherwise, including when capture is unsupported.
        /// </summary>
        public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager serviceManager)
        {
            IModel deviceModel = parametersManagerPort.GetModel("DeviceParameters");
            if (deviceModel == null)
                return false;
            if (deviceModel.GetGroup("Scope") == null)
                return false;
            // The subgroup name is the enum member name, e.g. "SlowScope" for ScopeType.SlowScope.
            IGroup rootScopeGroup = deviceModel.GetGroup("Scope").GetSubgroup(this.scopeType.ToString());
            if (rootScopeGroup == null)
                return false;

            this.dataCaptureSupported = ((IAttribute) rootScopeGroup.GetAttribute(_CaptureDataSupported)).AsBoolean();
            // With capture unsupported, MaxDataCapture and CaptureDataParameters keep whatever
            // values they already had.
            if (!this.dataCaptureSupported)
                return true;

            // int.Parse throws on non-integer text, so a malformed attribute surfaces as an
            // exception rather than as a false result.
            this.dataCaptureCount = int.Parse(((IAttribute) rootScopeGroup.GetAttribute(_MaxCaptureDataSupported)).AsString());

            // get fast or slow group
            IGroup scopeCaptureGroup;
            // Any scope type other than SlowScope reads the fast group.
            if (this.scopeType == ScopeType.SlowScope)
                scopeCaptureGroup = rootScopeGroup.GetSubgroup(_GrpSlowCaptureParameters);
            else
                scopeCaptureGroup = rootScopeGroup.GetSubgroup(_GrpFastCaptureParameters);

            foreach (IParameter parameter in scopeCaptureGroup.GetParameters())
            {
                var captureDataParameterInfo = new CaptureDataParameterInfo(parameter.Id, parameter, this.scopeMapping);
                // The parameter is first wrapped with its Id and the scope mapping. The utility's
                // return value, not the wrapper itself, is what gets stored.
                this.captureDataParameters.Add(Utility._GetParameterInfoFromModel<CaptureDataParameterInfo>(captureDataParameterInfo, this.deviceName, parameter, this.scopeMapping));
            }
            return true;
        }
    }
}
