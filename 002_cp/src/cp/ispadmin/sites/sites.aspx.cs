/*
 * Toolbars and the data source for the sites listing. SingularToolbar acts on the site named in
 * LoginLevelData: "removesite" starts an asynchronous delete and goes to the task status page, and
 * "diveIn" logs into the organization admin area for that site. ServiceOverviewToolbar only sets
 * layout. SitesListData asks the provisioning engine for the sites matching a search, records the
 * total count for paging, and builds one row per site with an icon list of its services.
 */
namespace Minonex.CP.ispadmin.sites
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data;

	using Minonex.CP.Lib;
	using Minonex.CP.services;
	using Minonex.WVH;
	using LanmeFen;
	using LanmeFen.DataBase;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.UI.Fliplist;
	using LanmeFen.WVH;

	public class SingularToolbar : IEToolbar
	{
		/// <summary>
		/// Static empty arrays shared by every toolbar instance.
		/// </summary>
		private static VirtualServiceInfo[] empty_vsi_list = new VirtualServiceInfo[]{};
		private static VirtualServiceKey[] empty_vsk_list = new VirtualServiceKey[]{};

		public SingularToolbar()
		{
			ToolbarCommand += new CommandEventHandler(OnToolbarCommand);
			MenuPosition = Position.Right;
			NeedSeparator = true;
		}
		
		private void OnToolbarCommand(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch (e.CommandName)
			{
			case "removesite":
				{
					IProvEngineConn provengine = ConnectionManager.CurrentProvEngine();
					string name = Globals.LoginLevelData["siteName"] as string;

					try 
					{
						string id = provengine.AsyncDeleteSite(new OUKey((string)(Globals.LoginLevelData["siteName"])), false);
						// The site name is URL-encoded into the follow-up force_delete link passed
						// to the status page.
						string nextPage = String.Format("force_delete.aspx?siteName={0}", 
							HtmlUtil.UrlEncode(name));					
							
						ISPAdminGlobals.RedirectToAsyncStatusPage(id, "list.aspx", nextPage);
					}
					catch (System.Threading.ThreadAbortException e2)
					{
						throw e2;
					}
					catch (Exception ex) 
					{
						SDPException sdp = ex as SDPException;
						// When the failure's type name ends in CannotAccessServicesException, the
						// user goes to force_delete instead of seeing an error.
						if (sdp != null && sdp.ExcDetails.Type.EndsWith("CannotAccessServicesException"))
						{
							Context.Response.Redirect("force_delete.aspx", false);
						}
						else
						{
							Page.SetErrorMessage(_("MSGID_730"), ex);
						}
					}

					// done with this page
					break;
				}

			case "diveIn":
				{
					// Log in to Org Admin, and go there
					try 
					{ 
						// On login failure the error is shown and no redirect happens.
						ConnectionManager.AutoLogin((string)(Globals.LoginLevelData["siteName"])); 
					}
					catch (Exception ex) 
					{
						Page.SetErrorMessage(_("MSGID_814"), ex);
						return;
					}
				
					Context.Response.Redirect( Globals.OrgAdminPath );
					return;
				}
			}
		}
	}

	/// <summary>
	/// Sets only menu layout; no command handler is attached.
	/// </summary>
	public class ServiceOverviewToolbar : IEToolbar
	{
		private static VirtualServiceInfo[] empty_vsi_list = new VirtualServiceInfo[]{};
		private static VirtualServiceKey[] empty_vsk_list = new VirtualServiceKey[]{};

		public ServiceOverviewToolbar()
		{
			MenuPosition = Position.Right;
			NeedSeparator = true;
		}
	}

	public class SitesListData : DBDataSource
	{
		override protected DataView GetData(SearchObject search)
		{
			DataTable mytblFlipData = new DataTable("Fliplist Data Table");
			DataRow myslFlipDataRow;

			mytblFlipData.Columns.Add(new DataColumn("uid",					typeof(System.Int32) ));
			mytblFlipData.Columns.Add(new DataColumn("displayname",			typeof(System.String) ));
			mytblFlipData.Columns.Add(new DataColumn("name",				typeof(System.String) ));
			mytblFlipData.Columns.Add(new DataColumn("shortname",			typeof(System.String) ));
			mytblFlipData.Columns.Add(new DataColumn("servicesenabled",		typeof(System.Boolean)));
			mytblFlipData.Columns.Add(new DataColumn("administrativeaccess",typeof(System.Boolean)));
			mytblFlipData.Columns.Add(new DataColumn("services",			typeof(System.String) ));
			mytblFlipData.Columns.Add(new DataColumn("select",				typeof(System.String) ));
			mytblFlipData.Columns.Add(new DataColumn("roleid",				typeof(System.Int32) ));

			SiteInfoList sites = ConnectionManager.CurrentProvEngine().GetSiteInfoList(search, false);
			// itemCount is the total across all pages, not the number of rows built here.
			itemCount = (int)sites.totalCount;

			foreach (SiteInfo info in sites.sites)
			{
				SiteData site = info.Site;
				myslFlipDataRow = mytblFlipData.NewRow();
				myslFlipDataRow["uid"] = ((Key)site.OUID).ID;
				myslFlipDataRow["displayname"] = site.DisplayName;
				myslFlipDataRow["name"] = site.Name;
				myslFlipDataRow["shortname"] = site.ShortName;
				// True only when services are enabled and the site is not suspended.
				myslFlipDataRow["servicesenabled"] = site.EnableServices && (site.IsSuspended == false);
				myslFlipDataRow["administrativeaccess"] = site.AdministrativeAccess;
				myslFlipDataRow["select"] = site.Name;
				myslFlipDataRow["roleid"] = site.RoleID;

				MinonexIconsList icons = new MinonexIconsList();
				foreach (VirtualServiceInfo svc in info.Services)
				{
					// Services whose plugin cannot be found get no icon.
					Minonex.WVH.ServiceFrontendPlugin.IVirtualService vsvc = CP.services.ServiceManager.GetVirtualService(svc);
					if (vsvc != null)
					{
						icons += new MinonexIcon(vsvc.IconURL,
							String.Format("{0} {1}",
							_(svc.VirtualService.ServiceDisplayName),
							svc.VirtualService.ServiceVersion));
					}
				}

				myslFlipDataRow["services"] = icons;
				mytblFlipData.Rows.Add(myslFlipDataRow);
			}

			return mytblFlipData.DefaultView;
		}

		public override string GetSingleItemViewURL()
		{
			// Builds the overview link from the "name" column of the first row.
			if (DataView != null && DataView.Table != null && DataView.Table.Rows[0] != null)
			{
				string url = String.Format("overview.aspx?siteName={0}",
					(string)DataView.Table.Rows[0]["name"]);
				return url;
			}
			else
			{
				return null;
			}
		}
	}
}
