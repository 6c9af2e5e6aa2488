namespace ScopeGUI.Services {
    ///<summary>
    /// Delegate used when ServicesManager needs to execute some
    /// internal service used by Services 
    /// </summary>
    public delegate ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService();
}
