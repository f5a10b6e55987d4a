using System;

namespace Minonex.WVH
{
	/// <summary>
	/// An error of the engine.
	/// </summary>
	[Serializable]
	public class WVHException : SDPException
	{
		public WVHException(string message) : base("{0}", "", message)
		{
		}
	}
}
