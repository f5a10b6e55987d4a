using System;
using Minonex.WVH;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// Marks a back-end plug-in method that the control panel may call by name
	/// (the engine's InvokeSvcMethodOn* calls); Mode says how the engine treats the
	/// call (read only, changes the config, ...). Methods without it are refused.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class SvcMethodAttribute : Attribute
	{
		private UpdateMode m_mode;

		public SvcMethodAttribute(UpdateMode mode)
		{
			m_mode = mode;
		}

		public UpdateMode Mode
		{
			get { return m_mode; }
		}
	}
}
