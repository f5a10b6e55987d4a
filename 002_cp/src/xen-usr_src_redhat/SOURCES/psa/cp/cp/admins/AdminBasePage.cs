/*
 * Base for pages that work on one administrator. OnInit reads AdminName and AdminFullName from the
 * query string or Globals.LoginLevelData. RenderForm runs the subclass's RenderCanvas and turns
 * any exception into an error message. On the first request, OnLoad then calls InitializePageData
 * unless rendering failed.
 */
using System;
using Minonex.CP.Lib;
using Minonex.WVH;
using Minonex.CP.services;
using LanmeFen.UI;

namespace Minonex.CP.ispadmin
{
	public class AdminBasePage : ISPAdminPage
	{
		protected string AdminName = "";
		protected string AdminFullName = "";
		private bool _error = false;
		protected string DefaultReturnUrl = Globals.ApplicationPath;

		#region Overloads
		protected override void OnInit(EventArgs e)
		{
			ReadQueryString();
			base.OnInit (e);
		}

		protected virtual void ReadQueryString()
		{
			//Only Access the Query String Once.
			//Later Retrieve the Data from the Session Variables.
			if ( Request.QueryString["AdminName"] != null ) 	
			{
				Globals.LoginLevelData["AdminName"] = Request.QueryString["AdminName"];
			}
			this.AdminName = Globals.LoginLevelData["AdminName"] as string;
			
			if ( Request.QueryString["AdminFullName"] != null ) 	
			{
				Globals.LoginLevelData["AdminFullName"] = 
					Request.QueryString["AdminFullName"];
			}
			this.AdminFullName = Globals.LoginLevelData["AdminFullName"] as string;
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				// Request.UrlReferrer is null when the browser sends no referrer; ReturnUrl then
				// falls back to DefaultReturnUrl.
				ReturnUrl = Request.UrlReferrer;
				EnsureChildControls();
				// _error is only set by RenderForm; if RenderCanvas threw, the forms that
				// InitializePageData would fill may not exist.
				if (!_error)
				{
					InitializePageData();
				}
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
				RenderCanvas();
			}
			catch (Exception e)
			{
				_error = true;
				this.SetErrorMessage(e);
				this.SetHtml(new Html());
			}
		}

		#endregion

		#region Properties
		protected virtual Uri ReturnUrl
		{
			get
			{
				Uri url = ViewState["ReturnUrl"] as Uri;
				// A stored Uri wins. Otherwise DefaultReturnUrl is resolved against the current
				// request URL, so a relative path becomes absolute.
				if (url == null)
					return new Uri(Request.Url, DefaultReturnUrl);
				else
					return url;
			}
			set
			{
				ViewState["ReturnUrl"] = value;
			}
		}

		private UserInfo _AdminInfo = null;
		protected UserInfo AdminInfo
		{
			get
			{
				if ( _AdminInfo == null )
				{
                    IProvEngineConn provcon = ConnectionManager.CurrentProvEngine();

                    // The lookup runs once per page instance. A missing admin raises
                    // InternalErrorException with the name in the message, and a found one
                    // refreshes AdminFullName and its stored copy.
                    _AdminInfo = provcon.GetAdminUserInfo(new UserKey(AdminName));
					if ( _AdminInfo == null )
					{
						string msg = string.Format(
							_("MSGID_372"),
							AdminName
							);
						throw new InternalErrorException(msg);
					}

					AdminFullName = _AdminInfo.User.FullName;
					Globals.LoginLevelData["AdminFullName"] = AdminFullName;
				}
				return _AdminInfo;
			}
		}
		#endregion
	}
}
