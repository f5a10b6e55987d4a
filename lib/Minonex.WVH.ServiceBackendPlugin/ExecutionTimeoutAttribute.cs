using System;

namespace Minonex.WVH.ServiceBackendPlugin
{
	/// <summary>
	/// How long the engine lets a plug-in method run before it gives up on it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ExecutionTimeoutAttribute : Attribute
	{
		private int m_milliseconds;

		public ExecutionTimeoutAttribute(ExecutionTimeoutType timeout)
		{
			m_milliseconds = (int) timeout;
		}

		public ExecutionTimeoutAttribute(int milliseconds)
		{
			m_milliseconds = milliseconds;
		}

		/// <summary>
		/// The time allowed in milliseconds; -1 for no limit.
		/// </summary>
		public int Milliseconds
		{
			get { return m_milliseconds; }
		}
	}
}
