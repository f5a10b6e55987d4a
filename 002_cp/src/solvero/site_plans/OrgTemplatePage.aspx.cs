/*
 * Base page for pages that work on one organization template. The plan ID comes from the query
 * string or from per-login data. The plan details are fetched once and cached for the page.
 * Subclasses draw their content in RenderCanvas and fill their data in InitializePageData on first
 * load.
 */
using System;
using Minonex.CP.Lib;
using LanmeFen.UI;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.site_plans
{
	public class OrgTemplatePage : ISPAdminPage
	{
		protected int PlanID   = -1;
		private SitePlanInfo _PlanInfo = null;

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			ReadQueryString();
			this.Load += new System.EventHandler(this.Page_Load);
			base.OnInit(e);
		}
		#endregion

		/// <summary>
		/// A parsed planDefID is saved in per-login data, so later requests without the parameter
		/// reuse the last plan. A non-numeric value is ignored, and the stored value stays in
		/// effect.
		/// </summary>
		protected virtual void ReadQueryString()
		{
			try
			{
				if ((Request.QueryString["planDefID"] != null))
				{
					Globals.LoginLevelData["planDefID"] = int.Parse((string) Request.QueryString["planDefID"]);
				}
			}
			catch (FormatException)
			{
			}

			PlanID = (int) Globals.LoginLevelData["planDefID"];
		}
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				EnsureChildControls();
				Globals.LoginLevelData["OrgPlanName"] = PlanInfo.SitePlan.Name;
				InitializePageData();
			}
		}

		protected virtual void InitializePageData()
		{
		}

		protected virtual void RenderCanvas()
		{
		}

		/// <summary>
		/// Lazily loaded: first from the page cache under "planID", otherwise from the engine, and
		/// then cached for later postbacks.
		/// </summary>
		protected SitePlanInfo PlanInfo
		{
			get
			{
				if (_PlanInfo == null)
				{
					object cachedData = GetFromCache("planID");
					if (cachedData != null)
					{
						_PlanInfo = (SitePlanInfo)cachedData;
					}
					else
					{
						_PlanInfo = ProvEngine.GetSiteTemplateInfo(new PlanDefKey(PlanID));
						AddToCache("planID", _PlanInfo);
					}
				}
				return _PlanInfo;
			}
		}

		// Render the form for display.
		public override void RenderForm()
		{
			// Any error while building the canvas is shown as a page error message instead of
			// escaping the render.
			try
			{
				RenderCanvas();
			}
			catch (Exception e)
			{
				SetErrorMessage(e);
			}
		}
	}
}
