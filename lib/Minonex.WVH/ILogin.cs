using System;

namespace Minonex.WVH
{
	/// <summary>
	/// Something that calls the engine as a login.
	/// </summary>
	public interface ILogin
	{
		LoginInfo Login
		{
			get;
		}
	}
}
