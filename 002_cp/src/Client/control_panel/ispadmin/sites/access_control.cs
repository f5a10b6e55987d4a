/*
 * Lets a reseller-level user edit a site's access settings through an AccessControlForm and
 * applies the changes on save. Only operations users get the form; everyone else is redirected.
 * RenderCanvas must create the form before InitializePageData loads the current SiteInfo into it.
 * On save, a change to administrative access is written to the site record first, and a change to
 * EnableServices then starts an asynchronous resume or suspend of the site's services.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex;
using Minonex.WVH;
using LanmeFen.UI;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.sites
{
	[SecRoleAccess(SecondaryLoginRole.Reseller)]
	public class access_control : OrgBasePage
	{

		#region private member variables

		private AccessControlForm _access_control_form;
		
		#endregion

		#region Methods

		protected override void InitializePageData()
		{
			this._access_control_form.LoadForm(this.SiteInfo);
		}

		protected override void RenderCanvas()
		{
			// Non-operations users are sent to the ISP admin home and never see the form.
			if (!Globals.IsOperations)
			{
				Response.Redirect(Globals.ISPAdminPath);
				return;
			}

			Html html = new Html();

			this._access_control_form = new AccessControlForm();
			this._access_control_form.Title = this._("MSGID_20");
			this.HelpId = "access_control";
			this._access_control_form.Mode = FormTableMode.Edit;
			// The form's save and cancel buttons arrive here through FormTable_Command.
			this._access_control_form.Command += new CommandEventHandler(this.FormTable_Command);
			html += this._access_control_form;

			this.SetHtml(html);
		}
		
		#endregion

		#region Handle form events
		
		private void FormTable_Command(Object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
				{
					Response.Redirect("overview.aspx");
					break;
				}
				case "save":
				{
					// Invalid input leaves the page as it is, so the validators can show their
					// messages.
					if (Page.IsValid)
					{
						this.UpdateAccessControlInfo();				
					}
					break;
				}
			}
		}

		#endregion

		private void UpdateAccessControlInfo()
		{
			SiteInfo updatedInfo = this._access_control_form.mapToSiteInfo();
			// Suspension state isn't edited on this form, so it is carried over from the stored
			// site.
			updatedInfo.Site.IsSuspended = this.SiteInfo.Site.IsSuspended;
			
			bool enableServices = this.SiteInfo.Site.EnableServices;
			bool administrativeAccess = this.SiteInfo.Site.AdministrativeAccess;
			
			bool printAccessUpdated = false;
            // When administrative access changed, the stored site is sent back with only
            // AdministrativeAccess flipped and EnableServices taken from the form; for example,
            // stored access true and form access false writes false, and no other form fields are
            // sent.
            if (updatedInfo.Site.AdministrativeAccess != administrativeAccess)
			{
                bool servicesEnabledFlagToBeSent = updatedInfo.Site.EnableServices;
				updatedInfo.Site = this.SiteInfo.Site;
                updatedInfo.Site.AdministrativeAccess = !administrativeAccess;
                updatedInfo.Site.EnableServices = servicesEnabledFlagToBeSent;
            
                updatedInfo.Services = this.SiteInfo.Services;
				try
				{ 
                    this.ProvEngine.SetSiteData(this.SiteInfo.Site.OUID, updatedInfo.Site);
					printAccessUpdated = true;
				}
				catch (Exception ex)
				{
					// A failed write stops here, skipping any services change, and returns to this
					// page with the error.
					this.SetErrorMessage(this._("MSGID_449"), ex);
					Response.Redirect("access_control.aspx", false);
					return;
				}
				
			}

			// Compared against the value captured before the site write; for example, stored true
			// and form false starts a suspend.
			if (updatedInfo.Site.EnableServices != enableServices)
			{
				if (printAccessUpdated)
				{
					// Reloads SiteInfo so it reflects the site record just written.
					this.RefreshSiteInfo();
				}
				
				if (updatedInfo.Site.EnableServices)
				{
					try
					{
						string guid = this.ProvEngine.AsyncResumeSiteServices(this.SiteInfo.Site.OUID);
						ISPAdminGlobals.RedirectToAsyncStatusPage(guid, "overview.aspx");
					}
					catch (System.Threading.ThreadAbortException ex)
					{
						throw ex;
					} 
					catch (Exception ex)
					{
						this.SetErrorMessage(this._("MSGID_599"), ex);
					}
				}
				else
				{
					try
					{
						string guid = this.ProvEngine.AsyncSuspendSiteServices(this.SiteInfo.Site.OUID);
						ISPAdminGlobals.RedirectToAsyncStatusPage(guid, "overview.aspx");
					}
					catch (System.Threading.ThreadAbortException ex)
					{
						throw ex;
					} 
					catch (Exception ex)
					{
						this.SetErrorMessage(this._("MSGID_487"), ex);
						Response.Redirect("access_control.aspx", false);
					}
				}
			}	
			
			// Passing false lets the request finish without aborting the thread.
			Response.Redirect("overview.aspx", false);
		}
	}
}
