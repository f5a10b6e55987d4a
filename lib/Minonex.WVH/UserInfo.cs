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
