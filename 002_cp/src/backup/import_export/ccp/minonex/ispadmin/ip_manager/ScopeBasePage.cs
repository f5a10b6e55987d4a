namespace Minonex.CP.ispadmin.ip_manager
{
	using System;
	using System.Web.UI.WebControls;


	using Minonex;
	using Minonex.WVH;
	using LanmeFen;
	using LanmeFen.DataBase;
	using LanmeFen.UI;
	using LanmeFen.Web;
	using LanmeFen.WebUI;
	
	using Minonex.CP.Lib;
	using Minonex.CP.ip_manager;

	/// <summary>
	/// Summary description for ScopeBasePage.
	/// </summary>
	public class ScopeBasePage : Minonex.CP.Lib.ISPAdminPage
	{
		protected int scopeid;
		private bool _error;
		private ScopeInfo _scopeInfo;

		protected override void OnInit(EventArgs e)
		{
			ReadQueryString();
			base.OnInit(e);
		}

		protected virtual void ReadQueryString()
		{
			// We should always get the scopeid from QueryString
			// except when we are returning from another page.
			if (Request.QueryString["scopeid"] != null)
			{
				scopeid = int.Parse(Request.QueryString["scopeid"]);
				Minonex.CP.Lib.Globals.LoginLevelData["scopeid"] = scopeid;
			}
			else
				scopeid = (int) Minonex.CP.Lib.Globals.LoginLevelData["scopeid"];
		}
	    
		protected override void OnLoad(EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				// Explicitly force the child controls to be created.
				// They are anyway supposed to be created by the page framework after this step.
				this.EnsureChildControls();

				// If error has occurred in RenderForm, do not initialize since
				// it may cause the error again.
				if (!_error)
					InitializePageData();
			}
			base.OnLoad (e);
		}

		protected virtual void InitializePageData()
		{
			
		}

		protected virtual void RenderCanvas()
		{
			
		}

		public override void RenderForm()
		{

			try
			{
				SetDiveInToolbar(new SingularToolbar());					
				RenderCanvas();	
			}
			catch(Exception ex)
			{
				_error = true;
				this.SetErrorMessage(ex);
			}			
		}

		protected ScopeInfo ScopeInfo
		{
			get 
			{
				try
				{
					if (_scopeInfo == null)
					{
						IProvEngineConn conn = ConnectionManager.CurrentProvEngine();
						_scopeInfo = conn.GetScopeInfoArray(new ScopeKey(scopeid))[0];
					}
				}
				catch(Exception ex)
				{
					throw new InternalErrorException(_("MSGID_1102"), ex);
				}
				return _scopeInfo;
			}
		}
	}
}
