using System;

namespace Minonex.WVH
{
	/// <summary>
	/// A service with its configuration (Data) and its components' (ComponentList): the shape of a site's, a user's, a plan's or a reseller's service.
	/// </summary>
	[Serializable]
	public class ComponentBundle
	{
		public ServiceKey ServiceID;
		public string Name;
		public ConfigData Data;
		public ComponentData[] ComponentList;

		/// <summary>
		/// A copy of the bundle, of its own type, whose lists can be replaced without
		/// touching this one's.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// The list as an array of the element type the caller asks for.
		/// </summary>
		protected static Array Typed(Array items, Type elementType)
		{
			if (items == null || items.GetType().GetElementType() == elementType)
				return items;
			Array typed = Array.CreateInstance(elementType, items.Length);
			Array.Copy(items, typed, items.Length);
			return typed;
		}
	}
}
