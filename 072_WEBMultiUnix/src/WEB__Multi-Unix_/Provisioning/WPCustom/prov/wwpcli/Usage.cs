/*
 * Builds usage text for six command-line tools that share one argument syntax; each static method
 * puts its tool's executable name in front of the shared template via String.Format.
 */
using System;

namespace Minonex.WinPro.CLI
{
	public class Usage
	{
		/// <summary>
		/// The -t value picks the object kind, the XML comes from a file path (-f) or an inline
		/// string (-s), and only -q is optional.
		/// </summary>
		private static string m_usage = "-t <org | reseller | user | template> -f <full path of xml file> | -s <xml as string> -u <username> -p <password> [-q]";

		public Usage()
		{
		}

		public static string OperationAddUsage()
		{
			return (String.Format("Usage: addobj.exe {0}",m_usage));
		}

		public static string OperationDeleteUsage()
		{
			return (String.Format("Usage: Deleteobj.exe {0}",m_usage));
		}
		
		public static string OperationGetinfoUsage()
		{
			return (String.Format("Usage: GetInfoObj.exe {0}",m_usage));
		}
		
		public static string OperationUpdateUsage()
		{
			return (String.Format("Usage: UpdateObj.exe {0}",m_usage));
		}

		public static string OperationExportUsage()
		{
			return (String.Format("Usage: ExportObj.exe {0}",m_usage));
		}
		
		public static string OperationImportUsage()
		{
			return (String.Format("Usage: ImportObj.exe {0}",m_usage));
		}
	}
}
