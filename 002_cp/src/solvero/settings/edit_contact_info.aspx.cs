using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Minonex.CP.ispadmin.settings
{
	using Minonex.CP.Lib;
	using Minonex.CP.ispadmin.reseller;
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.WVH;
	using Minonex.WVH;

	public class edit_contact_info : ISPAdminPage
	{
		protected string DefaultReturnUrl = "contact_info_overview.aspx";

		// Initialization.
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				EnsureChildControls();
				ResellerInfo rinfo = ProvEngine.GetResellerInfo(new OUKey(Minonex.CP.Lib.Globals.WorkingDomain));

				_reseller_form.LoadForm(rinfo);

				//Store the original data. It will be needed when we update.
				AddToCache("orig_resellerdata", rinfo.Reseller);
				ReturnUrl = Request.UrlReferrer;
			}
		}

		private Minonex.CP.ispadmin.reseller.EditResellerContactInfoForm _reseller_form;

		// Render the form for display.
		public override void RenderForm()
		{
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();

			this.HelpId = "edit_contact_information_page";

			_reseller_form = new EditResellerContactInfoForm();
			_reseller_form.Mode          = FormTableMode.Edit;
			_reseller_form.HasButtons    = true;
			_reseller_form.Command      += new CommandEventHandler(Form_Action_Handler);

			html += _reseller_form;

			SetHtml(html);
		}

		//Responds to EditForm commands.
		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "cancel":
					Response.Redirect(ReturnUrl.ToString(), false);
					break;
				case "save":
					if (Page.IsValid)
						UpdateResellerContactInfo();
					break;
			}
		}

		//Updates the information in the reseller form.
		private void UpdateResellerContactInfo()
		{
			// Get the original data. This is done to copy the data that we don't have
			// in the form.
			ResellerData orig_resellerdata = (ResellerData) GetFromCache("orig_resellerdata");

			// Modify the original data using the form contents.
			ResellerData resellerdata = _reseller_form.GetResellerData(orig_resellerdata);

			//Check for Reseller Name
			//SetResellerData depend on Name of Org to Update.
			string strResellerName = resellerdata.Name;
			if ( ( strResellerName == null ) || ( strResellerName == "" ) )
			{
				UpdateOrgErrorException ex = new UpdateOrgErrorException("Reseller Name is unknown");
				SetErrorMessage("Cannot update Reseller", ex);
				return;
			}

			try
			{
				// Call the provisioning engine.
				ProvEngine.SetResellerData(resellerdata.OUID, resellerdata);

				// On success go back to referring page.
				Response.Redirect(ReturnUrl.ToString(), false);
			}
			catch (Exception e)
			{
				SetErrorMessage(_("MSGID_16FD0700"), e);
			}
		}

		//Retrieves URL to return to upon Cancel or after Edit. Uses ReferringUrl if available, DefaultReturnUrl otherwise.
		protected virtual Uri ReturnUrl
		{
			get
			{
				Uri url = ViewState["ReturnUrl"] as Uri;

				if (url == null)
					return new Uri(Request.Url, DefaultReturnUrl);

				return url;
			}

			set
			{
				ViewState["ReturnUrl"] = value;
			}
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
