using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// Holds the names of the device parameter attributes that the scope shows: the device model declares them
    /// as attributes of its Scope group.
    /// </summary>
    public class DeviceScopeAttributeMapping
    {
        #region Fields (1)

        private const string ScopeGroupPath = "MDL#DeviceParameters|GRP#Scope|ATB#";

        #endregion Fields

        #region Constructors (1)

        /// <summary>Initializes a new instance of DeviceScopeAttributeMapping from the device tree of the brick</summary>
        /// <param name="scopeGUIBrick">The brick, whose device tree root is the device parameters manager</param>
        public DeviceScopeAttributeMapping(ScopeGUIBrick scopeGUIBrick)
        {
            IParametersManagerPort devicePM = (IParametersManagerPort)scopeGUIBrick.devicesTreeParametersManagerPort.Element;
            UnitLabel = ((IAttribute)devicePM.GetElement(ScopeGroupPath + "UnitLabel")).AsString();
            DisplayParamAttribName = ((IAttribute)devicePM.GetElement(ScopeGroupPath + "DisplayParamAttribName")).AsString();
            EditParamAttribName = ((IAttribute)devicePM.GetElement(ScopeGroupPath + "EditParamAttribName")).AsString();
            LongLabel = ((IAttribute)devicePM.GetElement(ScopeGroupPath + "LongLabel")).AsString();
            ShortLabel = ((IAttribute)devicePM.GetElement(ScopeGroupPath + "ShortLabel")).AsString();
            ParameterCaption = ((ListOfStringsAttribute)devicePM.GetElement(ScopeGroupPath + "ParameterCaption")).AsList();
        }

        #endregion Constructors

        #region Properties (6)

        /// <summary>Gets the name of the attribute holding the unit.</summary>
        public string UnitLabel { get; private set; }

        /// <summary>Gets the name of the attribute holding the value shown.</summary>
        public string DisplayParamAttribName { get; private set; }

        /// <summary>Gets the name of the attribute holding the value edited.</summary>
        public string EditParamAttribName { get; private set; }

        /// <summary>Gets the name of the attribute holding the long label.</summary>
        public string LongLabel { get; private set; }

        /// <summary>Gets the name of the attribute holding the short label.</summary>
        public string ShortLabel { get; private set; }

        /// <summary>Gets the names of the attributes making up the caption.</summary>
        public List<string> ParameterCaption { get; private set; }

        #endregion Properties
    }
}
