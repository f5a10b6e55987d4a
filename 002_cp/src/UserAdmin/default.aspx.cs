namespace Minonex.CP
{
	using System;
	using LanmeFen;

	using System.Security.Principal;

	/// <summary>
	/// This is the index page of the application. Redirects the 
	/// user login to the correct page.
	/// </summary>
	public class _default : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			IPrincipal principal = this.Context.User;
			
			if ( principal.IsInRole("ispadmin") )
			{
				Response.Redirect("ispadmin/");
			}
			
			if ( principal.IsInRole("reseller") ) 
			{
				Response.Redirect("ispadmin/");
			}
			
			if ( principal.IsInRole("siteadmin") )
			{
				Response.Redirect("siteadmin/");
			}
			
			if ( principal.IsInRole("useradmin") )
			{
				Response.Redirect("useradmin/");
			}
			
			LocalLog.Info("Redirecting to LOGIN");
			Response.Redirect("login/Login.aspx", false); 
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
