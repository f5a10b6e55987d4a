using System;

namespace Minonex.WVH
{
	/// <summary>
	/// One page of users, and how many there are in all.
	/// </summary>
	[Serializable]
	public class UserInfoList
	{
		public UserInfo[] users;
		public int totalcount;
	}
}
