/*
 * Shows a read-only form with a subtitle and one URL row, which LoadData fills with a web site
 * link through SetFormProperties.
 */
using System;
using System.Collections;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using LanmeFen.UI.LabelValue;

namespace Minonex.Services.w3svc
{
    public class UserAdminForms : FormTable
    {
        public UserAdminForms()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new SubtitleRow(_("MSGID_WVH_1AF1D734")));

            TextBoxRow row = new TextBoxRow("URL", _("MSGID_WVH_1D32CB84"));
            row.EditStyle = FormTableRowStyle.Value ;
            // With encoding off, any markup in the link is rendered instead of being shown as
            // text.
            row.EncodeHtml = false;
            Rows.Add(row);
        }

        public void LoadData(string WebSiteLink)
        {
            Hashtable hashtableObj = new Hashtable();
            hashtableObj.Add("URL", WebSiteLink);
            this.SetFormProperties(hashtableObj);
        }
    }
}
