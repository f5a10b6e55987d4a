/*
 * Builds the webmail overview page. RenderForm asks VSCUBackend for the mail user and webmail URL,
 * keeps the exception message if either call fails, and adds the overview form to the page. On the
 * first (non-postback) request Page_Load fills that form with HTML holding either an error block
 * or connection instructions. Page_Load uses the form and values that RenderForm sets, so
 * RenderForm must run first.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

using LanmeFen;
using Minonex.CP.Lib;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI;
using LanmeFen.UI.I18N;

using Minonex.CP.Lib.Pages;

namespace Minonex.Services.mail
{
	public class Overview : mailsvcUserAdminPage
	{
		string user = null;
		string url = null;
		string errorMessage = null;
		ImailUserOverviewForm imailUserOverviewForm;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if( !this.Page.IsPostBack )
			{
				this.EnsureChildControls();
				// An error message takes priority, so the instructions are only built when both
				// backend calls succeeded.
				imailUserOverviewForm.LoadData(errorMessage != null ? getErrorContent(errorMessage) : getDisplayContent(url, user));
			}
		}

		private string getDisplayContent(string url, string user)
		{
			string content = "";
			content += _("You are now connected with webmail server at ISP(if it is a hosted server) or ");
			content += "<br><br>";
			
			content += _("If your webmail application does not automatically display your mailbox please point your browser to this link to login to Webmail with your username.");
			content = content + " <b>\"" + user + "\" </b> ";
			content += _("The login name and password are the same as your mailbox user name and password.");
			content += "<br><br>";
			// With an empty URL the page shows only the instructions, with no link or popup
			// script.
			if(url != "")
			{
				content += _("Click on the link below to open a new window with Webmail.");
				content = content + "<br><a href=\"" + url + "\" TARGET=\"imail\">" + url +"</a>";
				// The script opens the same window name the link targets, so clicking the link
				// reuses that window.
				content = content + "<SCRIPT LANGUAGE=\"JavaScript\"> window.open(\"" + url + "\",\"imail\");";
				content = content + "</SCRIPT>";
			}
			return content;
		}
		private string getErrorContent(string message)
		{
			string content = "<h3>";
			content += _("Connection Error With imail Server");
			content += "</h3>";
			content += _("Webmail could not connect with imail server.");
			content = content + "<br><i>" + message + "</i>";
			return content;
		}

		public override void RenderForm()
		{
			try
			{
				user = VSCUBackend.GetMailUser();
				url = VSCUBackend.GetMailUserUrl();
			}
			catch(Exception ex)
			{
				// Only the message is kept; if the second call threw, user is already set.
				errorMessage = ex.Message;
			}
			Html html = new Html();
			imailUserOverviewForm = new ImailUserOverviewForm();
			this.HelpId = "wvh_about_imail";
			imailUserOverviewForm.Title = "Imail";
			imailUserOverviewForm.HasButtons = false;
 
			html += imailUserOverviewForm;
			SetHtml(html);	
		}

		protected override void OnInit(EventArgs e)
		{
			// Page_Load is hooked to Load before the base OnInit runs.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
