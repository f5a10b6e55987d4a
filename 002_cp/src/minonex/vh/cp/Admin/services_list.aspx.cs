/*
 * Defines the fliplist of a reseller's services. OnInit sets the list id and title and adds name
 * and version columns, sorting by name. It then adds an actions column keyed by ServiceID, whose
 * remove action appears only when the current login has the master reseller admin role. The
 * actions column's commands are passed to the parent's command handler.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Minonex.CP.services;
using Minonex.CP.Lib;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.reseller
{
    public class ServiceList : Fliplist
    {
        public ServiceList() { }

        protected override void OnInit(EventArgs e)
        {
            ID = "services";
            Title = _("MSGID_931");

            this.AddColumn("ServiceName", _("MSGID_980"), true, false, false);
            this.AddColumn("ServiceVersion", _("MSGID_537"));

            ActionsColumn scn = new ActionsColumn("ServiceID", _("MSGID_892"));

            if (((ILogin)ConnectionManager.CurrentProvEngine()).Login.HasRole(SecondaryLoginRole.MasterResellerAdmin))
            {
                scn.Actions += new LanmeFen.UI.Fliplist.Action("removesvc",  ActionType.Remove); // remove
            }
            scn.Command += new CommandEventHandler(this.ParentCommandHandler);
            scn.ItemStyle.Width = new Unit(160, UnitType.Pixel);
            this.AddColumn(scn);
            SortField = "ServiceName";
        }
    }
}
