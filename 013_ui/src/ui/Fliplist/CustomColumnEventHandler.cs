/*
 * Declares the delegate signature for handlers of custom column events.
 */
namespace LanmeFen.UI.Fliplist {
    public delegate void CustomColumnEventHandler(object sender, CustomColumnEventArgs e);
}
