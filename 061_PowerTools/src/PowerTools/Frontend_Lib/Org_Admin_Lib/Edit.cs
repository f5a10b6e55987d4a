/*
 * Edit page for one installed power tool instance, whose key comes from the ptinstanceid query
 * value or, failing that, from the key remembered in LoginLevelData. RenderForm builds an options
 * table from the type's XML data, limited to options flagged for reconfiguration. On first load,
 * OnLoad fills that table with the instance's stored configuration. The save button sends the
 * edited values through the backend's Edit call and then returns to the installations list.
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
using Minonex.Services.PowerTools.WVH;

namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{	

	public class Edit : PowerToolsOrgAdminPage
	{
		protected PowerToolInstanceKey _ptikey;
		FormTable OptionsTable;

		/// <summary>
		/// Kept in ViewState so the type key survives postbacks.
		/// </summary>
		protected PowerToolTypeKey TypeID
		{
			get
			{
				return ViewState["pttkey"] as PowerToolTypeKey;
			}
			set
			{
				ViewState["pttkey"] = value;
			}
		}

		protected override void ReadQueryString()
		{
			// first: check if there's an id in the querystring
			if(Request["ptinstanceid"] != null)
			{
				// int.Parse throws on a non-numeric value. Storing the key lets later requests
				// without the query value keep working on the same instance.
				int id = int.Parse( Request["ptinstanceid"] );
				_ptikey = new PowerToolInstanceKey(id);
				// save this id for this page:
				Globals.LoginLevelData["PowerTool_PTInstanceID"] = _ptikey;
			}
			else
			{
				// no id found in the querystring...
				// is there one in LoginLevelData?
				PowerToolInstanceKey ptikey = Globals.LoginLevelData["PowerTool_PTInstanceID"] as PowerToolInstanceKey;
				if(ptikey != null)
				{
					_ptikey = ptikey;
				}
			}

			base.ReadQueryString();
		}

		protected override void OnLoad(EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				// Builds the child controls so OptionsTable exists before it is filled. The stored
				// InstanceData is deserialized into the dictionary the table takes.
				EnsureChildControls();
				this.OptionsTable.SetFormProperties((IDictionary) LanmeFen.WVH.MinonexFormatter.Deserialize(VSCBackend.GetPowerToolInstanceData(_ptikey).InstanceData));
			}
			base.OnLoad (e);
		}
		
		public override void RenderForm()
		{
			// very simple for now... 
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();
			TypeID = VSCBackend.GetPowerToolInstanceData(_ptikey).TypeID;
			// Only options whose Reconfigure flag is set are shown, through the IsReconfigure
			// filter.
			OptionsTable = new OptionsFormTable(VSCBackend.GetPowerToolXMLData(TypeID), new OptionsFormCondition(IsReconfigure));
			OptionsTable.Mode = FormTableMode.EDIT;
			OptionsTable.HasButtons = true;
			OptionsTable.Command += new CommandEventHandler(HandleButtonClick);
			html += OptionsTable;
			SetHtml(html);
		}

		private static bool IsReconfigure( PowerToolOption op )
		{
			return op.Reconfigure;
		}
		
		private void HandleButtonClick(object sender, CommandEventArgs e)
		{
			if( e.CommandName == "cancel" )
			{
				Response.Redirect("ListInstallations.aspx");
				return;
			}
			if(Page.IsValid)
			{
				IDictionary dic = OptionsTable.GetFormProperties();

				try
				{
					VSCBackend.Edit ( _ptikey, SiteInfo, dic );
					
					Response.Redirect("ListInstallations.aspx");
				}
				catch( Exception ex )
				{
					// No redirect follows a failure, so the error is shown on this page itself.
					SetErrorMessage( this._("MSGID_WVH_201EA5A2"), ex );
				}
			}
		}
	}
}
