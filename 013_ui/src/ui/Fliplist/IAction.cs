using System.Web.UI;
using System.Data;

namespace LanmeFen.UI.Fliplist
{
	/// <summary>
	/// Summary description for IAction.
	/// </summary>
	public interface IAction
	{
        ActionType ActionType { get; }
        bool EncodeUrl { get; set; }

		string ActionID { get; set; }
        string Text { get; }
        IToolbarItem ToolbarItem { get; set; }
        string ConfirmationMsg { get; set; }
        bool CausesValidation { get; set; }

        string RenderJavascriptValue( Control commandHandler,
                                      string val, DataRowView datarowview );
    }

    /// <summary>
    /// Summary description for IActionsColumn.
    /// </summary>
    public interface IActionsColumn 
    {
        /// <summary>
        /// Returns the Column's Actions
        /// </summary>
        ActionsCollection Actions
        {
            get;
            set;
        }
    }
}
