/*
 * Lists subdomains and handles their edit and remove actions. list_subdomain shows a SubDomainList
 * bound to SubDomainListData and adds a toolbar link to a create page. Rows hold only the
 * MetaIndex, in the metaid column, and the name, and the MetaIndex is the argument of both row
 * actions. Edit stores it in session state and redirects to the edit page. Remove deletes the
 * subdomain with that index through the backend and reloads the list.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.WVH.IIS;
using LanmeFen.SDK.I18N;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using Minonex.Web.Misc;
using Minonex.Web.UI.WP2;
using Minonex.CoreLib.EventLogManager;
using Action = LanmeFen.UI.Fliplist.Action;
using I18N = LanmeFen.UI.I18N;

namespace Minonex.Services.w3svc
  {
	public class list_subdomain : W3svcOrgAdminPage
	  {
	    
	    public override void RenderForm()
	      {
        Html html = new Html();
        SubDomainList subDomList = new SubDomainList();
		subDomList.GlobalActions.Add(
						new ToolbarLink(
								_("MSGID_WVH_40BA175"),
								"create_subdomain.aspx" )
									);
        subDomList.DataSource = new SubDomainListData(VSCBackend);
		HelpId = "iis_view_subdomain";
		subDomList.Command += new CommandEventHandler(List_Action_Handler);
		html += subDomList;
		this.SetHtml(html);
	      }
		
	    private void List_Action_Handler(object sender, CommandEventArgs e)
		  {
			if (e.CommandName == "edit")
			{
				// The selection travels in session state under selectedSubDomain rather than in
				// the URL.
				Session["selectedSubDomain"] = e.CommandArgument;
				// Response.Redirect with one argument ends the response, so the remove handling
				// below never runs after an edit.
				Response.Redirect("edit_subdomain.aspx");
			}
			if (e.CommandName != "remove") 
			{
				return ;
			}
			
			// For remove, the argument is the row's metaid value, which is stored as a string.
			string metaIndex = (string)e.CommandArgument;
			try{
				VSCBackend.DeleteSubDomain(metaIndex);
			}
			catch(Exception ex)
			{
				string errorMessage =  string.Format(_("MSGID_WVH_10DE8AF3"),I18N.Helper.GetLocalizedMessage(ex));
		
				SetErrorMessage(errorMessage);
			}
			// The list reloads whether the delete succeeded or failed.
			Response.Redirect("list_subdomain.aspx" );
    	  	
		  }

	  }

	    internal class SubDomainList : LanmeFen.UI.Fliplist.Fliplist
		  {


		    protected override void OnInit(EventArgs e)
		      {
		        base.OnInit(e);

		        ID = "subdomains";
		        Title = _("MSGID_WVH_1137F322");
				ShowAlwaysAllItems = true;
        		AddColumn("name",_("MSGID_WVH_1B8C70B0"),true,false,false);
				// Both actions read the metaid column, so the handler receives the MetaIndex
				// rather than the info object.
				ActionsColumn actioncol = new ActionsColumn("metaid");
				actioncol.Actions += new Action(ActionType.Remove,false);
				actioncol.Actions += new Action(ActionType.Edit,false);
				actioncol.Command += new CommandEventHandler(this.ParentCommandHandler);
				AddColumn(actioncol);
		      }
		  }

		internal class SubDomainListData : LanmeFen.DataSource
		  {
		    private W3SvcVSCBackend _backend;
		    public SubDomainListData(W3SvcVSCBackend backend)
		      {
		        _backend = backend;
		      }
		    protected override DataView GetData()
		      {
		        EDictionary subdomInfo = _backend.ListSubDomains();
		        // A null result from the backend becomes an empty list rather than an error.
		        if(subdomInfo==null)
		          {
		            subdomInfo = new EDictionary();
		          }
		        Hashtable table = (Hashtable)subdomInfo;
                

                DataTable dt = new DataTable("Fliplist Data Table");
		        dt.Columns.Add(new DataColumn("metaid", typeof(string)));
		        dt.Columns.Add(new DataColumn("name", typeof(string)));
		        // Each value must be a SubDomainInfo, or the typed foreach throws an
		        // InvalidCastException; only its MetaIndex and Name are copied into the row.
		        foreach (SubDomainInfo domInfo in table.Values)
		          {
		            DataRow row;
		            row = dt.NewRow();
		            row["metaid"] = domInfo.MetaIndex;
		            row["name"] = domInfo.Name;
		            dt.Rows.Add(row);
		          }

		        return dt.DefaultView;
		      }

		  }
  }
