namespace ScopeGUI.Architecture
{
    /// <summary>
    /// Changed event.
    /// </summary>
    /// <param name="sender"></param>
    public delegate void Changed(object sender);
}
