/*
 * Base page for the site admin user template screens, tracking which plan is selected across
 * requests. On init it takes the plan ID from the "planDefID" request value and remembers it in
 * login-level data, or falls back to the remembered ID. Subclasses fill data on the first load and
 * draw their content in RenderCanvas.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Wizard;
using Minonex.WVH;
using Minonex.CP;
using Minonex.Warnings;
using Minonex.CP.Lib ;
namespace Minonex.CP.siteadmin.usertemplates {
	public class UserTemplatePage : SiteAdminPage {

		protected int PlanID = -1;
		private UserPlanInfo _PlanInfo = null;

		protected override void OnInit (EventArgs e)
		{
			try
			{
				if (Request ["planDefID"] != null) 
				{
					// A value that is not a number throws FormatException before this assignment,
					// so PlanID stays -1.
					PlanID = int.Parse(Request ["planDefID"]);
					if ( (Globals.LoginLevelData["SelectedPlanID"] == null ) || !((int)(Globals.LoginLevelData["SelectedPlanID"]) == PlanID) )
					{
						Globals.LoginLevelData["SelectedPlanID"]  = PlanID;
						// Reading PlanInfo here loads and caches the plan for the new ID.
						Globals.LoginLevelData["SelectedPlanName"] = PlanInfo.Plan.Name;
					}
				} 
				else 
				{
					if (Globals.LoginLevelData["SelectedPlanID"] != null)
						PlanID = (int)(Globals.LoginLevelData["SelectedPlanID"]);
				}
			} 
			catch (System.FormatException) 
			{
			}
			
			this.Load += new EventHandler (Page_Load);			
			base.OnInit (e);
		} 
		
		private void Page_Load (object sender, EventArgs e)
		{
			if (!Page.IsPostBack) 
			{
				EnsureChildControls ();
				InitializePageData ();
			}					
		}
		
		protected virtual void InitializePageData()
		{}	

		protected virtual void RenderCanvas ()
		{}
		
		/// <summary>
		/// Get the plan information of selected plan
		/// </summary>
		protected UserPlanInfo PlanInfo 
		{
			get 
			{
				// The plan is cached per page in _PlanInfo and also under the fixed key "planID".
				if (_PlanInfo == null) 
				{
					object obj = GetFromCache ("planID");
					if (obj != null) 
					{
						_PlanInfo = (UserPlanInfo) obj;
					}
					else 
					{
						_PlanInfo = ProvEngine.GetUserTemplateInfo (new PlanDefKey (PlanID));
						AddToCache ("planID", _PlanInfo);
					}
				}
				return _PlanInfo;					
			}
		}

		public override void RenderForm () 
		{
			try 
			{
				RenderCanvas ();			
			} 
			catch (Exception e) 
			{
				// Any error while drawing is shown as a page message instead of escaping.
				SetErrorMessage (e);
			}
		}
	}
}
