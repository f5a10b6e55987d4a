/*
 * Lists the site's users so an administrator can pick some and start an export of their data.
 * UsersListData builds the rows from the provisioning engine, and UsersList shows them with a
 * multi-select column keyed on user names. The page adds the export location and two buttons. The
 * export button reads the settings saved in LoginLevelData under ExportSettingsUser, builds one
 * option set per selected user, and starts an asynchronous export. It then redirects to the status
 * page with this page as the return target.
 */
#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections;
using LanmeFen.UI;
using LanmeFen.DataBase;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.services;

#endregion

namespace Minonex.CP.siteadmin.exportimport
{
	#region class exportusers_list
	/// <summary>
	/// </summary>
	public class exportusers_list:SiteAdminPage
	{
		UsersList users;	
		Label bklocation;

		public override void RenderForm()
		{
			Html myHtml = new Html();

			this.users = new UsersList();
			if (Globals.IsAppliance)
			{
				HelpId = "exporting_a_site";
			}
			else
			{
				HelpId = "list_organizations";
			}
			users.DataSource = new UsersListData();
			myHtml += users;

			myHtml += HtmlUtil.Br();
			bklocation = new Label();
			bklocation.Text = _("MSGID_10051436");
			bklocation.CssClass = "subhead";

			object data1 = Globals.LoginLevelData[ "ExportSettingsUser"];
			
			// Once export settings exist, the label shows their Location after the base text.
			if(data1 != null && data1.ToString() != "")
			{
				Hashtable dataSK = ( Hashtable )data1;
	
				bklocation.Text = _("MSGID_10051436") + dataSK[ "Location" ].ToString() ;
				bklocation.CssClass = "subhead";
			}
			myHtml += bklocation;
			
            // * add export button to the page,
            Panel panel1 = new Panel();           
			panel1.HorizontalAlign = HorizontalAlign.Right;
            
			 // * button Settings
			Button SetBtn = new Button();
			SetBtn.Text = _("MSGID_792");
			SetBtn.Command += new CommandEventHandler(this.SettingsButton_Command);
			panel1.Controls.Add(SetBtn);
			panel1.Controls.Add( HtmlUtil.nbsp() );

			// * Export Button
			Button ExportBtn = new Button();
			ExportBtn.Text = _("MSGID_BE5E3F6");
			ExportBtn.Command += new CommandEventHandler(this.ExportButton_Command);
			panel1.Controls.Add(ExportBtn);

			myHtml += panel1;
           
			this.SetHtml( myHtml );
		}

		protected void ExportButton_Command(object sender, CommandEventArgs e)
		{
			try
			{	
				string[] selectedSites = users.SelectedSiteList;
				// With nothing selected the button does nothing and the list renders again.
				if(selectedSites.Length > 0)
				{

					object data =  Globals.LoginLevelData[ "ExportSettingsUser"];
					// Exporting needs saved settings; without them the export stops with an error
					// message.
					if(data == null || data.ToString() == "")
						throw new Exception(_("MSGID_351564B2"));

					Hashtable siteSK = ( Hashtable )data;
					if(siteSK == null || siteSK.Count <0)
						throw new Exception(_("MSGID_351564B2")); 
					
					ExportImportOptionsUser []  expOptionsArray = new ExportImportOptionsUser[ selectedSites.Length ];

					//for config services - UserFilesService
					UserServiceOptions[] userSvcOptions = new UserServiceOptions[1];
					userSvcOptions[0] = new UserServiceOptions();

					if(siteSK[ "BackupType" ].ToString() == "ConfigOnly")
						userSvcOptions[0].ConfigOnly = true;
					else
						userSvcOptions[0].ConfigOnly = false;

					int i;
					// Two selected users, for example, give two option sets with the same
					// location, description and service options, differing only in UserName.
					for( i =0; i < selectedSites.Length; i++ )
					{
						expOptionsArray[i] = new ExportImportOptionsUser();
						expOptionsArray[i].WithAllServices = true;
						expOptionsArray[i].UserFolderLocation = siteSK[ "Location" ].ToString();
						expOptionsArray[i].UserName = selectedSites[ i ];
						expOptionsArray[i].SvcOptions = userSvcOptions;
						expOptionsArray[i].Description = siteSK[ "Description" ].ToString();
					}

					IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
					// The engine returns an id for the running job, which the status page tracks;
					// exportuserlist.aspx is where that page returns.
					string WSID = conn.AsyncExportUsers( expOptionsArray );
					ISPAdminGlobals.RedirectToAsyncStatusPage( WSID, "exportuserlist.aspx" );
				}
				
			}
			catch (Exception ex)
			{
				SetErrorMessage( _("MSGID_12143520"), ex);			
			}
		}
		protected void SettingsButton_Command(object sender, CommandEventArgs e)
		{
			Response.Redirect( "settings.aspx", true );
		}
	}
	#endregion

	internal class UsersList:Fliplist
	{
		private MultiSelectColumn selcol;
		private	string[] selectedValue;

		protected override void OnInit(System.EventArgs e) {
			ID = "users";

			Title = _("MSGID_92");
			Filters.Values = Filter.BooleanFilter("Enabled", _("MSGID_992"),
				_("MSGID_283"));
			// The multi-select column takes its values from the username field, so
			// SelectedSiteList yields user names, not ids.
			selcol = new MultiSelectColumn("selectSites", "username", _("MSGID_673"), false);

			AddColumn(selcol);

			StatusColumn ad = new StatusColumn("status", _("MSGID_261"));
			ad.StatusOnToolTip = _("MSGID_992");
			ad.StatusOffToolTip = _("MSGID_283");
			AddColumn(ad);
			
			StatusColumn orgad = new StatusColumn("orgadmin", _("MSGID_1025"));
			orgad.ImageStatusOn = Globals.AddImagePath("admin_user.gif");
			orgad.ImageStatusOff = Globals.AddImagePath("blank.gif");
			orgad.StatusOnToolTip = _("MSGID_590");
			orgad.StatusOffToolTip = "";
			AddColumn(orgad);
			
			HLinkColumn c3 = new HLinkColumn("FullName", _("MSGID_1035"));
			c3.DataNavigateUrlField = "userid";
			c3.DataNavigateUrlFormatString = "../users/overview.aspx?userid={0}";
			// Both the full name and the user name link to the user's overview page by userid.
			AddColumn(c3,true,true,false);

			HLinkColumn column = new HLinkColumn("username", _("MSGID_179"));
			column.DataNavigateUrlField = "userid";
			column.DataNavigateUrlFormatString = "../users/overview.aspx?userid={0}";
			AddColumn(column,true, true,false);

			// The services icon column is added only when Globals.HasServices is set.
			if(Globals.HasServices)
			{
				IconsColumn ic = new IconsColumn("servicesicons", _("MSGID_23"));
				AddColumn(ic,false,false,false); 
			}
		}	

		public string[] SelectedSiteList
		{
			get
			{
				// EnsureChildControls makes sure the column created in OnInit exists before its
				// selection is read.
				this.EnsureChildControls();
				return selcol.SelectedValue;
			}
			set
			{
				selectedValue = value;
			}
		}
	}


	internal class UsersListData : LanmeFen.DBDataSource {
		/// <summary>
		/// On a failed lookup the error is shown and an empty list is used, so the table has no
		/// rows and itemCount is left unset.
		/// </summary>
		protected override System.Data.DataView GetData(SearchObject search){
			UserInfoList usr=null;
			IProvEngineConn conn;
			try{
				conn = ConnectionManager.CurrentProvEngine();
				usr = conn.GetUserInfoList(search, true);
				itemCount=usr.totalcount;
			}catch(Exception exc){
				SetErrorMessage(_("MSGID_1097"),exc);
				usr = new UserInfoList();
				usr.users = new UserInfo[0];
				usr.totalcount = 0;
			}
		    DataTable dt = new DataTable("Fliplist Data Table");
            dt.Columns.Add(new DataColumn("status",typeof(bool)));
            dt.Columns.Add(new DataColumn("userid",typeof(int)));
            dt.Columns.Add(new DataColumn("username",typeof(string)));
            dt.Columns.Add(new DataColumn("FullName",typeof(string)));
            dt.Columns.Add(new DataColumn("select",typeof(string)));
            dt.Columns.Add(new DataColumn("orgadmin",typeof(bool)));
            dt.Columns.Add(new DataColumn("servicesicons",typeof(string)));
			dt.Columns.Add(new DataColumn("isNotMainAdmin",typeof(bool)));
		    //orgad  servicesicons status
		    SiteInfo si = (SiteInfo)Globals.LoginLevelData["WorkingSiteInfo"];

		    // The site's main administrator is left out of the rows, so that account cannot be
		    // selected for export here.
		    foreach(UserInfo u in usr.users) {
				if(u.User.UserName == si.Site.AdminUserName)
					continue;

				UserData  v = u.User;
				DataRow row = dt.NewRow();
				row["status"] = v.Enabled;
				row["userid"] = v.UserID.ID;
				row["username"] = v.UserName;
				// A null full name becomes an empty string.
				row["FullName"] = v.FullName == null ? "" : v.FullName ;
				row["select"] = v.UserName;
				row["orgadmin"] = v.IsAdmin;
				
				// to disable the deletion of main administrator
				if (v.UserName == si.Site.AdminUserName)
				{
					row["isNotMainAdmin"] = false;
				}
				else
				{
					row["isNotMainAdmin"] = true;
				}
				
				MinonexIconsList iconList = new MinonexIconsList();
				Minonex.WVH.VirtualServiceUserData data;
				foreach(VirtualServiceUserInfo serInfo in u.Services) {
					data = serInfo.User;
					ServiceComponentID svcID = new ServiceComponentID( data.ServiceName, data.ServiceVersion );
					Minonex.WVH.ServiceFrontendPlugin.IVirtualService vsvc =
						ServiceManager.GetVirtualService( svcID );
					// An icon is added only for services the manager resolves and that have an
					// icon URL; its tooltip is the translated display name and version,
					// HTML-encoded.
					if ( vsvc != null && vsvc.IconURL != null ) {						
						iconList += new MinonexIcon( vsvc.IconURL,
							HtmlUtil.Encode(string.Format("{0} {1}", _(data.ServiceDisplayName ),
								data.ServiceVersion)));
					}
				}
				
				row["servicesicons"] = iconList;

				dt.Rows.Add(row);
			}
            return dt.DefaultView; 
		}
	}
}
