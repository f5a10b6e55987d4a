/*
 * Works out which service the user pages act on and gives subclasses cached access to that
 * service's data. OnInit runs the base setup first, then ReadQueryString, which takes a service ID
 * from the user's own services, the query string, or the value kept in Globals.LoginLevelData, and
 * stores it back there so later requests reuse it. The VirtualServiceUserInfo and
 * VirtualServiceInfo properties look up the matching records on first use and return the same
 * object after that. RenderForm draws the page through RenderCanvas and shows any exception as an
 * error message instead of failing the request.
 */
namespace Minonex.CP.siteadmin.users
{
    using System;
    using Minonex.WVH;
    using Minonex.CP.Lib;
    
	public class UserServiceBasePage: UserPage
	{
        /// <summary>
        /// Returns the ID of the service that is being handled on this page.
        /// </summary>
        protected int ServiceID
        {
            get { return _serviceID; }
        }

        /// <summary>
        /// -1 until ReadQueryString assigns an ID; nothing in this class reads it back as a
        /// sentinel.
        /// </summary>
        private int _serviceID = -1;

		private VirtualServiceUserInfo _virtualServiceUserInfo = null;
		private VirtualServiceInfo _virtualServiceInfo = null;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);  //this must be here, and first
			ReadQueryString();
		}
		
		public override void RenderForm()
		{
			try
			{
				RenderCanvas();
			}
			catch (Exception e)
			{
				SetErrorMessage(e);
			}
		}

		protected virtual void ReadQueryString()
		{
			if (!Globals.HasServices)
			{
				// The services were not preloaded, so use the service that is there
				VirtualServiceUserInfo[] vsuArray = UserInfo.Services;
				// Each pass overwrites the stored ID, so the last service in the array wins; an
				// empty array stores nothing here.
				foreach (ComponentBundle cb in vsuArray)
				{
					_serviceID = cb.ServiceID.ID;
					Globals.LoginLevelData["serviceID"] = cb.ServiceID.ID;
				}
			}
			
			
            string serviceIDString = Request.QueryString["serviceID"] ;
			if (serviceIDString != null)
			{
				try
				{
					// The query string wins over the ID picked above; a value such as "abc" makes
					// int.Parse throw, which is wrapped in an InternalErrorException naming that
					// value.
					_serviceID = int.Parse(serviceIDString);
					Globals.LoginLevelData["serviceID"] = ServiceID;
				}
				catch (Exception e)
				{
					throw new InternalErrorException(
                        string.Format(_("MSGID_1091"), serviceIDString), e);
				}
			}

            // The session value is the single source for the final ID; if no step above or an
            // earlier request stored one, the unboxing cast throws.
            _serviceID = (int)Globals.LoginLevelData["serviceID"];

            // This reads the VirtualServiceUserInfo property, so ServiceID must be set first or
            // the lookup fails with MSGID_765.
            Globals.LoginLevelData["UserServiceName"] = _(VirtualServiceUserInfo.User.ServiceDisplayName);		
 		}

		/// <summary>
		/// Return the <see cref="Minonex.WVH.VirtualServiceUserInfo"/> for the current service.
		/// </summary>
		protected VirtualServiceUserInfo  VirtualServiceUserInfo
		{
			get 
			{
				// The cached record is kept for the rest of the page's life, even if ServiceID
				// changes later.
				if (_virtualServiceUserInfo != null)
					return _virtualServiceUserInfo;

				VirtualServiceUserInfo[] userInfos = UserInfo.Services;
				foreach(VirtualServiceUserInfo vsu in userInfos)
				{
					if (ServiceID == vsu.User.ServiceID.ID)
					{
						_virtualServiceUserInfo = vsu;
						return _virtualServiceUserInfo;
					}
				}
				throw new InternalErrorException(string.Format(_("MSGID_765"), ServiceID));
			}
		}

		/// <summary>
		/// Return the <see cref="Minonex.WVH.VirtualServiceInfo"/> for the current service.
		/// </summary>
		protected VirtualServiceInfo VirtualServiceInfo
		{
			get 
			{
				if (_virtualServiceInfo != null)
					return _virtualServiceInfo;

				// The ID comes from the user's service record, so this lookup also fails if the
				// user has no service with the current ID.
				int targetServiceID = VirtualServiceUserInfo.User.ServiceID.ID;
				foreach(VirtualServiceInfo vs in SiteInfo.Services)
				{
					if (vs.ServiceID.ID == targetServiceID)
					{
						_virtualServiceInfo = vs;
						return _virtualServiceInfo;
					}
				}
				throw new InternalErrorException(string.Format(_("MSGID_765"), ServiceID));

			}
		}
    }
}
