using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A site's service given to a user, and its components.
	/// </summary>
	[Serializable]
	public class VirtualServiceUserInfo : ComponentBundle
	{
		/// <summary>A new service of a user: the wizards fill its settings in and pick its components.</summary>
		public VirtualServiceUserInfo()
		{
			Data = new VirtualServiceUserData();
			ComponentList = new VirtualServiceComponentUserData[0];
		}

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
