/*
 * Install page that creates a new instance of the power tool type chosen by the typeid value.
 * RenderForm builds an ADD-mode options table from the type's XML data, limited to options flagged
 * for install. On first load, OnLoad fills that table with the configuration the backend returns
 * for this type and site. The button handler passes the entered values to the backend's Install
 * call.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.Configuration;


namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{	

	public class Install : SinglePowerToolOrgAdminPage
	{
		protected FormTable OptionsTable;
		protected PowerToolXMLData _ptdata;

		protected override void OnLoad(EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				EnsureChildControls();
				System.Collections.IDictionary idic = this.VSCBackend.GetInstanceConfiguration(_typeid, this.SiteInfo);
				this.OptionsTable.SetFormProperties(idic);
			}

			base.OnLoad (e);
		}
		
		public override void RenderForm()
		{
			// very simple for now... 

			_ptdata = this.VSCBackend.GetPowerToolXMLData(_typeid);
			// Stores the tool name for the login session under PowerToolName, the same key
			// ListInstallations sets.
			Globals.LoginLevelData["PowerToolName"] = _ptdata.Name;

			LanmeFen.UI.Html html = new LanmeFen.UI.Html();
			
			OptionsTable = new OptionsFormTable(_ptdata, new OptionsFormCondition(IsInstall));
			OptionsTable.Title = _ptdata.Name;
			OptionsTable.Mode = FormTableMode.ADD;

			OptionsTable.HasButtons = true;
			OptionsTable.Command += new CommandEventHandler(HandleButtonClick);

			HelpId = "wvh_Installing_an_instance_of_a_Power_Tool";

			html += OptionsTable;

			SetHtml( html );
		}

		private static bool IsInstall( PowerToolOption op )
		{
			return op.Install;
		}
		
		private void HandleButtonClick(object sender, CommandEventArgs e)
		{
			// get the type id
			PowerToolTypeKey typeId = this._typeid;

			if( e.CommandName == "cancel" )
			{
				// Passing false lets the current request finish instead of ending the response at
				// once.
				Response.Redirect("ListPowerTools.aspx", false );
				return;
			}

			if(Page.IsValid)
			{
				IDictionary dic = OptionsTable.GetFormProperties();

				try
				{
					this.VSCBackend.Install ( typeId, 
						SiteInfo, 
						dic );
				}
				catch( Exception ex )
				{
					// Kept in the session because the redirect below runs whether or not Install
					// succeeded, so the message appears on the next page.
					this.SetSessionErrorMessage( this._("MSGID_WVH_31D80CF3"), ex );
				}
				Response.Redirect(string.Format("ListInstallations.aspx?typeid={0}", typeId.ID), true );
			}
		}
	}
}
