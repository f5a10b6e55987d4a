/*
 * Lists host headers and handles their removal. list_hostheader shows a HostHeaderList bound to
 * HostHeaderListData and adds a toolbar link to a create page. Each row keeps its HostHeaderInfo
 * in the hhinfo column. The edit link uses that column, and the row's remove action passes its
 * value back as the command argument. List_Action_Handler converts that object to an EDictionary,
 * asks the backend to remove it and reloads the page.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.SDK.I18N;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using Minonex.Web.Misc;
using Minonex.Web.UI.WP2;

using LanmeFen.CP;
using LanmeFen.WVH.IIS;
using LanmeFen.WVH;
using Minonex.CoreLib.CP;
using Action = LanmeFen.UI.Fliplist.Action;

namespace Minonex.Services.w3svc
  {
	public class list_hostheader : W3svcOrgAdminPage
	  {
		private HostHeaderList m_hostheaderlist;
	    public override void RenderForm()
	      {
		      Html html = new Html();
				m_hostheaderlist = new HostHeaderList();
				
				m_hostheaderlist.GlobalActions.Add(new ToolbarLink(_("MSGID_WVH_7BA9845"),"create_hostheader.aspx" ));
				m_hostheaderlist.DataSource = new HostHeaderListData(VSCBackend);
				m_hostheaderlist.Command += new CommandEventHandler(List_Action_Handler);
				HelpId = "iis_view_host_header";
				html += m_hostheaderlist;
				this.SetHtml(html);
		 }

	    private void List_Action_Handler(object sender, CommandEventArgs e) 
		  {
			// Only the remove command is handled; every other command returns at once.
			if (e.CommandName != "remove") 
			{
				return ;
			}
			// The actions column is keyed by hhinfo, so the command argument is expected to be the
			// row's HostHeaderInfo.
			HostHeaderInfo hhinfo = (HostHeaderInfo) e.CommandArgument;
			try{
				EDictionary	hhinfocollection = EDictionary.Class2EDictionary(hhinfo);
				VSCBackend.RemoveHostHeader(hhinfocollection);
			}
			catch(Exception ex)
			{
				string errorMessage =  string.Format(_("MSGID_WVH_10341C59"),ex.Message);
		
				SetErrorMessage(errorMessage);
			}
			// This redirect runs after both a successful and a failed removal, reloading the list
			// either way.
			Response.Redirect("list_hostheader.aspx" );
		  }
	  }

	    internal class HostHeaderList : LanmeFen.UI.Fliplist.Fliplist
		  {
		    protected override void OnInit(EventArgs e)
		      {
		        ID = "hostheaders";
		        Title = _("MSGID_WVH_34C20A3B");
				ShowAlwaysAllItems = true;
				// The remove action and the edit link both read the hhinfo column, which holds the
				// whole HostHeaderInfo.
				ActionsColumn actioncol = new ActionsColumn("hhinfo");
				actioncol.Actions += new Action(ActionType.Remove,false);
				actioncol.Actions += new ActionLink(ActionType.Edit, "edit_hostheader.aspx?hhinfo={0}");
				actioncol.Command += new CommandEventHandler(this.ParentCommandHandler);
				AddColumn(actioncol);	

				AddColumn("name",_("MSGID_WVH_3021DD02"),true,false,false);
				AddColumn("port",_("MSGID_WVH_D63445"),false,false,false);
		        
		      }
		  }

		internal class HostHeaderListData : LanmeFen.DataSource
		  {
		    private W3SvcVSCBackend _backend;
		    public HostHeaderListData(W3SvcVSCBackend backend)
		      {
		        _backend = backend;
		      }

		    protected override DataView GetData()
		      {
				EDictionary hhinfo = _backend.ListHostHeader();
				// A null result from the backend becomes an empty list rather than an error.
				if(hhinfo == null) 
				{
					hhinfo = new EDictionary();
				}
				Hashtable table = (Hashtable)hhinfo;
                

                DataTable dt = new DataTable("Fliplist Data Table");
		        dt.Columns.Add(new DataColumn("name", typeof(string)));
		        dt.Columns.Add(new DataColumn("port", typeof(string)));
		        dt.Columns.Add(new DataColumn("hhinfo", typeof(HostHeaderInfo)));
				// Each value must be a HostHeaderInfo, or the typed foreach throws an
				// InvalidCastException.
				foreach (HostHeaderInfo hh in table.Values)
		          {
					// Entries whose name is the empty string are left out of the list; a null name
					// does not match this test and is listed.
					if(hh.Name == "")
						continue;
		            DataRow row;
		            row = dt.NewRow();
		            row["name"] = hh.Name;
		            row["port"] = hh.Port;
		            row["hhinfo"] = hh;
		            dt.Rows.Add(row);
		          }

		        return dt.DefaultView;
		      }
		  }
  }
