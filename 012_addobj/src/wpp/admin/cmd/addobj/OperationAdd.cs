/*
 * Adds an object by logging, then provisioning ObjectInstance with the operation's XMLData.
 */
namespace Minonex.WinPro.CLI
{
	public class OperationAdd : Operation
	{
		public OperationAdd()
		{
		}

		protected override void PerformOperationOnObject()
		{
			LocalLog.Log("Inside AddObj PerformOperationOnObject");
			ObjectInstance.Provision( XMLData );
		}

	}
}
