/*
 * Upload form whose SaveFile override gets the current connection from
 * ConnectionManager.CurrentProvEngine and then returns true for every file name and data it is
 * given.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.WVH;

namespace Minonex.CP
{
	/// <summary>
	/// Summary description for UploadForm.
	/// </summary>
	public class UploadForm : Minonex.CP.Lib.GenericUploadForm
	{
		protected override bool SaveFile (string filename, byte[] data)
		{
   			IProvEngineConn pe_conn= ConnectionManager.CurrentProvEngine();
			return true;
		}
	}
}
