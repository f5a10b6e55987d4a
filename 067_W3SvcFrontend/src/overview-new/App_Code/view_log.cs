/*
 * Shows a help form that explains how to reach site log files through a virtual directory.
 * LoadData builds the help text with GetHelp, which joins localized strings with the site URL, and
 * places the text in the helpcontent text area row.
 */
using System;
using System.Collections;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;

namespace Minonex.Services.w3svc
{

    public class ViewLogForm : FormTable
    {
        public ViewLogForm()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new SubtitleRow(_("MSGID_WVH_351DC676"))); 
            TextAreaRow row = new TextAreaRow("helpcontent", _("MSGID_WVH_39B8D462"));
            // Encoding is off so the tags and &nbsp; entities in the help text render as
            // formatting.
            row.EncodeHtml = false;
            Rows.Add(row);
        }

        public void LoadData(string url)
        {
            Hashtable table = new Hashtable(1);
            table.Add("helpcontent", GetHelp(url));
            this.SetFormProperties(table);
        }

        private string  GetHelp(string url)
        {
            string info;

            info  = _("MSGID_WVH_32CAA8FD");
            info += _("MSGID_WVH_39AC41BC");
            info += _("MSGID_WVH_14DE10F");
            // These step lines go through the lookup with their literal text as the key.
            info += _("&nbsp;&nbsp;&nbsp;&nbsp;1. Click on \"Virtual Directories\" menu in the tool bar above.<br>");
            info += _("&nbsp;&nbsp;&nbsp;&nbsp;2. Click on \"Add Virtual Directory\" button.<br>");
            info += _("&nbsp;&nbsp;&nbsp;&nbsp;3. Choose a name for the virtual directory, say \"Logs\".<br>");
            info += _("&nbsp;&nbsp;&nbsp;&nbsp;4. In the Content Directory, enter \"\\LogFiles\"<br>");
            info += _("&nbsp;&nbsp;&nbsp;&nbsp;5. Click on \"Add\" button. A virtual directory will be created.<br>");
            info += _("MSGID_WVH_166090AE");
            info += _("MSGID_WVH_F7CA3E4");
            info += url;
            info += "/Logs\" </b>.<br>";
            info += _("MSGID_WVH_285592C9");
            info += _("MSGID_WVH_2136F9A0");
            info += _("MSGID_WVH_3B7ED971");
            return info;
        }
    }
}
