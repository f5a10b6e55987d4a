/*
 * Builds an FTP user administration form and converts between its field values and the user and
 * site configuration objects. OnInit adds the URL, port and read/write permission rows only in
 * edit mode, while the logging checkbox is always added. The LoadForm overloads fill the fields
 * either with fixed defaults or with the property list built by mapFromUserMetaProperties, which
 * turns the user's URL into an HTML link and takes logging and permissions from the user or from
 * the site. mapToUserMetaProperties and GetProperties read the field values back into a user
 * configuration.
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
    public class UserAdminForms : FormTable
    {
        public UserAdminForms()
        {}

        protected override void OnInit(EventArgs e)
        {
            //Only load the URL, Port, and Permissions when the form is editable.  When viewing the datarows are ignored
            if (Mode == FormTableMode.Edit)
            {
                Rows.Add(new SubtitleRow(_("MSGID_WVH_1B768DDA")));

                TextBoxRow row = new TextBoxRow("URL", _("MSGID_WVH_1D32CB84"));
                row.EditStyle = FormTableRowStyle.Normal;
                // The URL value is anchor markup whose parts are already encoded in
                // mapFromUserMetaProperties, so the row shows it as given and it appears as a
                // link.
                row.EncodeHtml = false;
                Rows.Add(row);


                Rows.Add(new NumericRow("port", _("MSGID_WVH_1E06ABBE")));

                Rows.Add(new SubtitleRow(_("MSGID_WVH_352B4788")));

                Rows.Add(new CheckBoxRow("IISPermRead", _("MSGID_WVH_389464F3")));
                Rows.Add(new CheckBoxRow("IISPermWrite", _("MSGID_WVH_90D216")));

            }

            Rows.Add(new SubtitleRow(_("MSGID_WVH_38EBF04C")));
            Rows.Add(new CheckBoxRow("UserLog", _("MSGID_WVH_DB0911C")));       
               
            if (Mode == FormTableMode.Edit)
            {
                HasButtons = false;
            }

        }
        public void LoadForm()
        {
            // Defaults when there is no configuration: logging off, read on, write off, with no
            // value for URL or port.
            SortedList prop = new SortedList();
            prop.Add("UserLog", false);
            prop.Add("IISPermRead", true);
            prop.Add("IISPermWrite", false);
            SetFormProperties(prop);
        }
        public void LoadForm(MSFTPVSCConfig siteInfo, MSFTPVSCUserConfig info)
        {
            LoadForm(siteInfo, info, true);
        }
        /// <summary>
        /// bloadfromuserconfig picks whether logging and permissions come from the user (true, as
        /// the two-argument overload passes) or from the site.
        /// </summary>
        public void LoadForm(MSFTPVSCConfig siteInfo, MSFTPVSCUserConfig info, bool bloadfromuserconfig)
        {
            SortedList prop = mapFromUserMetaProperties(siteInfo, info, bloadfromuserconfig);
            SetFormProperties(prop);
         }

        public SortedList mapFromUserMetaProperties(MSFTPVSCConfig siteInfo, MSFTPVSCUserConfig info, bool bloadfromuserconfig)
        {
            SortedList prop = new SortedList();
            
            int pos = 0;
            if ((pos = info.URL.LastIndexOf(":")) > 3)
            {
                info.URL = info.URL.Substring(0, pos);
            }
            if (info.port != 21 && !info.URL.EndsWith(Convert.ToString(info.port)))
            {
                info.URL = info.URL + ":" + Convert.ToString(info.port);
            }

            prop.Add("URL", "<a href=\"" + System.Web.HttpUtility.HtmlAttributeEncode(info.URL) + "\" target=new><u>" + System.Web.HttpUtility.HtmlEncode(info.URL) + "</u></a>");


            if (bloadfromuserconfig)
            {
                prop.Add("UserLog", info.UserLog);
                prop.Add("IISPermRead", info.IISPermRead);
                prop.Add("IISPermWrite", info.IISPermWrite);
            }
            else
            {
                prop.Add("UserLog", siteInfo.SiteLogs);
                prop.Add("IISPermRead", siteInfo.IISPermRead);
                prop.Add("IISPermWrite", siteInfo.IISPermWrite);
            }
            prop.Add("port", info.port);


            return prop;
        }

        public MSFTPVSCUserConfig mapToUserMetaProperties(MSFTPVSCUserConfig info)
        {
            IDictionary prop = GetFormProperties();
            mapToUserMetaProperties(prop, info);
            return info;
        }

        public MSFTPVSCUserConfig mapToUserMetaProperties(IDictionary prop, MSFTPVSCUserConfig info)
        {
            // The URL is written back only when it is non-empty and is not the link markup made by
            // mapFromUserMetaProperties, so a displayed link never replaces the stored URL.
            string url = Convert.ToString(prop["URL"]);
            if (url.Length > 0 && !url.StartsWith("<a href="))
                info.URL = url;
            info.UserLog = Convert.ToBoolean(prop["UserLog"]);
            info.IISPermRead = Convert.ToBoolean(prop["IISPermRead"]);
            info.IISPermWrite = Convert.ToBoolean(prop["IISPermWrite"]);
            info.port = Convert.ToInt32(prop["port"]);
            return info;
        }

        public EDictionary GetProperties()
        {
            IDictionary prop = GetFormProperties();
            return GetProperties(prop);
        }
        public EDictionary GetProperties(IDictionary prop)
        {
            EDictionary dict = new EDictionary();
            // The settings are written through the mapper the new EDictionary returns; only
            // logging, permissions and port are set here, not the URL.
            MSFTPVSCUserConfig info = 
                (MSFTPVSCUserConfig)dict.GetMapper(typeof(MSFTPVSCUserConfig));
            info.UserLog = Convert.ToBoolean(prop["UserLog"]);
            info.IISPermRead = Convert.ToBoolean(prop["IISPermRead"]);
            info.IISPermWrite = Convert.ToBoolean(prop["IISPermWrite"]);
            info.port = Convert.ToInt32(prop["port"]);
            return dict;
        }
    }
}
