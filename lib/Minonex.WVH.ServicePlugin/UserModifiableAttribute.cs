using System;

namespace Minonex.WVH.ServicePlugin
{
	/// <summary>
	/// A config property a user may set for himself.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class UserModifiableAttribute : Attribute
	{
	}
}
