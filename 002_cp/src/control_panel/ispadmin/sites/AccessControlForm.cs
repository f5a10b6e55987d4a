/*
 * Edit form for an organization's two access flags, services enabled and administrative access.
 * LoadForm copies them from a SiteInfo, and mapToSiteInfo builds a new SiteInfo holding only those
 * flags. OnInit shows the services flag as plain text in Edit mode when the reseller is suspended
 * or the organization has no services. Both checks query the provisioning engine each time they
 * are read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;

using Minonex;
using Minonex.WVH;

using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;

using Minonex.CP.Lib;


namespace Minonex.CP.ispadmin.sites
{
	internal class AccessControlForm : FormTable
	{
		#region Protected Methods

		private CheckBoxRow svcs_enabled_row;

		protected override void OnInit(EventArgs e)
		{
			this.svcs_enabled_row = new CheckBoxRow("servicesenabled", this._("MSGID_178"));

			if (this.IsSuspended || !this.HasServices)
			{
				if (Mode == FormTableMode.Edit)
					this.svcs_enabled_row.EditStyle = FormTableRowStyle.SimpleText;
			}

			this.svcs_enabled_row.EmbeddedHelpMsg = this._("MSGID_FF5B64E");
			this.Rows.Add(this.svcs_enabled_row);
			
			CheckBoxRow administrativeAccess = new CheckBoxRow("administrativeaccess", this._("MSGID_847"));
			administrativeAccess.EmbeddedHelpMsg = this._("MSGID_2BA24870");
			this.Rows.Add(administrativeAccess);
		}

		#endregion
		
		#region Public Methods

		public void LoadForm(SiteInfo info)
		{
			SortedList formProperties = new SortedList();
			SiteData data = info.Site;
			// The box is checked only when services are enabled and the site is not suspended, so
			// EnableServices true with IsSuspended true loads as unchecked.
			formProperties.Add("servicesenabled", data.EnableServices && !data.IsSuspended);
			formProperties.Add("administrativeaccess", data.AdministrativeAccess);
			this.SetFormProperties(formProperties);
		}

		public SiteInfo mapToSiteInfo()
		{
			IDictionary newData = this.GetFormProperties();
			
			// Every other SiteData field keeps its default value in the returned object.
			SiteInfo siteInfo = new SiteInfo();
			SiteData site = new SiteData();
			siteInfo.Site = site;

			site.EnableServices = (bool) newData["servicesenabled"];
			site.AdministrativeAccess = (bool) newData["administrativeaccess"];

			return siteInfo;
		}
		
		#endregion
				
		protected bool IsSuspended
		{
			get
			{
				bool result = false;
				// ISP logins are never treated as suspended, and any error while looking up the
				// reseller for the working domain also yields false.
				if (!Globals.IsISP)
				{
					try
					{
						ResellerInfo resellerInfo = ConnectionManager.CurrentProvEngine().GetResellerInfo(
							new OUKey(Globals.WorkingDomain));
			
						if (resellerInfo != null)
						{
							result = resellerInfo.Reseller.IsSuspended;
						}
					}
					catch (Exception)
					{
						//Do nothing.
					}
				}
				return result;
			}
		}

		protected bool HasServices
		{
			get
			{
				// Starts as true. A null site, a null or empty service list, or an SDPException
				// gives false, while other exceptions propagate.
				bool hasSvcs = true;
				try
				{
					SiteInfo siteInfo = ConnectionManager.CurrentProvEngine().GetSiteInfo(new OUKey((string)Globals.LoginLevelData["OrgName"]));
					
					if (siteInfo == null || siteInfo.Services == null || siteInfo.Services.Length == 0)
						hasSvcs = false;
				}
				catch (SDPException)
				{
					hasSvcs = false;
				}
				
				return hasSvcs;
			}
		}
	}
}
