/*
 * Shows the license agreement form and sends the user to licenseform.aspx once they agree.
 * RenderForm creates the ShowEULAForm, wires its Command event to OnClick and hands the page its
 * Html. On the first request only, Page_Load calls EnsureChildControls before LoadData, because
 * m_EULAform is assigned only in RenderForm.
 */
namespace Minonex.CP.login
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.DataBase;
	using LanmeFen.UI.Fliplist;
	using Minonex.WVH;
	using Minonex.CP.Lib;
	using LanmeFen.UI.Controls;
	using Minonex.CP.ispadmin.appliance;

	/// <summary>
	/// This page shows the end user license agreement.
	/// </summary>
	public class EULAForm : BaseWebForm
	{
		/// <summary>
		/// Assigned only in RenderForm; it stays null until that has run.
		/// </summary>
		private ShowEULAForm m_EULAform;

		public EULAForm()
		{
			// add the relative/absolute paths, so the css file can be found
			this.CssFiles.Add(GetApplicationPath() + "/brandingFiles/isp/isp_standard.css");
			this.CssFiles.Add(Globals.CssPath + "/styles/blue/styles.css");
		}

		#region web form designer generated code
		private void Page_Load(object sender, EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				this.EnsureChildControls();
				m_EULAform.LoadData();
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();
			m_EULAform = new ShowEULAForm( Globals.ExactApplicationPath );
				                
			//Html + additional links
			m_EULAform.Mode = LanmeFen.UI.FormTable.FormTableMode.New ;
			m_EULAform.Command += new CommandEventHandler(OnClick);
			m_EULAform.Title = @_("MSGID_2289F9FD");
			html += (m_EULAform );			
			
			this.SetHtml( html );
		}
		
		/// <summary>
		/// Only the "agree" command is handled; any other command name leaves the user on this
		/// page.
		/// </summary>
		private void OnClick(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{   
				case "agree":
				{
					// The single-argument Redirect ends the response, so the break is never
					// reached.
					this.Context.Response.Redirect("licenseform.aspx");
					break;
				}

			}
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}//end of EULAForm
}//end of namespace	
