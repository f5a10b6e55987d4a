namespace Minonex.WinPro.CLI
{
	/// <summary>
	/// The export operation of ExportObj.exe: exports the objects the XML lists
	/// (ObjectInstance.Export).
	/// </summary>
	public class OperationExport : Operation
	{
		public OperationExport()
		{
		}

		protected override void PerformOperationOnObject()
		{
			LocalLog.Log("Inside ExportObj PerformOperationOnObject");
			ObjectInstance.Export(XMLData);
		}
	}
}
