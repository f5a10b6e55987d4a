/*
 * Exception that PerformOperation catches separately, logging a generic property-read message
 * before rethrowing.
 */
#region using
using System;
#endregion

namespace Minonex.WinPro.CLI
{
	public class MissingPropertyException: ApplicationException
	{
        public MissingPropertyException():
			
            base()
		{
		}
		public MissingPropertyException(string propertyname)
		{
		}
	}
}
