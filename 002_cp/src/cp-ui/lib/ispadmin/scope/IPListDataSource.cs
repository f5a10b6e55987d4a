using System.Web.UI;
using Minonex.CP.Lib;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using LanmeFen;

namespace Minonex.CP.ispadmin.ip_manager
{
	/// <summary>
	/// Summary description for IPListDataSource.
	/// </summary>
	internal class IPListDataSource:DBDataSource
	{
		private IPAddressDataCollection ipCollection;
		private int scopeID;
		private int found = 1;

		public IPListDataSource(int sid)
		{
			this.scopeID = sid;            
		}

		public string getDisplayStatus(string status) 
		{
			switch(status)
			{
                case "R":
                    return _("MSGID_756");
                case "A":
                    return _("MSGID_404");
                case "U":
                    return _("MSGID_227");
				default:
					return "";
			}
		}
	}
}
