using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A site's service given to a user, and its components.
	/// </summary>
	[Serializable]
	public class VirtualServiceUserInfo : ComponentBundle
	{
		public VirtualServiceUserData User
		{
			get { return (VirtualServiceUserData) Data; }
			set { Data = value; }
		}

		public VirtualServiceComponentUserData[] Components
		{
			get { return (VirtualServiceComponentUserData[]) Typed(ComponentList, typeof(VirtualServiceComponentUserData)); }
			set { ComponentList = value; }
		}
	}
}
