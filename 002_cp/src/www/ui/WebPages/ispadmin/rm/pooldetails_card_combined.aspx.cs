/*
 * Base for pages that work on one pool. The pool id comes from the PoolID query parameter or,
 * failing that, from the value an earlier request stored in the login-level data. PoolData fetches
 * that pool once per page instance and caches it. RenderForm has each subclass fill the page
 * through RenderCanvas.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Minonex.Common;
using Minonex.CP.Lib;
using LanmeFen.UI;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.rm
{
	public abstract class SinglePoolPage : ISPAdminPage
	{
		private PoolData _poolData = null;

		protected PoolData PoolData
		{
			get
			{
				if (_poolData != null)
				{
					return _poolData;
				}
				// If the fetch fails, the error is shown, a redirect to the pool list starts
				// without ending the response, and null is returned. The cache stays empty, so a
				// later access tries again.
				PoolData pd;
				try
				{
					pd = new PoolData();
					pd.id = PoolID;
					IProvEngineConn con = ConnectionManager.CurrentProvEngine();

					_poolData = con.GetPool(pd);
				}
				catch (Exception exc)
				{
					SetErrorMessage(_("MSGID_441"), exc); //Error gettting pool information
					Response.Redirect("pool_list.aspx", false);
				}

				return _poolData;
			}
		}

		protected int PoolID
		{
			get
			{
				// A valid parameter also replaces the stored selection: ?PoolID=7 stores 7, and a
				// later page opened without the parameter still gets 7. A non-numeric value throws
				// InternalErrorException.
				if ( Request.QueryString["PoolID"] != null ) 
				{
					try
					{
						int tmp_poolID = Int32.Parse( Request.QueryString["PoolID"] );
						Globals.LoginLevelData["selectedPoolID"] = tmp_poolID;
					}
					catch( Exception exc )
					{
						throw new InternalErrorException(_("MSGID_948"), exc); //Invalid Parameter PoolID
					}
				}

				if (Globals.LoginLevelData["selectedPoolID"] == null)
				{
					throw new InternalErrorException(_("MSGID_628")); //Valid Parameter PoolID is not passed
				}
				return (int)Globals.LoginLevelData["selectedPoolID"];
			}
		}

		protected int PoolRoleID
		{
			get
			{
				return (int) PoolData.roleId;
			}
		}

		private String _poolName = null;

		protected String PoolName
		{
			get
			{
				if (_poolName != null)
				{
					return _poolName;
				}

				_poolName = Globals.LoginLevelData["selectedPoolID"] as String;

				if (_poolName != null)
				{
					return _poolName;
				}

				PoolData pd = PoolData;

				_poolName = pd.name;

				return _poolName;
			}
		}

		protected bool IsPoolDefault
		{
			get
			{
				PoolData pd = PoolData;

				return pd.isDefault;
			}
		}

		public override void RenderForm()
		{
			Html html = new Html();

			// Passed by reference so a subclass can replace the Html object, as html = html + form
			// does.
			RenderCanvas(ref html);

			SetHtml(html);
		}

		protected abstract void RenderCanvas(ref Html html);

	}
}
