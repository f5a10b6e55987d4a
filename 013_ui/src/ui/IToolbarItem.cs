/*
 * Describes the toolbar element that an action drives: label, enabled state, tooltip, ids and
 * confirmation text. The link variant adds a target URL.
 */
namespace LanmeFen.UI
{
    public interface IToolbarItem
    {
        string Text { get; set; }
        bool Enabled { get; set; }
        string ToolTip { get; set; }
        string ID { get; set; }
        string ConfirmationMsg { get; set; }
        string ClientID { get; }
    }

    public interface IToolbarLink : IToolbarItem
    {
        string NavigateUrl { get; set; }
    }
}
