/*
 * Lists the installed instances of one power tool type and lets the user install a new one, open
 * an existing one, or uninstall one. The page builds a fliplist whose rows come from
 * PowerToolInstanceDataSource. That data source asks the backend for instances of the current type
 * and turns them into a DataTable whose column names match those the fliplist's columns bind to.
 * Uninstall commands from the list reach HandleCommands, which calls the backend and then
 * redirects back to this page with the same type id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP;
using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.Fliplist;
using Minonex.Services.PowerTools.WVH;

namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{
	public class ListInstallations : SinglePowerToolOrgAdminPage
	{
		// if typeid is set in the query string, this will be used and loaded to $PowerToolName
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			// Only on the first request: puts the type's display name under PowerToolName in
			// LoginLevelData. Page_Load is attached to Load in InitializeComponent.
			if(!this.IsPostBack)
			{
				PowerToolTypeData data = this.VSCBackend.GetPowerToolTypeData(_typeid);
				Globals.LoginLevelData["PowerToolName"] = data.DisplayName;
			}
		}
		
		public override void RenderForm()
		{
			// very simple for now... 
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();
			
			PowerToolInstanceFliplist fliplist = new PowerToolInstanceFliplist();

			// add our "Install new instance" link:
			string url = String.Format("Install.aspx?typeid={0}", _typeid.ID);
			// The global install link carries the current type id, so Install.aspx opens for the
			// same type.
			fliplist.GlobalActions.Add( new ToolbarLink(this._("MSGID_WVH_5193FA3"), url ) );

			fliplist.Command += new CommandEventHandler( HandleCommands );
			fliplist.ShowAlwaysAllItems = true;
			fliplist.DataSource = new PowerToolInstanceDataSource(_typeid, VSCBackend);

			HelpId = "wvh_Viewing_the_list_of_instances_of_a_Power_Tool";

			html += fliplist;

			SetHtml( html );
		}
		
		private void HandleCommands(object sender, CommandEventArgs args)
		{
			if( args.CommandName == "uninstall" )
			{
				try
				{
					// The command argument is cast to int and used as the instance id of the
					// clicked row.
					PowerToolInstanceKey key = new PowerToolInstanceKey((int)args.CommandArgument);
					VSCBackend.Uninstall( key, SiteInfo );
				}
				catch( Exception ex )
				{
					// Kept in the session because the redirect that follows would otherwise drop
					// the message.
					SetSessionErrorMessage( this._("MSGID_WVH_121C96E5"), ex );
				}
				// redirect to ourselves
				string url = String.Format( "ListInstallations.aspx?typeid={0}", _typeid.ID );
				// Redirecting with the typeid reloads the list for the same type and ends the
				// response.
				Response.Redirect( url, true );
			}
		}
		
		#region Web Form Code
		
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(Page_Load);
		}
		
		#endregion
	}

	internal class PowerToolInstanceFliplist : Fliplist
	{
		protected override void OnInit(EventArgs e)
		{
			this.Title = this._( "MSGID_WVH_250C1F99" );

			// Actions are keyed by the instanceid column, and their commands are passed to the
			// fliplist's ParentCommandHandler.
			ActionsColumn actionCol = new ActionsColumn("instanceid" );
			actionCol.Command += new CommandEventHandler( this.ParentCommandHandler );
			actionCol.ItemStyle.Width = new Unit( 30, UnitType.Pixel );
			// {0} is filled with the row's instanceid; an id of 7 gives
			// Overview.aspx?ptinstanceid=7.
			actionCol.Actions += new ActionLink( LanmeFen.UI.Fliplist.ActionType.PREVIEW, "Overview.aspx?ptinstanceid={0}" );
			LanmeFen.UI.Fliplist.Action uninstallAction = new LanmeFen.UI.Fliplist.Action( LanmeFen.UI.Fliplist.ActionType.Uninstall );
			// Uninstall asks for confirmation before its command is raised.
			uninstallAction.ConfirmationMsg = this._("MSGID_WVH_31728953");
			actionCol.Actions += uninstallAction;

			this.AddColumn( actionCol );

			/* Display Name */
			HLinkColumn displayCol = new HLinkColumn( "displayname", this._("MSGID_WVH_39F1A3EB") );
			displayCol.DataNavigateUrlField = "instanceid";
			displayCol.DataNavigateUrlFormatString = "Overview.aspx?ptinstanceid={0}";
			this.AddColumn( displayCol );

			CustomColumn InstanceDescriptionCol  = new CustomColumn( this._("MSGID_WVH_15FCE9E4") );
			InstanceDescriptionCol.Renderer += new CustomColumnEventHandler( RenderInstanceDescription );
			this.AddColumn( InstanceDescriptionCol );
		}
		
		private static void RenderInstanceDescription(object sender, CustomColumnEventArgs e)
		{
			// Nothing is drawn when the cell has no data item.
			if( e.Item == null )
				return;

			string desc = e.Item.Row["inst_description"] as string;
			// Descriptions starting with "http" become links that open in a new window, with the
			// link text HTML-encoded. All other descriptions go into an EncLabel.
			if(desc.StartsWith("http"))
			{
				HyperLink link = new HyperLink();
				link.Text = HtmlUtil.Encode(desc);
				link.NavigateUrl = desc;
				link.Target = "_blank";
				e.Cell.Controls.Add(link);
			}
			else
			{
				e.Cell.Controls.Add( new EncLabel( desc ) );
			}
		}
	}

	internal class PowerToolInstanceDataSource : DBDataSource
	{
		PowerToolTypeKey _typeid;
		PowerToolsVSCBackend _backend;

		public PowerToolInstanceDataSource(PowerToolTypeKey typeid, PowerToolsVSCBackend backend)
		{
			_typeid = typeid;
			this._backend = backend;
		}

		protected override DataView GetData(SearchObject search)
		{
			// Restricts the backend search to instances of this page's type.
			search.AddComparison( "TypeID", _typeid.ID );
			PowerToolInstanceData[] dataArray = _backend.GetPowerToolInstanceDataList(search);
		
			DataTable dataTable = new DataTable("PowerToolInstances");
		
			// itemCount is the number of instances returned for this search.
			itemCount = dataArray.Length;
			// Column names match the fields the fliplist binds: instanceid for actions and links,
			// displayname, and inst_description.
			dataTable.Columns.Add( "typeid", typeof(int) );
			dataTable.Columns.Add( "instanceid", typeof(int) );
			dataTable.Columns.Add( "displayname", typeof(string) );
			dataTable.Columns.Add( "inst_description", typeof(string) );
			foreach( PowerToolInstanceData data in dataArray )
			{
				DataRow row = dataTable.NewRow();
				row["typeid"] = data.TypeID.ID;
				row["instanceid"] = data.InstanceID.ID;
				row["displayname"] = data.DisplayName;
				row["inst_description"] = data.InstanceDescription;
				dataTable.Rows.Add( row );
			}

			DataView view = dataTable.DefaultView;
			return view;
		}
	}
}
