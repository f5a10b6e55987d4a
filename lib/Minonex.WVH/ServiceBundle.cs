using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Minonex.WVH
{
	/// <summary>
	/// An owner's row (Data) with its services (ServiceList): a site, a user, a reseller or a plan.
	/// </summary>
	[Serializable]
	public class ServiceBundle
	{
		public Data Data;
		public ComponentBundle[] ServiceList;

		/// <summary>
		/// A deep copy (row and services), so that changes to one leave the other as it was.
		/// </summary>
		public object Clone()
		{
			BinaryFormatter formatter = new BinaryFormatter();
			using (MemoryStream stream = new MemoryStream())
			{
				formatter.Serialize(stream, this);
				stream.Position = 0;
				return formatter.Deserialize(stream);
			}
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
