using System;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.DDF;
using LanmeFen;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using I18N=LanmeFen.UI.I18N ;
using static LanmeFen.UI.I18N.Helper;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// A page for adding a new subdomain.
	///
	/// Implementation for your service.
	/// </summary>
	public class create_subdomain : W3svcOrgAdminPage
	{
        /// <summary>
        /// A private refrence of a subdomain form
        /// </summary>
		private SubDomainInfoForm m_createsubdomain;

		#region Required by WebForms Framework

        /// <summary>
        /// Implementation for create subdomin forme
        /// </summary>
		public override void RenderForm()
		{
			Html html = new Html();
            Minonex.WVH.SiteInfo siteInfo = Minonex.CP.Lib.Globals.WorkingSiteInfo();
			m_createsubdomain = new SubDomainInfoForm(siteInfo.Site.Name);
			m_createsubdomain.Title = _("MSGID_WVH_40BA175");
			m_createsubdomain.Mode = FormTableMode.Add;
			HelpId = "iis_add_subdomain";

			m_createsubdomain.Command += 
				new CommandEventHandler(Form_Action_Handler);

					
			html += m_createsubdomain;
			SetHtml(html);
		}

		private void Form_Action_Handler(
			object sender, 
			CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect("list_subdomain.aspx");            
					break;
				case "add":
					if ( Page.IsValid)
					{
						try
						{
							SubDomainInfo f_senInfo = m_createsubdomain.GetData();

							EDictionary ewsdictionary =
								EDictionary.Class2EDictionary(f_senInfo);
							VSCBackend.CreateSubDomain(ewsdictionary);
							Response.Redirect("list_subdomain.aspx");   
						}
						catch (Exception exception)
						{
							SetErrorMessage(_("MSGID_WVH_183FBB09"), exception);
						} //end try
					} //end if
					break;
			} //end switch
		} //end Form_AC_H

		#endregion
	} //end class create_subdomain
} //end namespace
