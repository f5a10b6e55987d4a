/*
 * Site-admin page for five per-site FrontPage settings: authoring, SSL, two mail addresses and the
 * SMTP host. Page_Load copies them from VSCBackend.Config into the md dictionary and then into the
 * form. A valid save casts the form values back onto Config, calls SaveConfigChanges and returns
 * to overviewFPSE.aspx.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using LanmeFen.WVH;
using Minonex.CP.siteadmin; 

namespace Minonex.Services.FrontPage
{
	public class FrontPageConfigure : FrontPageOrgAdminPage
	{
		private FrontPageConfigureForm mFPConfig;
		private EDictionary md;
		public FrontPageConfigure()
		{
			mFPConfig = null;
		}

		private void Page_Load(object sender, EventArgs e)
		{
			if (! Page.IsPostBack)  // First time
			{
                EnsureChildControls();
				// There are two separate tries. If reading Config fails, md is left empty or
				// partly filled and LoadForm still runs, so any failure there is caught and shown
				// as well.
				try
				{
					md = new EDictionary();
					md["EnableAuthoring"] = VSCBackend.Config.EnableAuthoring;
					md["RequireSSL"] = VSCBackend.Config.RequireSSL;
					md["MailReplyTo"] = VSCBackend.Config.MailReplyTo;
					md["MailSender"] = VSCBackend.Config.MailSender;
					md["SMTPHost"] = VSCBackend.Config.SMTPHost;
				}
				catch (Exception ex)
				{
					mFPConfig.SetErrorMessage(ex.Message);
				}
		
				try
				{
					mFPConfig.LoadForm(md);
				}
				catch (Exception ex)
				{
					mFPConfig.SetErrorMessage(ex.Message);
				}
			}
		}

		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
					// Cancel returns to the overview page without saving.
					Response.Redirect("overviewFPSE.aspx");
					break;
				case "save":
					if (Page.IsValid)
					{
						try
						{
							EditFrontPageProperties();
							Context.Response.Redirect("overviewFPSE.aspx");
						}
						catch (Exception ex)
						{
							// This calls the page's SetErrorMessage, not the one on mFPConfig.
							SetErrorMessage(ex.Message);
						}
					}
					break;
			}
		}
		private void EditFrontPageProperties()
		{
			IDictionary Data = mFPConfig.GetFormProperties();
			// The cast assumes GetFormProperties returns a Hashtable, and the bool and string
			// casts need the values in exactly those types.
			Hashtable t = (Hashtable) Data;
			VSCBackend.Config.EnableAuthoring = (bool) t["EnableAuthoring"];
			VSCBackend.Config.RequireSSL = (bool) t["RequireSSL"];
			VSCBackend.Config.MailReplyTo = (string) t["MailReplyTo"];
			VSCBackend.Config.MailSender = (string) t["MailSender"];
			VSCBackend.Config.SMTPHost = (string) t["SMTPHost"];
			// If a cast throws partway, the earlier fields are already changed on Config but
			// SaveConfigChanges is not reached.
			VSCBackend.SaveConfigChanges();
		}

		public override void RenderForm()
		{
			Html html = new Html();
			mFPConfig = new FrontPageConfigureForm();
			mFPConfig.Title = _("MSGID_WVH_1244A2E5");
			mFPConfig.Mode = FormTableMode.Edit;
			HelpId = "iis_edit_fp_server_extensions";
			mFPConfig.Command += new CommandEventHandler(this.Form_Action_Handler);
			html += mFPConfig;
			SetHtml(html);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ID = "FrontPageConfigure";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
