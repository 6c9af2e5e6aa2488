using ParametersManager.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture {
    /// <summary>
    /// Represents a model aware of Fmk contract
    /// </summary>
    public interface IParameterModelAware {

        /// <summary>
        /// The main method to change model.
        /// </summary>
        /// <param name="parametersManagerPort">Fmk Contract</param>
        /// <param name="servicesManager">The ServiceManager</param>
        /// <returns>True in case file was successfully loaded. False otherwise.</returns>
        bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager servicesManager);
    }
}
