/*
 * Shows resources in a titled fliplist with name, service and details columns plus a radio
 * selection column. The selection column is built in the constructor and added last during OnInit,
 * where its width is fixed at 120 pixels.
 */
namespace Minonex.CP.ispadmin.sites
{
	using System;
	using System.Web.UI.WebControls;
	using LanmeFen.UI;
	using LanmeFen.UI.Fliplist;
	using Minonex.CP.Lib;
	using LanmeFen;
	using LanmeFen.DataBase;
	using Minonex.WVH;

	public class ResourceFliplist : Fliplist 
	{
		private RadioSelectColumn selcol;

		public ResourceFliplist()
		{
			selcol = new RadioSelectColumn("ResourceIDCollection", "ResourceID", _("MSGID_673"), true); 

		}

		protected override void OnInit(EventArgs e) 
		{
			this.Title = _("MSGID_759");
			this.AddColumn("ResourceName", _("MSGID_983"));
			this.AddColumn("ServiceName", _("MSGID_980"));
			this.AddColumn("ResourceDetails", _("MSGID_74"));
			this.AddColumn(selcol);

			selcol.ItemStyle.Width = Unit.Pixel(120);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
		}
	}
}
