namespace Minonex.CP.common.widgets.globalsearch
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	using LanmeFen;
	using LanmeFen.UI;
	using LanmeFen.UI.Fliplist;
	using Minonex.CP.Lib.Commands;
	using Minonex.CP.Lib;

	/// <summary>
	/// Summary description for SearchPage.
	/// </summary>
	public class search : ispadmin.ISPAdminPage
	{
		#region Implementation
		private void Page_Load(object sender, EventArgs e)
		{
		
		}

		public override void RenderForm()
		{
			Html html = new Html();

			// If IsSingleItemFound is true, redirect the user to the page
			// for the single item found.
			SearchFlipList sfl = new SearchFlipList();
			sfl.SingleItemFound += new EventHandler(HandleSingleItemFound);

			HelpId = "global_search";
			sfl.DataSource = new SearchListDataSource();
			// be a good surfer. chekc if you have somethign to seed to avoid a mess.
			if (Context.Request["SearchValue"] != null && Context.Request["SearchValue"] != "")
				((SearchListDataSource)sfl.DataSource).SearchValue = Context.Request["SearchValue"];
			
			html += sfl;
			SetHtml(html);
            
 			if (Context.Request["SearchValue"] != null && Context.Request["SearchValue"] != "")
					searchControl.CurrentValue = Context.Request["SearchValue"];
           
		}

		protected void HandleSingleItemFound(object sender, EventArgs args)
		{
			SearchFlipList sfl = sender as SearchFlipList;
			string dest = sfl.DataSource.GetSingleItemViewURL();
			if (dest != null)
			{
				Response.Redirect(dest, true);
			}
		}
		#endregion

		#region web form designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
