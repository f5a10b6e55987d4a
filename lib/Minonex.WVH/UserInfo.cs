using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A user and the site's services given to it.
	/// </summary>
	[Serializable]
	public class UserInfo : ServiceBundle
	{
		public VirtualServiceComponentUserData[] ServiceOptions;

		/// <summary>A new user: the wizards fill its data in and pick its services.</summary>
		public UserInfo()
		{
			Data = new UserData();
			ServiceList = new VirtualServiceUserInfo[0];
		}

		/// <summary>A user holding the given data and no services yet.</summary>
		public UserInfo(UserData user)
		{
			User = user;
		}

		public UserData User
		{
			get { return (UserData) Data; }
			set { Data = value; }
		}

		public VirtualServiceUserInfo[] Services
		{
			get { return (VirtualServiceUserInfo[]) Typed(ServiceList, typeof(VirtualServiceUserInfo)); }
			set { ServiceList = value; }
		}
	}
}
