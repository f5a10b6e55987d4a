/*
 * Lists the site's custom error pages. list_customerror builds a CustomErrorList, adds a toolbar
 * link to an upload page and binds a CustomErrorListData to the backend. The data source turns
 * each backend entry into a row holding the error code, a localized type label, the description
 * and the entry object itself. The list uses that object column for both the edit action and the
 * error code link, each pointing to edit_customerror.aspx with the entry placed in the query
 * string.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.IO;
using LanmeFen;
using LanmeFen.SDK.I18N;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using Minonex.Web.Misc;
using Minonex.Web.UI.WP2;

namespace Minonex.Services.w3svc
  {
	public class list_customerror : W3svcOrgAdminPage
	  {
	    
	    public override void RenderForm()
	      {
        Html html = new Html();
        CustomErrorList mimetypelist = new CustomErrorList();
		mimetypelist.GlobalActions.Add(
						new ToolbarLink(
								_("MSGID_WVH_2129EFC4"), "upload_errorfile.aspx" )
									);
        mimetypelist.DataSource = new CustomErrorListData(VSCBackend);

		HelpId = "iis_customize_error_pages";
        html += mimetypelist;
        SetHtml(html);
	      }

	  }

	    internal class CustomErrorList : LanmeFen.UI.Fliplist.Fliplist
		  {


		    protected override void OnInit(EventArgs e)
		      {
		        base.OnInit(e);

		        ID = "customerrors";
		        Title = _("MSGID_WVH_18B58AF");

		        // The actions column reads the customerrorinfo column, and the edit link's {0}
		        // takes that value.
		        ActionsColumn actioncol = new ActionsColumn("customerrorinfo");
		        actioncol.Actions += new ActionLink(ActionType.Edit, "edit_customerror.aspx?customerrorinfo={0}");
		        actioncol.Command += new CommandEventHandler(this.ParentCommandHandler);
        		AddColumn(actioncol);
				
				HLinkColumn descCol = new HLinkColumn("errorcode", _("MSGID_WVH_275840EE"));
				// The error code link uses the same customerrorinfo value and URL pattern as the
				// edit action, so clicking the code opens the same edit page.
				descCol.DataNavigateUrlField = "customerrorinfo";
				descCol.DataNavigateUrlFormatString = "edit_customerror.aspx?customerrorinfo={0}";
				descCol.ItemStyle.Width = new Unit(90,UnitType.Pixel);
				AddColumn(descCol,true,true,false);
				
				BoundColumn desc = new BoundColumn();
				desc.DataField = "type";
				desc.HeaderText  = _("MSGID_WVH_2B566152");
				desc.ItemStyle.Width = new Unit(75,UnitType.Pixel);
				AddColumn(desc,true,true,false);

				
        		AddColumn("description" , _("MSGID_WVH_36722C74"),false,true,false);
		      }
		  }

		internal class CustomErrorListData : LanmeFen.DataSource
		  {
		    private W3SvcVSCBackend _backend;
		    public CustomErrorListData(W3SvcVSCBackend backend)
		      {
		        _backend = backend;
		      }
		    protected override DataView GetData()
		      {
		        EDictionary customErrInfo = _backend.ListCustomErrors();
		        // A null result from the backend is treated as an empty list, giving a table with
		        // columns and no rows.
		        if(customErrInfo==null)
		          {
		            customErrInfo = new EDictionary();
		          }
		        // Every value in the dictionary must be a CustomErrorInfo, or the typed foreach
		        // below throws an InvalidCastException.
		        Hashtable table = (Hashtable)customErrInfo;
                

                DataTable dt = new DataTable("Fliplist Data Table");
		        dt.Columns.Add(new DataColumn("errorcode", typeof(string)));

				dt.Columns.Add(new DataColumn("type", typeof(string)));
		        dt.Columns.Add(new DataColumn("description", typeof(string)));
				dt.Columns.Add(new DataColumn("customerrorinfo",typeof(CustomErrorInfo)));
		        
				
				foreach (CustomErrorInfo cerrInfo in table.Values)
		          {
		            DataRow row;
		            row = dt.NewRow();
		            row["errorcode"] = cerrInfo.m_ErrorCode;
					// Only the three listed message types get a label; any other value leaves the
					// type cell as DBNull, shown empty.
					switch(cerrInfo.m_MessageType)
					{
                        case ErrorMessageType.Default:
						{
							row["type"] = _("MSGID_WVH_39C1AD5C");
							break;
						}
						case ErrorMessageType.File:
						{
							row["type"] = _("MSGID_WVH_1D32CB84");
							break;
						}
						case ErrorMessageType.URL:
						{
							row["type"] = _("MSGID_WVH_3806D553");
							break;
						}
					}
					
		            row["description"] = cerrInfo.m_Description;
					// The entry object itself is stored so both edit links can pass it on.
					row["customerrorinfo"] = cerrInfo;
					dt.Rows.Add(row);
		          }

		        // Rows come out in Hashtable enumeration order, which is not sorted by error code.
		        return dt.DefaultView;
		      }

		  }
  }
