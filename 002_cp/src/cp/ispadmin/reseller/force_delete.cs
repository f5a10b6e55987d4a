/*
 * Asks for confirmation before forcing removal of the organization whose name the sites list
 * stored in the login-level data under "siteName". The sites list sends the user here when an
 * ordinary removal fails because services cannot be accessed. Rendering builds a warning table
 * naming the site, followed by OK and Cancel buttons. OK calls the provisioning engine's
 * DeleteSite with true as its second argument and returns to list.aspx; Cancel just returns.
 */
namespace Minonex.CP.ispadmin.reseller
{
	using System;
	using LanmeFen.UI;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using LanmeFen;
	using LanmeFen.UI.Fliplist;
	using Minonex.CP.Lib;
	using Minonex.CP;
	using Minonex.WVH;
	using Minonex.CP.ispadmin.sites;

	/// <summary>
	/// Renders the forced organization deletion page. 
	/// </summary>
	[SecRoleAccess( SecondaryLoginRole.superuser | SecondaryLoginRole.Operator )]
	public class force_delete : OrgBasePage
	{
		/// <summary>
		/// Renders the confirmation message and buttons.
		/// </summary>
		protected override void RenderCanvas() 
		{
			// The sites list action handler writes this value; a null or empty value sends the
			// user back to list.aspx rather than showing a warning with no name.
			string siteName = (string)Globals.LoginLevelData[ "siteName" ];
			if ( siteName != null && siteName != "" ) 
			{
				Html html = new Html();
				html += CreateMessage( siteName );
				html += "<br>";
				html += "<Center>";
				Button btOk = new Button();
				btOk.Text = "OK";
				btOk.Command += new CommandEventHandler(this.OK_Button_Command);
				btOk.Width = Unit.Pixel( 50 );
				html += btOk;
				html += "&nbsp;&nbsp;&nbsp;&nbsp;";

				// The variable is reused for the Cancel button; the OK button already added to the
				// Html keeps its own instance.
				btOk = new Button();
				btOk.Text = "Cancel";
				btOk.Command += new CommandEventHandler(this.Cancel_Button_Command);
				btOk.Width = Unit.Pixel( 50 );
				html += btOk;
				html += "</Center>";
				this.SetHtml( html );
				return;
			}
			else
			{
				Response.Redirect("list.aspx");				
			}
		}

		private LanmeFen.UI.HtmlStringTable CreateMessage(string sitename)
		{
			// The name is HTML-encoded once and inserted twice in bold, so markup in a site name
			// shows as text instead of changing the warning. The _ results are joined with literal
			// bold and break tags, and the whole string becomes one row of a table whose body
			// cells use the error class.
			string encodedName = System.Web.HttpUtility.HtmlEncode( sitename );
			string msg = "";
			msg += _("MSGID_328369F8");
			msg += "<b>\"" + encodedName + "\" </b>";
			msg += _("MSGID_3A47526D");
			msg += "<br><br>";
			msg += _("MSGID_BA43B74");
			msg += "<b>" + encodedName + "</b>" ;
			msg += _("MSGID_D15F7A1");
			msg += "<br><br>";
			msg += _("MSGID_26C7E60D");
			msg += "<b>";
			msg += _("MSGID_395");
			msg += "</b>";
			msg += _("MSGID_2C38B109");
			LanmeFen.UI.HtmlStringTable table = new LanmeFen.UI.HtmlStringTable();
			table.body_cell_class = "class=error";
			table.Title = _("MSGID_737");
			table.AddRow ( msg );
			return table;

		}

		private TableCell RenderOKButtonCell() 
		{
			TableCell c = new TableCell();
			c.HorizontalAlign = HorizontalAlign.Center;
			Button btOk = new Button();
			btOk.Text = "OK";
			c.Controls.Add( btOk );
			btOk.Command += new CommandEventHandler(this.OK_Button_Command);
			btOk.Width = Unit.Pixel( 50 );

			return c;
		}
		private TableCell RenderCancelButtonCell() 
		{
			TableCell c = new TableCell();
			c.HorizontalAlign = HorizontalAlign.Center;
			Button btOk = new Button();
			btOk.Text = "Cancel";
			c.Controls.Add( btOk );
			btOk.Command += new CommandEventHandler(this.Cancel_Button_Command);
			btOk.Width = Unit.Pixel( 50 );

			return c;
		}
		

		/// <summary>
		/// Deletes the organization given by OrgName through the current provisioning engine,
		/// passing true where the sites list passes false. On success the user goes back to the
		/// list; an exception from the deletion is shown through SetErrorMessage and the page
		/// stays.
		/// </summary>
		private void OK_Button_Command(object sender, CommandEventArgs e) 
		{
			try
			{
				// perform deletion for site
				ConnectionManager.CurrentProvEngine().DeleteSite( new OUKey(OrgName), true);
				Context.Response.Redirect("list.aspx");
			}
			catch(Exception ex)
			{
				SetErrorMessage( _("MSGID_925"), ex );	
			}
		}
		private void Cancel_Button_Command(object sender, CommandEventArgs e) 
		{
			Response.Redirect( "list.aspx" );
		}


	}
}
