/*
 * Shows a log-rotation choice and a log file size field, prefilled from a period and a size given
 * to the constructor. The constructor turns those two ints into a Hashtable with LogRotate and
 * LogFile entries. OnInit then builds the rows and calls SetFormProperties, whose override ignores
 * its argument and always applies that table.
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
    public class ManageLogForm : FormTable
    {
        private int intLogFilePeriod;
        private int intLogFileSize;
        private Hashtable ht = new Hashtable();

        public ManageLogForm(int intLogPeriod, int intLogSize)
        {
            intLogFilePeriod = intLogPeriod;
            intLogFileSize = intLogSize;

            // Period 0 with size -1 gives LogRotate 4 and LogFile 0. Period 0 with any other size
            // gives LogRotate 5 and keeps the size; for example, (0, 1024) gives 5 and 1024.
            // Periods 1 to 3 map to the same LogRotate number. Any other period adds no LogRotate
            // entry, so the radio row keeps its initial choice.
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
                ht.Add("LogFile", intLogFileSize);

                if (intLogFilePeriod == 1)
                    ht.Add("LogRotate", 1);

                if (intLogFilePeriod == 2)
                    ht.Add("LogRotate", 2);

                if (intLogFilePeriod == 3)
                    ht.Add("LogRotate", 3);
            }
        }

        protected override void OnInit(EventArgs e)
        {

            Rows.Add(new SubtitleRow(_("MSGID_WVH_23602E43")));

            AutoRadioButtonsRow LogOption = new AutoRadioButtonsRow("LogRotate", _("MSGID_WVH_158E1614"));
            LogOption.AddItem(_("MSGID_WVH_11483F75"));
            LogOption.AddItem(_("MSGID_WVH_FA0F637"));
            LogOption.AddItem(_("MSGID_WVH_14AB4F28"));
            LogOption.AddItem(_("MSGID_WVH_2DE8D342"));
            LogOption.AddItem(_("MSGID_WVH_3722A8C6"));
            LogOption.AddItem(_("MSGID_WVH_3B601DA1"));
            Rows.Add(LogOption);

            TextBoxRow LogFile = new TextBoxRow("LogFile", _("MSGID_WVH_290BA59E"));
            LogFile.EditStyle = FormTableRowStyle.Mask;
            Rows.Add(LogFile);

            SetFormProperties(null);
        }

        public override void SetFormProperties(IDictionary properties)
        {
            // The incoming dictionary is replaced, so whatever a caller passes, including the null
            // from OnInit, is discarded.
            properties = ht;
            // Makes sure Rows is built before the loop walks it.
            EnsureChildControls();
            foreach (FormTableRow row in Rows)
            {
                // Only data rows carry an ID to match; subtitle rows are skipped, and rows whose
                // ID is not in the table keep their current value.
                if (row is FormTableDataRow)
                {
                    FormTableDataRow datarow = (FormTableDataRow)row;

                    if (properties.Contains(datarow.ID))
                        row.DataItem = properties[datarow.ID];
                }
            }
        }
    }
}
