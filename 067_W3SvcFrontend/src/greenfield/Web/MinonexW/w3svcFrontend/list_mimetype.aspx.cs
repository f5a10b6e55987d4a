/*
 * Lists MIME type mappings and removes them on request. list_mimetype shows a MimeTypeList bound
 * to MimeTypeListData and adds a toolbar link to a create page. Each row carries the extension,
 * the MIME type and the MimeTypeInfo itself in the extensionmimetype column, which the remove
 * action returns as its command argument. List_Action_Handler converts that object to an
 * EDictionary and asks the backend to remove it. On success it reloads the list; on failure it
 * stays on the page and shows the error.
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
using LanmeFen.WVH;
using LanmeFen.WVH.IIS;
using Minonex.Web.Misc;
using Minonex.Web.UI.WP2;
using Action = LanmeFen.UI.Fliplist.Action;

namespace Minonex.Services.w3svc
  {
	public class list_mimetype : W3svcOrgAdminPage
	  {
	    public override void RenderForm()
		  {
			Html html = new Html();
			MimeTypeList mimetypelist = new MimeTypeList ();
			mimetypelist.GlobalActions.Add(
							new ToolbarLink(_("MSGID_WVH_32563EAB"), "create_mimetype.aspx" )
										);
    		mimetypelist.DataSource = new MimeTypeListData(VSCBackend);

			HelpId = "iis_view_mime_type";					
			mimetypelist.Command += new CommandEventHandler(List_Action_Handler);						
    		html += mimetypelist;

			SetHtml(html);

          }

	    private void List_Action_Handler(object sender, CommandEventArgs e) 
		  {
			// Remove is the only action this list defines; any other command returns at once.
			if (e.CommandName != "remove") 
			{
				return ;
			}
			
			// The cast relies on the actions column being keyed by extensionmimetype, which holds
			// MimeTypeInfo objects.
			MimeTypeInfo mtinfo = (MimeTypeInfo) e.CommandArgument;					
			try 
			{
				EDictionary mtproperties = LanmeFen.WVH.EDictionary.Class2EDictionary(mtinfo);
				VSCBackend.RemoveMimeType(mtproperties);
				// The redirect is inside the try, so the list reloads only after a removal that
				// did not throw.
				Response.Redirect("list_mimetype.aspx");		
			}
			catch(Exception ex)
			{
				string errorMessage =  string.Format(_("MSGID_WVH_12864B67"),ex.Message);
			
					SetErrorMessage(errorMessage);
				}
    	  }


	    internal class MimeTypeList : LanmeFen.UI.Fliplist.Fliplist
		  {



		    protected override void OnInit(EventArgs e)
		      {
		        base.OnInit(e);

		        ID = "mimetypes";
				ShowAlwaysAllItems = true;
		        Title = _("MSGID_WVH_28FA6AE");

		        // The actions column reads the extensionmimetype column, so the remove command
		        // carries the whole MimeTypeInfo.
		        ActionsColumn actioncol = new ActionsColumn("extensionmimetype");
		        actioncol.Actions += new Action(ActionType.Remove,false);
		        actioncol.Command += new CommandEventHandler(this.ParentCommandHandler);;
        		AddColumn(actioncol);
				
				AddColumn("extension", _("MSGID_WVH_199C82CC"),true,false,false);
				AddColumn("mimetype" , _("MSGID_WVH_311BEC66"),false,false,false);
		      }
		  }

		internal class MimeTypeListData : LanmeFen.DataSource
		  {
		    private W3SvcVSCBackend _backend;
		    public MimeTypeListData(W3SvcVSCBackend backend)
		      {
		        _backend = backend;
		      }

		    protected override DataView GetData()
		      {
		        EDictionary mimeInfo = _backend.ListMimeType();
		        // A null result from the backend becomes an empty list rather than an error.
		        if(mimeInfo==null)
		          {
		            mimeInfo = new EDictionary();
		          }
		        Hashtable table = (Hashtable)mimeInfo;
                

                DataTable dt = new DataTable("Fliplist Data Table");
		        dt.Columns.Add(new DataColumn("extension", typeof(string)));
		        dt.Columns.Add(new DataColumn("mimetype", typeof(string)));
		        dt.Columns.Add(new DataColumn("extensionmimetype", typeof(MimeTypeInfo)));
		        
                // Each value must be a MimeTypeInfo, or the typed foreach throws an
                // InvalidCastException; the object is kept in the row for the remove action.
                foreach (MimeTypeInfo mtinfo in table.Values)
		          {
		            DataRow row;
		            row = dt.NewRow();
		            row["extension"] = mtinfo.Extension;
		            row["mimetype"] = mtinfo.Mimetype;
					row["extensionmimetype"] = mtinfo;
					dt.Rows.Add(row);
		          }

		        return dt.DefaultView;
		      }

		  }


	  }
}
