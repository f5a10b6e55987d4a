/*
 * Sets up the fliplist of email templates when it initializes. It sets the list ID and title and
 * shows every item at once. It adds an actions column with an edit link, a name column linking to
 * the same edit page, and a description column.
 */
using System;

namespace Minonex.CP.email_templates
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using LanmeFen.UI.Fliplist;

	class EmailTemplatesList : LanmeFen.UI.Fliplist.Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			ID = "emailtemplates";

			//Main title
			this.Title = @_("MSGID_58");
			ShowAlwaysAllItems = true;

			// Define the action column and add a link

			ActionsColumn actionsCol = new ActionsColumn("templateid", @_("MSGID_892"));
			// {0} is filled with the row's templateid value, the key named in the ActionsColumn
			// constructor.
			actionsCol.Actions+=new ActionLink(ActionType.EDIT, "edit_template.aspx?templateid={0}");			
			actionsCol.Command+=new System.Web.UI.WebControls.CommandEventHandler(ParentCommandHandler);
			actionsCol.ItemStyle.Width=120;
			AddColumn(actionsCol);

			// End Add the action column

			// Name
		
			HLinkColumn linkCol = new HLinkColumn("DisplayName", @_("MSGID_1035"));
			linkCol.DataNavigateUrlField = "templateid";
			linkCol.DataNavigateUrlFormatString = "edit_template.aspx?templateid={0}";
			AddColumn(linkCol, true, false, false);
		            
			AddColumn("description", @_("MSGID_535"));
		}
	}
}
