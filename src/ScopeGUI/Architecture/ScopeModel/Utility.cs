using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Controller;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>Helpers of the scope.</summary>
    public static class Utility
    {
        public static bool SaveScopeConfiguration(IScopeConfiguration scopeConfiguration, string fileName, UserPreference userPreference) { throw new System.NotImplementedException(); }

        public static object[] IsFileOpenOrReadOnly(ref string fileName) { throw new System.NotImplementedException(); }

        public static string GetFileOfTypeDialog(IFunctionsProvider functionsProvider, IKernel kernel, GUILibraryInterfaces.DialogBox.FileDialogSettings settings) { throw new System.NotImplementedException(); }

        public static T GetParameterInfoFromDeviceModel<T>(IDeviceModel deviceModel, ScopeType scopeType, string deviceName, string parameterPath) where T : ParameterInfo { throw new System.NotImplementedException(); }

        public static T _GetParameterInfoFromModel<T>(T parameterInfo, string deviceName, IParameter parameter, DeviceScopeAttributeMapping scopeMapping) where T : ParameterInfo { throw new System.NotImplementedException(); }

        public static string _GetIdFromModelParameterPath(string parameterPath) { throw new System.NotImplementedException(); }

        public static RateDuration GetRateDurationFromGroup(IGroup group) { throw new System.NotImplementedException(); }

        public static Preset GetPresetFromGroup(IGroup group) { throw new System.NotImplementedException(); }

        public static string GetToolTip(ParameterInfo parameterInfo) { throw new System.NotImplementedException(); }
    }
}
