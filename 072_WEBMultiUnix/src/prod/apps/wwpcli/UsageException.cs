using System;

namespace Minonex.WinPro.CLI
{
	/// <summary>
	/// Summary description for UsageException.
	/// </summary>
	public class UsageException : ApplicationException
	{
        public UsageException()
			: base()
		{
		}
	}
}
