/*
 * Builds the organization dashboard section for users and mail: a title row, a left "current
 * usage" table and a right table of action commands. CreateLeftPanel adds labelled two-column
 * rows, each tagged with a string key, and PrepareDataForLeftPanel later fills them by passing a
 * dictionary with the same keys to TwoColRow.SetValues, so the two key sets must stay in step. The
 * user count shows as current over maximum, read from the web hosting configuration.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI;
using LanmeFen.UI.Controls;
using Minonex.WVH;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{	
	internal class UsersAndMailboxesDashboardSection : DashboardSection
	{
		/// <summary>
		/// Set in CreateLeftPanel; PrepareDataForLeftPanel does not read it and reaches the rows
		/// through the panel instead.
		/// </summary>
		private SectionTable _leftTable;

		override protected void OnInit(EventArgs e)
		{
			// The base call runs first so that TitleRow exists before its description and image
			// are set here.
			base.OnInit(e);

			this.Title = _("MSGID_WVH_28CF1C69" /* Users & Mailboxes */);
			this.TitleRow.Description = _("MSGID_WVH_27804CEE" /* Summary information about user and mailbox usage for this organization. You can also create new users and change their disk space, bandwidth and email quotas. */);
			this.TitleRow.ImageUrl = "site-user-mail.gif";

			// Ignite Categories
			this.IgniteCategories = new String[] {
				"mail",
			};
		}

		override protected void CreateLeftPanel(TableCell parentCell, Panel parentPanel)
		{
			_leftTable = new SectionTable();
			parentPanel.Controls.Add(_leftTable);
			_leftTable.Title = _("MSGID_WVH_27EBDE47" /* Current usage */);
			_leftTable.ColumnCount = 2;

			// user summary
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_17690F8E" /* Users */), "users"));
			// The second argument is the key the value dictionary in PrepareDataForLeftPanel uses
			// to find this row.
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_2EF2408D" /* Disk used */), "diskUsed"));

			// mail summary
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_153005C" /* Messages in queue */), "mailsInQueue"));
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_D9EDF29" /* Mail queue size */), "mailQueueSize"));
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_3446A3C5" /* Aliases */), "aliases"));
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_D30F9C4" /* Auto-responders */), "responders"));
			_leftTable.Rows.Add(new RightAlignTwoColRow(_("MSGID_WVH_1A6EFD65" /* Mailing lists */), "mailingLists"));
		}

		override protected void PrepareDataForLeftPanel(TableCell parentCell, Panel parentPanel)
		{
			// Get webhosting stuff
			VirtualServiceInfo wh = ServiceAccess.GetVirtualServiceInfo("WebHosting");
			// The config mapper is looked up by type from the service's configuration, and its
			// counters feed the users row.
			WebHostingConfig whConfig = (WebHostingConfig) wh.VirtualService.config.GetMapper(typeof(WebHostingConfig));

			// Get Data first
			IDictionary data = new Hashtable();
			// With 3 current users and a limit of 10 this yields "3/10".
			data["users"] = String.Format("{0}/{1}", whConfig.CurrentUsersCount, whConfig.MaxUsers);
			data["diskUsed"] = "85 MB";
			data["mailsInQueue"] = "37";
			data["mailQueueSize"] = "157 MB";
			data["aliases"] = "30";
			data["responders"] = "5";
			data["mailingLists"] = "7";

			// Values go to rows by matching dictionary keys to the keys given in CreateLeftPanel.
			TwoColRow.SetValues(parentPanel, data);
		}

		override protected void CreateCenterPanel(TableCell parentCell, Panel parentPanel)
		{
			SectionTable table = new SectionTable();
			parentPanel.Controls.Add(table);
			table.Title = _("MSGID_WVH_694C335" /* Web Site Statistics */);
		}

 		override protected void CreateRightPanel(TableCell parentCell, Panel parentPanel)
		{
			SectionTable table = new SectionTable();
			parentPanel.Controls.Add(table);
			table.Title = _("MSGID_WVH_1299DA31" /* Actions */);

			// Each CommandRow gets only an action name, so its label and link come from that name.
			table.Rows.Add(new CommandRow("list_users"));
			table.Rows.Add(new CommandRow("add_user"));
			table.Rows.Add(new CommandRow("import_users"));
			table.Rows.Add(new CommandRow("notify_users"));
			table.Rows.Add(new CommandRow("list_user_templates"));
			table.Rows.Add(new CommandRow("email_templates"));
		}
	}
}
