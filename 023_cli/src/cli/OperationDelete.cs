using System;
using System.Xml.Xsl;



namespace Minonex.WinPro.CLI {
	internal class DeleteObject {
	
		[STAThread]
		static int Main(string[] args) {
			if(args.Length < 4) {		// 4 args required for Delete operation
				LocalLog.Log(Usage.OperationDeleteUsage());
				return 1;
			}

			OperationDelete operationDeleteObject = new OperationDelete();

			try {
				operationDeleteObject.PerformOperation(args);
			} catch (UsageException) {
				LocalLog.Log(Usage.OperationDeleteUsage());
				return 1;
			} catch (Exception) {
				// Any other failure also exits with 1 but prints no usage text, so the exit code
				// alone does not tell it apart from a usage error.
				return 1;
			}
	
			// Exit code 0 only when PerformOperation returns without throwing.
			return 0;
		}	// Main method
	}	// DeleteObject

	/// <summary>
	/// The OperationDelete class encapsulates the
	/// functionality of the CLI for handling Delete operations.
	/// OperationDelete is a subclass of Operation which handles
	/// the common things.
	/// </summary>
	public class OperationDelete : Operation {
		public OperationDelete() : base() {
		}	// OperationDelete constructor

		protected override void PerformOperationOnObject() {
			LocalLog.Log("Inside DelObj PerformOperationOnObject");
			ObjectInstance.Destroy(XMLData);
		}	// PerformOperationOnObject method
	}	// OperationDelete class
}	// Minonex.WinPro.CLI namespace
