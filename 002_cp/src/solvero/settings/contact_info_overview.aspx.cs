namespace Minonex.CP.ispadmin.settings
{
	using System;
	using System.Web.UI.WebControls;
	using Minonex.CP.ispadmin.reseller;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using Minonex.WVH;
	using LanmeFen.DataBase;
	using Minonex.CP.Lib;

	public class contact_info_overview : ISPAdminPage
	{
		// Initialization.
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				EnsureChildControls();

				ResellerInfo rinfo = ProvEngine.GetResellerInfo(new OUKey(Minonex.CP.Lib.Globals.WorkingDomain));
				_reseller_form.LoadForm(rinfo);
			}
		}

		private Minonex.CP.ispadmin.reseller.EditResellerContactInfoForm _reseller_form;

		// Render the form for display.
		public override void RenderForm()
		{
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();

			this.HelpId = "contact_information_page";

			_reseller_form = new EditResellerContactInfoForm();
			_reseller_form.Mode          = FormTableMode.View;
			_reseller_form.HasButtons    = true;
			_reseller_form.Cancel        = false;
			_reseller_form.Command      += new CommandEventHandler(Form_Action_Handler);

			html += _reseller_form;

			SetHtml(html);
		}

		//Responds to EditForm commands.
		private void Form_Action_Handler(object sender, CommandEventArgs e)
		{
			switch (e.CommandName)
			{
				case "edit":
					Response.Redirect("contact_info_edit.aspx", false);
					break;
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
