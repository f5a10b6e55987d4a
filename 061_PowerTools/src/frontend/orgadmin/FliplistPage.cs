/*
 * Lists power tool types in a table whose rows carry typeid, longname, version, description,
 * producturl, installations and installed fields. OnInit builds an actions column and three custom
 * columns, and static renderers read those fields from each row and add controls to the cell. The
 * actions link to an install page and, when the row's installed field enables it, to that type's
 * installation list, with the row's typeid put into each URL. Each renderer leaves the cell empty
 * when the event has no data item.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using HtmlStyle = System.Web.UI.WebControls.Style;
using Minonex.Globalization;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.DataBase;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.Limits;
using LanmeFen.UI.Controls;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.DbWizards;
using LanmeFen.UI.DisplayEngine;
using LanmeFen.UI.SearchControl;
using MetadataData = LanmeFen.DataBase.MetadataData;
using DataType = LanmeFen.DataBase.DataType;

namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{
    internal class PowerToolsFliplist : Fliplist
    {
        protected override void OnInit(EventArgs e)
        {
            Title = _("MSGID_WVH_11AEB180");


            // The actions column is keyed on typeid, so each link's {0} receives that row's type
            // id; typeid 7 gives "Install.aspx?typeid=7".
            ActionsColumn actionsColumn = new ActionsColumn("typeid");
            actionsColumn.Actions += new ActionLink(LanmeFen.UI.Fliplist.ActionType.Install, "Install.aspx?typeid={0}");
            ActionLink installationsLink = new ActionLink("installations", _("MSGID_WVH_1FB04908"),
                "ListInstallations.aspx?typeid={0}");
            // The installations link is shown only for rows whose installed field enables it;
            // PowerToolsDataSource fills that field as InstanceCount > 0.
            installationsLink.EnableDisplayField = "installed";
            actionsColumn.Actions += installationsLink;
            actionsColumn.ItemStyle.Width = new Unit(30);
            AddColumn(actionsColumn);

            // Columns are added in this order: actions, then home page image, description and
            // installation count.
            CustomColumn homePageColumn = new CustomColumn(_("MSGID_WVH_31957606"));
            homePageColumn.Renderer +=  new CustomColumnEventHandler(RenderHomePageLink);
            AddColumn(homePageColumn);

            CustomColumn descriptionColumn = new CustomColumn(_("MSGID_WVH_36722C74"));
            descriptionColumn.Renderer +=  new CustomColumnEventHandler(RenderDescription);
            AddColumn(descriptionColumn);

            CustomColumn installationsColumn = new CustomColumn(_("MSGID_WVH_23FE0A36"));
            installationsColumn.Renderer +=  new CustomColumnEventHandler(RenderInstallations);
            AddColumn(installationsColumn);

        }

        
        // Custom renderer for description column
        private static void RenderDescription(object sender, CustomColumnEventArgs e)
        {
            if (e.Item == null) return;

            // The cast expects a boxed int in typeid; DBNull or another type throws
            // InvalidCastException.
            int id = (int)e.Item.Row["typeid"];
            // Each value is HTML-encoded because the label's markup is written out as given; `as
            // string` turns DBNull into null rather than throwing.
            string longname = HtmlUtil.Encode(e.Item.Row["longname"] as string);
            string version = HtmlUtil.Encode(e.Item.Row["version"] as string);
            string description = HtmlUtil.Encode(e.Item.Row["description"] as string);

            LiteralControl label = new LiteralControl();
            // For longname "Tool", version "2.1" and description "Backup" this gives a bold "Tool
            // 2.1", a line break, then "Backup".
            label.Text = String.Format("<b>{0} {1}</b><br>{2}",
                longname,version,description);

            HyperLink link = new HyperLink();
            link.NavigateUrl = String.Format("ListInstallations.aspx?typeid={0}", id);
        
            // Putting the label inside the hyperlink makes the whole name and description
            // clickable.
            link.Controls.Add(label);

            e.Cell.Controls.Add(link);
        }

        // Custom renderer for "Home Page" column
        private static void RenderHomePageLink(object sender, CustomColumnEventArgs e)
        {
            if (e.Item == null) return;

            int id = (int)e.Item.Row["typeid"];
            // The URL is used as is for the link and encoded only for the image's alternate text.
            string url = e.Item.Row["producturl"] as string;

            Image image = new Image();
            // The image comes from the image page by typeid, which serves bytes from its cache.
            image.ImageUrl = String.Format("PowerToolImage.aspx?typeid={0}", id);
            image.AlternateText = HtmlUtil.Encode(url);

            HyperLink link = new HyperLink();
            link.NavigateUrl = url;
            // The named target opens every product home page in the same window called
            // "producthome".
            link.Target = "producthome";
            link.Controls.Add(image);

            e.Cell.Controls.Add(link);
        }

        // Custom renderer for number of installations column
        private static void RenderInstallations(object sender, CustomColumnEventArgs e)
        {
            if (e.Item == null) return;

            // The installation count is cast straight to int, so the column must hold a non-null
            // int.
            int count = (int)e.Item.Row["installations"];
            e.Cell.Controls.Add(new EncLabel(count.ToString()));
        }

    }
}
