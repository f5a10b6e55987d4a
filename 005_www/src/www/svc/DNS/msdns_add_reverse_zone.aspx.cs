using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.CP;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using Minonex.WVH;
using ErrorHandler = LanmeFen.UI.ErrorHandler;
using LanmeFen.UI.I18N;

namespace Minonex.Services.DNS
{
	public class msdns_add_reverse_zone : DNSISPAdminPage
	{
		private DNSISPRevZoneForm m_DNSZoneForm;
		
		/////////////////////////////////////////////////////////////////////////////////
		// AspNet form boilerplate methods
		//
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
			this.ID="msdns_add_reverse_zone";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		
		/////////////////////////////////////////////////////////////////////////////////
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				this.EnsureChildControls();
			}
		}
		
		private void Form_Action_Handler(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
					Response.Redirect("ListZones.aspx");
					return;
				
				case "add":
					if(Page.IsValid)
					{
						try
						{
							if(!AddDNSRevZone())
							{
								return;
							}
						}
						catch (Exception ex)
						{
							SetErrorMessage(String.Format(_("MSGID_DNS_26158CE5"), LanmeFen.UI.I18N.Helper.GetLocalizedMessage(ex)));
							return;
						}
						Response.Redirect("ListZones.aspx");
					} // end if
					return;
			} // end switch
		}
		
		private bool AddDNSRevZone()
		{
			IDictionary FormProps = m_DNSZoneForm.GetFormProperties();

			string ZoneName = ((String)FormProps["Zone"]).Trim();
			
			//validity check: Ensure end terminator is not present.
			if(ZoneName.EndsWith(".in-addr.arpa"))
			{
				ZoneName=ZoneName.Replace(".in-addr.arpa", " ");
				ZoneName=ZoneName.Trim();
			}
			
			String strMsg="";

			String[] NetAddress=ZoneName.Split(new char[] {'.'});
			if (NetAddress.Length >= 4)
			{
				strMsg=_("MSGID_DNS_255FF145");
			} //end if

			foreach(string s in NetAddress)
			{
				if(s.StartsWith("-"))
				{
					strMsg=_("MSGID_DNS_27D6E9DC");
				}
				string strRegEx="([a-zA-Z0-9_.])*";
				Match match=Regex.Match(s, strRegEx);
				// do not allow characters apart from [a-zA-Z0-9_.]*
				if (match.ToString() != s)
				{
					strMsg=_("MSGID_WVH_2F86CC51");
				}
			}
			
			// display error occured during validation
			if (strMsg != "")
			{
				SetErrorMessage(String.Format(_("MSGID_DNS_26158CE5"), strMsg));
				return false;
			}

			try
			{
				SCIBackend.AddDNSRevZone(ZoneName);
			}
			catch(Exception ex)
			{
				SetErrorMessage(String.Format(_("MSGID_DNS_26158CE5"), LanmeFen.UI.I18N.Helper.GetLocalizedMessage(ex)));
				return false;
			}
			return true;
		}
		
		public override void RenderForm()
		{
      
			// Create an instance of the form class, set up session variables, 
			// etc
			Html PageHtml = new Html();
			m_DNSZoneForm = new DNSISPRevZoneForm();
			m_DNSZoneForm.Title = _("MSGID_DNS_D44888E");
			HelpId="wvh_dns_add_reverse_zone";
			m_DNSZoneForm.Mode = FormTableMode.ADD;
			m_DNSZoneForm.Command += new System.Web.UI.WebControls.CommandEventHandler(this.Form_Action_Handler);
			PageHtml += m_DNSZoneForm;
			// Set the contents of the body tag (minus the <body></body> tags)
			// to the HTML output buffer of PageHtml;
			SetHtml(PageHtml);
		}
	}	
} // namespace Minonex.Services.DNS
