/*
 * Sets up a list control whose username and diskusage columns match the columns that
 * UserDiskUsageListData fills.
 */
namespace Minonex.Services.WebHosting {
	using LanmeFen.WVH;
	using LanmeFen.UI.Fliplist;

    	public class UserDiskUsageList : Fliplist
	{
		protected override void OnInit(System.EventArgs e)
		{
			this.ID = "userdiskusagelist";
			this.AddColumn("username", this.@_("MSGID_WVH_1FB7BC61"), true, true, false);
			this.AddColumn("diskusage", this.@_("MSGID_WVH_322B676A"), true, true, false);
		}
	}
}
