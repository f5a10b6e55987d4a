using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A site's service and its components.
	/// </summary>
	[Serializable]
	public class VirtualServiceInfo : ComponentBundle
	{
		/// <summary>A new service: the wizards fill its data in and pick its components.</summary>
		public VirtualServiceInfo()
		{
			Data = new VirtualServiceData();
			ComponentList = new VirtualServiceComponentData[0];
		}

		public VirtualServiceData VirtualService
		{
			get { return (VirtualServiceData) Data; }
			set { Data = value; }
		}

		public VirtualServiceComponentData[] VirtualServiceComponents
		{
			get { return (VirtualServiceComponentData[]) Typed(ComponentList, typeof(VirtualServiceComponentData)); }
			set { ComponentList = value; }
		}
	}
}
