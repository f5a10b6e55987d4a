using System;

namespace Minonex.WVH
{
	/// <summary>
	/// An IP scope.
	/// </summary>
	[Serializable]
	public class ScopeInfo
	{
		public ScopeData scope;

		public ScopeInfo()
		{
		}

		public ScopeInfo(ScopeData scope)
		{
			this.scope = scope;
		}
	}
}
