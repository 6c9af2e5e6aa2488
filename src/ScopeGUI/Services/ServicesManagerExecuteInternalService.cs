namespace ScopeGUI.Services {
    /// <summary>
    /// Delegate to be called when some Service of the ServicesManager
    /// needs to call some service internally.
    /// Use this to not create a cycling dependency between GUILibrary and this
    /// model library.
    /// </summary>
    /// <param name="serviceId">Service ID</param>
    /// <param name="arguments">Arguments for this service</param>
    /// <returns>Return of this service</returns>
    public delegate object[] ServicesManagerExecuteInternalService(string serviceId, params object[] arguments);
}
