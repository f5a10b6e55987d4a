namespace Minonex.WinPro.CLI
{
	/// <summary>
	/// The update operation of UpdateObj.exe: changes the object the XML names
	/// (ObjectInstance.UpdateItems).
	/// </summary>
	public class OperationUpdate : Operation
	{
		public OperationUpdate()
		{
		}

		protected override void PerformOperationOnObject()
		{
			LocalLog.Log("Inside UpdateObj PerformOperationOnObject");
			ObjectInstance.UpdateItems(XMLData);
		}
	}
}
