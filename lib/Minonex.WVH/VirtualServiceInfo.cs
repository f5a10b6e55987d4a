using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A site's service and its components.
	/// </summary>
	[Serializable]
	public class VirtualServiceInfo : ComponentBundle
	{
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
