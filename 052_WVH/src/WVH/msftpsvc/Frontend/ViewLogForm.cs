/*
 * Shows a single text area of help on viewing log files, built from localized fragments and filled
 * when LoadData is called.
 */
using System;
using System.Collections;
using Minonex.WVH;
using LanmeFen.WVH;
using LanmeFen.UI;
using Minonex.WVH.IPP;
using LanmeFen.UI.FormTable;


namespace Minonex.Services.msftpsvc
{
    public class ViewLogForm : FormTable
    {
        public ViewLogForm()
        {

        }

        protected override void OnInit(EventArgs e)
        {

            Rows.Add(new SubtitleRow(_("MSGID_WVH_2C87636")));

            TextAreaRow row = new TextAreaRow("helpcontent", "How to view Log Files");
            // HTML encoding is off so the &nbsp; entities that GetHelp inserts render as spaces
            // instead of literal text.
            row.EncodeHtml = false;
            Rows.Add(row);
        }

        public void LoadData(string url)
        {
            Hashtable hashTable = new Hashtable();

            hashTable.Add("helpcontent", GetHelp(url));

            SetFormProperties(hashTable);
        }

        /// <summary>
        /// Joins six localized fragments and puts four &amp;nbsp; entities before each of the last
        /// three, indenting them when shown as HTML.
        /// </summary>
        private string GetHelp(string url)
        {
            string help = _("MSGID_WVH_32CAA8FD");
            help += _("MSGID_WVH_35A4D128");
            help += _("MSGID_WVH_2E6A4771");
            help +=   "&nbsp;&nbsp;&nbsp;&nbsp;";
            help += _("MSGID_WVH_C4128FB");
            help += "&nbsp;&nbsp;&nbsp;&nbsp;";
            help += _("MSGID_WVH_25333D2E");
            help += "&nbsp;&nbsp;&nbsp;&nbsp;";
            help += _("MSGID_WVH_659286B");

            return help;
        } 
    }
}
