namespace LanmeFen.UI.TreeView {
    /// <summary>
    /// This is a Command Handler. When the Command is raised on a DataGrid object, this delegate is called.
    /// </summary>
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
}
