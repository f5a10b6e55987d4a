/*
 * Base for reseller pages. The selected reseller name is taken from the query string or from
 * login-level data and is used to load and cache that reseller's info. A return URL is kept in
 * view state. Subclasses draw the page in RenderCanvas and set up first-load data in
 * InitializePageData, which is skipped once rendering has failed.
 */
namespace Minonex.CP.ispadmin.reseller
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using Minonex.CP.Lib;
	using Minonex.CP;
	using LanmeFen;
	using LanmeFen.UI;
	using Minonex.WVH;


	/// <summary>
	/// Summary description for ResellerBasePage.
	/// </summary>
	public class ResellerBasePage : ISPAdminPage
	{
		protected string ResellerName = "";
		private bool _error = false;
		protected string DefaultReturnUrl = "overview.aspx";
		/// <summary>
		/// When view state holds no Uri, DefaultReturnUrl is resolved against the current URL, e.g.
		/// .../reseller/edit.aspx gives .../reseller/overview.aspx.
		/// </summary>
		virtual protected Uri ReturnUrl
		{
			get
			{
				if (ViewState["ReturnUrl"] is Uri)
				{
					return (Uri) ViewState["ReturnUrl"];
				}
				else
				{
					return new Uri(Request.Url, DefaultReturnUrl);
				}
			}
			set { ViewState["ReturnUrl"] = value; }
		}

		override protected void OnInit(EventArgs e)
		{
			// Runs before base initialization, so ResellerName is already set when that runs.
			ReadQueryString();
			base.OnInit(e);
		}

		virtual protected void ReadQueryString()
		{
			// A query value replaces the stored selection. Without one, the name from an earlier
			// request is reused, and it may be null.
			if (Request.QueryString["resellerName"] != null) 
				Globals.LoginLevelData["selectedReseller"] = Request.QueryString["resellerName"]; 
            
			ResellerName = Globals.LoginLevelData["selectedReseller"] as String;
		}

		override protected void OnLoad(EventArgs e)
		{
			// Put user code to initialize the page here
			if(!Page.IsPostBack) 
			{
				// Set only on first load and may be null, in which case the getter falls back to
				// DefaultReturnUrl.
				ReturnUrl = Request.UrlReferrer;
				EnsureChildControls();

				// _error is set only by RenderForm's catch, so page data is initialized only if
				// rendering has not failed by this point.
				if (!_error)
				{	
					InitializePageData();
				}
			}
			base.OnLoad(e);
		}

		virtual protected void InitializePageData() {}

		virtual protected void RenderCanvas() {}

		public override void RenderForm()
		{
			try 
			{
				RenderCanvas();
			}
			catch (Exception exception)
			{
				_error = true;
				SetErrorMessage(exception);
				SetHtml(new Html());
			}
		}

		private ResellerInfo _ResellerInfo = null;

		/// <summary>
		/// Clears the cache so that the next read fetches fresh data from the engine.
		/// </summary>
		protected ResellerInfo RefreshResellerInfo()
		{
			_ResellerInfo = null;
			return ResellerInfo;
		}

		protected ResellerInfo ResellerInfo
		{
			get
			{
				// Cached for the life of this page instance. A reseller the engine cannot find
				// throws instead of returning null.
				if (_ResellerInfo == null)
				{
					_ResellerInfo = ProvEngine.GetResellerInfo(new OUKey(ResellerName));
					if (_ResellerInfo == null)
					{
						throw new InternalErrorException(_("MSGID_119"));
					}
				}
				return _ResellerInfo;
			}
		}
	}
}
