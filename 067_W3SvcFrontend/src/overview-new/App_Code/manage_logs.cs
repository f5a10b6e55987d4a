/*
 * Shows a log rotation form with a six-choice radio row and a size text box. The constructor turns
 * a log period and a size into preset LogRotate and LogFile values kept in ht. SetFormProperties
 * always applies those presets to the matching rows, whatever dictionary it is given.
 */
using System;
using System.Collections;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using LanmeFen.UI.LabelValue;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin.ExceptionPropagation;


namespace Minonex.Services.w3svc
{
    public class ManageLogForm : FormTable
    {
        private int intLogFilePeriod, intLogFileSize;
        /// <summary>
        /// Filled once in the constructor; OnInit and every SetFormProperties call read it.
        /// </summary>
        Hashtable ht = new Hashtable();

        public ManageLogForm( int intLogPeriod, int intLogSize)
        {
            intLogFilePeriod = intLogPeriod;
            intLogFileSize =intLogSize;
            // Period 0 with size -1 selects 4 and sets the size to 0; period 0 with any other size
            // selects 5 and keeps that size.
            if (intLogFilePeriod == 0)
            {
                if (intLogFileSize == -1)
                {
                    ht.Add("LogRotate", 4);
                    ht.Add("LogFile", 0);
                }
                else
                {
                    ht.Add("LogRotate", 5);
                    ht.Add("LogFile", intLogFileSize);
                }
            }
            else
            {
                // For a nonzero period the size is kept as given, and periods 1, 2 and 3 select
                // the same number; any other period leaves LogRotate unset.
                ht.Add("LogFile", intLogFileSize); 
                if (intLogFilePeriod == 1)
                {
                    ht.Add("LogRotate", 1);
                }
                if (intLogFilePeriod == 2)
                {
                    ht.Add("LogRotate", 2);
                }
                if (intLogFilePeriod == 3)
                {
                    ht.Add("LogRotate", 3);
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            Rows.Add(new SubtitleRow(_("MSGID_WVH_39C22492")));
            AutoRadioButtonsRow autoLogRotateType = new AutoRadioButtonsRow("LogRotate",_("MSGID_WVH_158E1614"));
            autoLogRotateType.AddItem(_("MSGID_WVH_11483F75"));
            autoLogRotateType.AddItem(_("MSGID_WVH_FA0F637"));
            autoLogRotateType.AddItem(_("MSGID_WVH_14AB4F28"));
            autoLogRotateType.AddItem(_("MSGID_WVH_2DE8D342"));
            autoLogRotateType.AddItem(_("MSGID_WVH_3722A8C6"));
            autoLogRotateType.AddItem(_("MSGID_WVH_12CD1337"));
            Rows.Add(autoLogRotateType);
            TextBoxRow textboxLogFileSize = new TextBoxRow("LogFile",_("MSGID_WVH_290BA59E"));
            textboxLogFileSize.EditStyle = FormTableRowStyle.Text;
            Rows.Add(textboxLogFileSize);
            // Passing null works because the override swaps the argument for ht.
            this.SetFormProperties(null);
        }


        public override void SetFormProperties(IDictionary properties)
        {
            properties = ht;
            EnsureChildControls();
            foreach (FormTableRow row in Rows)
            {
                if (row is FormTableDataRow)
                {
                    FormTableDataRow dataRow = (FormTableDataRow)row;
                    // Only data rows whose ID is a key in ht get a value, so a row with no preset
                    // is left as it is.
                    if (properties.Contains(dataRow.ID))
                    {
                        row.DataItem = properties[dataRow.ID];
                    }
                }
            }
        }
    }
}
