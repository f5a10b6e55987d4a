/*
 * Offers an empty form for adding a host header and passes what is submitted to the backend.
 * RenderForm creates a HostHeaderInfoForm in Add mode and sends its commands to
 * Form_Action_Handler. OnLoad fills the form on the first request, after the base load has run.
 */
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
	/// A page for adding a new host header.
	///
	/// Implementation for your service.
	/// </summary>
	public class create_hostheader : W3svcOrgAdminPage
	{
		private HostHeaderInfoForm m_createhostheader;

		#region Initialize Page and Store Page

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if(!this.Page.IsPostBack)
			{
				EnsureChildControls();
				m_createhostheader.LoadForm();
			} //end if
		} //end OnLoad

		#endregion

		#region Required by WebForms Framework
		public override void RenderForm()
		{
            Html html = new Html();

			m_createhostheader = new HostHeaderInfoForm();
			m_createhostheader.Title = _("MSGID_WVH_7BA9845");
			m_createhostheader.Mode  = FormTableMode.Add;
			HelpId = "iis_add_host_header";

			m_createhostheader.Command += new CommandEventHandler(Form_Action_Handler);

			html += m_createhostheader;
					
			SetHtml( html );
		}
        #endregion

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					// Cancel leaves without calling the backend.
					Response.Redirect("list_hostheader.aspx");            
					break;
				case "add":
					if ( Page.IsValid)
					{
						try
						{
							// The form data is converted to an EDictionary before
							// VSCBackend.AddHostHeader receives it. If any of these steps fails,
							// the user stays on this page with the localized error; only success
							// returns to list_hostheader.aspx.
							HostHeaderInfo f_seninfo = m_createhostheader.GetData();
							EDictionary ewsdictionary = EDictionary.Class2EDictionary(f_seninfo);
							VSCBackend.AddHostHeader(ewsdictionary);
                            Response.Redirect("list_hostheader.aspx");
						}
						catch (Exception exception)
						{
							string strErrMsg = _("MSGID_WVH_2D8FE248"); // "Failed to add Host Header";
							SetErrorMessage(strErrMsg, exception);
						} //end try
					} //end if
					break;
			} //end switch
		} //end Form_AC_H
	} //end class create_hostheader
} //end namespace
