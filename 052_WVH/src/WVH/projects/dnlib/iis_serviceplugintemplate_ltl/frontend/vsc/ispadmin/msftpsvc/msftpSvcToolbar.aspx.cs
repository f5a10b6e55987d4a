/*
 * Toolbar with two entries that link the FTP bandwidth overview page and the configure page, each
 * with its own item id.
 */
using System;
using LanmeFen.UI;
using Minonex.CP;

namespace Minonex.Services.msftpsvc
{
	public class MsftpSvcISPSingularToolbar : LanmeFen.UI.IEToolbar
	{
		public MsftpSvcISPSingularToolbar(string singularobject)
		{
		}
		
		override protected void OnInit(EventArgs e)
		{
			AddItem(_("MSGID_WVH_13E478CA") ,"overviewMSFTPSVC.aspx","overviewMSFTPSVC");
			AddItem(_("MSGID_WVH_3763DA31") ,"configureMSFTPSVC.aspx","configureMSFTPSVC");
		}
	}
}
