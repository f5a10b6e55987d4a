/*
 * Page for creating an administrator. RenderForm builds an Add-mode AdminForm when the Operations
 * role check passes, and Page_Load fills it with blank defaults on the first request. The form's
 * add command validates the input, builds a UserData through GetData, creates the admin and
 * returns to list.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.ispadmin.admins
{
	public class add : ISPAdminPage
	{
		#region Instance data
		private AdminForm m_admin_form = null;
		#endregion

		#region Event handlers

		private void Page_Load(object sender, EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				try
				{
					EnsureChildControls();
					if (m_admin_form != null)
					{
						m_admin_form.LoadForm();
					}
				}
				catch(Exception ex)
				{
					SetErrorMessage("Can't load the form.", ex);
				}
			}
		}
		#endregion
		#region Overrides

		public override void RenderForm()
		{
			Html html = new Html();

			if (RequireRole(SecondaryLoginRole.Operations))
			{
				m_admin_form = new AdminForm();
				this.HelpId = "add_admin";
				m_admin_form.Mode = FormTableMode.Add;
				m_admin_form.Command += new System.Web.UI.WebControls.CommandEventHandler(FormTable_Command);
				html += m_admin_form;
			}

			SetHtml(html);
			if (m_admin_form != null)
			{
				m_admin_form.Title = _("MSGID_56");
			}
		}

		#endregion

		#region Event Handlers
		private void FormTable_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect("list.aspx");
					break;
		 
				case "add":
					// Invalid input skips creation and leaves the page showing its validation
					// results.
					if ( Page.IsValid )
					{
						CreateNewAdmin();
					}
					break;
			}				
		}
		#endregion

		#region Private Methods
		private void CreateNewAdmin()
		{
			try
			{
				UserData new_admin = m_admin_form.GetData();
				IProvEngineConn provcon = ConnectionManager.CurrentProvEngine();
				// Set here as well as in GetData, so the new account is enabled whatever the form
				// returned.
				new_admin.Enabled = true;
				provcon.AddAdminUser(new UserInfo(new_admin));

				Response.Redirect("list.aspx");
			}
			catch (Exception ex)
			{
				// A failure keeps the user on this page with the entered data and an error
				// message.
				SetErrorMessage(_("MSGID_1040"), ex);
			}
		}
		#endregion

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			Load += new System.EventHandler(Page_Load);
		}
		#endregion
	}
}
