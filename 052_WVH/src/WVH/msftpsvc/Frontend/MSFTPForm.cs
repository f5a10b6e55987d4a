/*
 * Builds the add/edit form for an FTP site and moves values between it and an MSFTPVSCConfig.
 * OnInit picks rows by Mode: Edit mode adds URL, anonymous access, maximum connections, port and
 * maximum users rows, and hides the form's own buttons. LoadForm fills the rows through
 * SetFormProperties, either from fixed defaults or from a config converted by
 * mapFrommsftpsvcMetaProperties. The reverse path reads GetFormProperties and copies only timeout,
 * logging, read/write permissions and the three messages into a config. That config is either one
 * passed in or the mapper object of a new EDictionary.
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
    //Main Form Used to add/edit Sites
    public partial class MSFTPForm : FormTable
    {
        // Number of max users allowed by IIS...
        public static uint UNLIMITED_CONNECTIONS = 2000000000;

        public static uint UNLIMITED_USERS = 2000000000;

        protected override void OnInit(EventArgs e)
        {

            Rows.Add(new SubtitleRow(_("MSGID_WVH_1AF1D734")));


            // These rows are built only in Edit mode, so in Add mode the form has no URL,
            // AllowAnonymous or MaxConnections fields.
            if (Mode == FormTableMode.Edit)
            {
                TextBoxRow row = new TextBoxRow("URL", _("MSGID_WVH_1D32CB84"));
                row.EditStyle = FormTableRowStyle.Normal;
                row.EncodeHtml = false;
                Rows.Add(row);
                
                Rows.Add(new SubtitleRow(_("MSGID_WVH_38EBF04C")));

                CheckBoxRow siteLog = new CheckBoxRow("AllowAnonymous", _("MSGID_WVH_2C515F21"));
                siteLog.EditStyle = FormTableRowStyle.Normal;
                Rows.Add(siteLog);

                //Maximum Connections:
                InfiniteNumericRow nrow = new InfiniteNumericRow("MaxConnections", _("MSGID_WVH_136823E9"));
                nrow.EditStyle = FormTableRowStyle.Normal;
                nrow.Required = true;
                Rows.Add(nrow);
            }

            //connection timeout
            NumericRow conntime = new NumericRow("ConnectionTimeout", _("MSGID_WVH_85EF926"));
            conntime.Unit = Units.Time;
            Rows.Add(conntime);

            //SiteLogs
            CheckBoxRow sitelog1 = new CheckBoxRow("SiteLogs", _("MSGID_WVH_F29C0A3"));
            Rows.Add(sitelog1);

            // Only the label differs between modes; both modes offer the same two log formats.
            DropDownListRow caps;
            if (Mode == FormTableMode.Edit)
            {
                caps = new DropDownListRow("LogType", _("MSGID_WVH_87CC68B"));
            }
            else
            {
                caps = new DropDownListRow("LogType", _("MSGID_WVH_3312D66E"));
            }
            // Whatever value this row yields is later copied to LogType as a plain string by the
            // mapping methods.
            caps.AddItem("W3C Extended Log File Format", _("MSGID_WVH_2E053B06"));
            caps.AddItem("Microsoft IIS Log File Format", _("MSGID_WVH_12F684D7"));
            Rows.Add(caps);

            //PORT
            if (Mode == FormTableMode.Edit)
            {
                TextBoxRow Port = new TextBoxRow("FTPPort", _("MSGID_WVH_D63445"));
                Port.EditStyle = FormTableRowStyle.Normal;
                Rows.Add(Port);
            }           
            Rows.Add(new SubtitleRow(_("MSGID_WVH_341F8631")));

            Rows.Add(new CheckBoxRow("Read", _("MSGID_WVH_389464F3")));
            Rows.Add(new CheckBoxRow("Write", _("MSGID_WVH_90D216")));


            if (Mode == FormTableMode.Edit)
            {
                Rows.Add(new SubtitleRow(_("MSGID_WVH_1C2C297A")));

                InfiniteNumericRow MaxUsers = new InfiniteNumericRow("MaxUsers", _("MSGID_WVH_9774D24"));
                MaxUsers.EditStyle = FormTableRowStyle.Normal;
                Rows.Add(MaxUsers);
            }

            Rows.Add(new SubtitleRow(_("MSGID_WVH_14F46B04")));

            //WelcomeMessage
            TextBoxRow MessageWelcome = new TextBoxRow("MessageWelcome", _("MSGID_WVH_51AA544"));
            MessageWelcome.Rows = 3;
            Rows.Add(MessageWelcome);
            //ExitMessage
            Rows.Add(new TextBoxRow("MessageExit", _("MSGID_WVH_ED323B5")));
            //Max User Reached Message
            Rows.Add(new TextBoxRow("MessageMaxClients", _("MSGID_WVH_F4E12F6")));


            // In Edit mode the form renders without its own buttons.
            if (Mode == FormTableMode.Edit)
            {
                HasButtons = false;
            }
        }


        //Used for adding a Site
        public void LoadForm()
        {
            // Defaults for a new site; SortedList.Add throws on a repeated key, so every key here
            // must stay distinct. LogType is not seeded, so the dropdown keeps whatever selection
            // it starts with.
            SortedList prop = new SortedList();


            prop.Add("URL", "");
            prop.Add("SiteLogs", false);
            prop.Add("AllowAnonymous", true);
            prop.Add("ConnectionTimeout", 30);
            prop.Add("MaxConnections", 50);
            prop.Add("MaxUsers", 50);
            prop.Add("FTPPort", 10);
            prop.Add("Read", true);
            prop.Add("Write", false);
            prop.Add("MessageWelcome", "");
            prop.Add("MessageExit", "");
            prop.Add("MessageMaxClients", "");


            SetFormProperties(prop);
        }

        //Used for loading an existing Site
        public void LoadForm(MSFTPVSCConfig info)
        {
            SortedList prop = mapFrommsftpsvcMetaProperties(info);

            SetFormProperties(prop);
        }

        /// <summary>
        /// Updates the given config in place from the form's current values and returns that same
        /// instance.
        /// </summary>
        public MSFTPVSCConfig mapTomsftpsvcMetaProperties(MSFTPVSCConfig info)
        {
            IDictionary prop = GetFormProperties();
            mapTomsftpsvcMetaProperties(prop, info);
            return info;
        }

        /// <summary>
        /// Only nine fields are written; URL, AllowAnonymous, MaxConnections, FTPPort and MaxUsers
        /// from the dictionary are not copied. Convert.ToBoolean(null) gives false and
        /// Convert.ToUInt32(null) gives 0, but a null LogType or message makes ToString throw. A
        /// timeout of "-1" raises OverflowException, and non-numeric text raises FormatException.
        /// </summary>
        public MSFTPVSCConfig mapTomsftpsvcMetaProperties(IDictionary prop, MSFTPVSCConfig info)
        {
            info.SiteLogs = Convert.ToBoolean(prop["SiteLogs"]);
            info.LogType = prop["LogType"].ToString();
            info.Timeout = Convert.ToUInt32(prop["ConnectionTimeout"]);
            info.IISPermRead = Convert.ToBoolean(prop["Read"]);
            info.IISPermWrite = Convert.ToBoolean(prop["Write"]);
            info.SiteLogs = Convert.ToBoolean(prop["SiteLogs"]);
            info.MessageWelcome = prop["MessageWelcome"].ToString();
            info.MessageExit = prop["MessageExit"].ToString();
            info.MessageMaxClients = prop["MessageMaxClients"].ToString();

            return info;
        }

        public EDictionary GetProperties()
        {
            IDictionary prop = GetFormProperties();
            return GetProperties(prop);
        }
        /// <summary>
        /// The values are written onto the MSFTPVSCConfig mapper that a fresh EDictionary hands
        /// out. The dictionary, not the mapper, is returned, so callers read the values back
        /// through it. The same conversion rules apply as in mapTomsftpsvcMetaProperties.
        /// </summary>
        public EDictionary GetProperties(IDictionary prop)
        {
            EDictionary dict = new EDictionary();
            MSFTPVSCConfig info = (MSFTPVSCConfig)dict.GetMapper(typeof(MSFTPVSCConfig));
            info.IISPermRead = Convert.ToBoolean(prop["Read"]);
            info.IISPermWrite = Convert.ToBoolean(prop["Write"]);
            info.Timeout = Convert.ToUInt32(prop["ConnectionTimeout"]);
            info.SiteLogs = Convert.ToBoolean(prop["SiteLogs"]);
            info.LogType = prop["LogType"].ToString();
            info.MessageExit = prop["MessageExit"].ToString();
            info.MessageMaxClients = prop["MessageMaxClients"].ToString();
            info.MessageWelcome = prop["MessageWelcome"].ToString();
            return dict;
        }
    }
}
