/*
 * Page for creating a user template. Site admins get a UserTemplateWizard for the site, and its
 * Submit handler checks the entered name and description lengths before adding the template
 * through the provisioning engine. Anyone else is redirected to the ISP admin path.
 */
using System;

using Minonex.WVH;

namespace Minonex.CP.siteadmin.usertemplates
{
	public class add_user_template : SiteAdminPage
	{
		private UserTemplateWizard _wizard = null;

		public override void RenderForm()
		{
			// This method should check with the role if
			// admin level
			if (!RequireRole (SecondaryLoginRole.SiteAdmin))
			{
				Response.Redirect (Lib.Globals.ISPAdminPath);
				return;
			}
			HelpId = "adding_user_templates";
			LanmeFen.UI.Html html = new LanmeFen.UI.Html ();
			_wizard = new UserTemplateWizard (SiteName);
			_wizard.Submit += new EventHandler (WizardSubmit); 
			_wizard.CancelUrl = "list_user_templates.aspx";
			_wizard.DoneUrl = "list_user_templates.aspx";
			html += _wizard;
			SetHtml (html);			
		}

		private void WizardSubmit (object sender, System.EventArgs e)
		{
			try 
			{
				// A 128-character name passes, while a 129-character name throws and the template
				// is not added.
				if (_wizard.PlanInfo.Plan.Name.Length > 128)
				{
					throw new Exception (_("MSGID_10720B2F"));
				}
				
				if (_wizard.PlanInfo.Plan.Description.Length > 512)
				{
					throw new Exception (_("MSGID_FBEC39C"));
				}

				ProvEngine.AddUserTemplate (_wizard.PlanInfo as UserPlanInfo);
			} 
			catch (Exception exception) 
			{
				SetErrorMessage (_("MSGID_624"), exception);
				// Rethrows after setting the message so the failure still reaches whatever raised
				// Submit.
				throw;
			}
		}
	}
}
