using System;

namespace Minonex.Remoting.Urchin
{
	/// <summary>
	/// The outcome of an Urchin server call: ErrorCode 0 when the Urchin tool succeeded, else its
	/// exit code (-99 when it could not be started) and ErrorMessage, what the tool or the platform said.
	/// </summary>
	[Serializable]
	public class UrchinError
	{
		private int m_ErrorCode;
		private string m_ErrorMessage;

		public UrchinError(int errorCode, string errorMessage)
		{
			m_ErrorCode = errorCode;
			m_ErrorMessage = errorMessage;
		}

		public int ErrorCode
		{
			get { return m_ErrorCode; }
		}

		public string ErrorMessage
		{
			get { return m_ErrorMessage; }
		}
	}
}
