/*
 * Builds one form row per power tool option at init time, choosing the row type from the option's
 * name, password flag and required setting. A condition given by the caller picks which options
 * appear, and rows follow the order of _ptdata.Options. Only options of type Readonly become rows,
 * and hidden ones become hidden rows. All rows are added before base.OnInit runs.
 */
using System;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{
    /// <summary>
    /// Decides per option whether it gets a row at all; Overview passes one that returns InSummary.
    /// </summary>
    internal delegate bool OptionsFormCondition(PowerToolOption op);

    internal class OptionsFormTable : FormTable
    {
        /// <summary>
        /// Both fields are set only by the constructor and read in OnInit; a null condition throws
        /// on the first option checked.
        /// </summary>
        protected PowerToolXMLData       _ptdata;
        protected OptionsFormCondition   _cond;

        public OptionsFormTable(PowerToolXMLData ptdata, OptionsFormCondition cond)
        {
            _ptdata = ptdata;
            _cond = cond;
        }

        protected override void OnInit(EventArgs e)
        {
            foreach (PowerToolOption option in _ptdata.Options)
            {
                if (_cond(option))
                {
                    // Options of any other type are skipped, so they get no row, not even a hidden
                    // one.
                    if (option.Type == PowerToolOptionType.Readonly)
                    {
                        if (option.Hidden)
                        {
                            Rows.Add(new HiddenRow(option.Name));
                        }
                        else
                        {
                            FormTableRow row = null;

                            // The password flag is tested first, so a password option named dbname
                            // or static_info still gets a password row.
                            if (option.GetBoolProperty("password"))
                            {
                                // The option named instance_pass2 becomes a confirmation row tied
                                // to instance_pass1, so the two entries are compared; every other
                                // password option gets a plain password row.
                                if (option.Name == "instance_pass2")
                                {
                                    // Required counts only when it equals "yes" exactly; "Yes",
                                    // "no" or null all give an optional row.
                                    if (option.Required == "yes")
                                    {
                                        row = new ConfirmPWRow(option.Name, 
                                            option.Title, "instance_pass1", FormTableFlags.Required);
                                    }
                                    else
                                    {
                                        row = new ConfirmPWRow(option.Name, 
                                            option.Title, "instance_pass1");
                                    }
                                }
                                else
                                {
                                    if (option.Required == "yes")
                                    {
                                        row = new PasswordRow(option.Name, 
                                            option.Title, FormTableFlags.Required);
                                    }
                                    else
                                    {
                                        row = new PasswordRow(option.Name, option.Title);
                                    }
                                }
                            }
                            else if (option.Name == "dbname")
                            {
                                // dbname gets a prefixed text box instead of a plain one.
                                if (option.Required == "yes")
                                {
                                    row = new PrefixTextBoxRow(option.Name, option.Title,
                                        FormTableFlags.Required);
                                } 
                                else 
                                {
                                    row = new PrefixTextBoxRow(option.Name, option.Title);
                                }
                            }
                            else if (option.Name == "static_info")
                            {
                                // static_info ignores Required: it is a visible text row only in
                                // View mode and a hidden row in any other mode.
                                if (Mode == FormTableMode.View)
                                {
                                    row = new TextBoxRow(option.Name, option.Title);
                                } 
                                else 
                                {
                                    row = new HiddenRow(option.Name);
                                }
                            }
                            else
                            {
                                // Any other name falls back to a plain text box.
                                if (option.Required == "yes")
                                {
                                    row = new TextBoxRow(option.Name, 
                                        option.Title, FormTableFlags.Required);
                                }
                                else
                                {
                                    row = new TextBoxRow(option.Name, option.Title);
                                }
                            }

                            if (row != null)
                            {
                                // Help text is attached only when it is neither null nor empty.
                                if (option.HelpMsg != null && option.HelpMsg != String.Empty)
                                {
                                    row.EmbeddedHelpMsg = option.HelpMsg;
                                }
        
                                Rows.Add(row);
                            } 
                        }
                    }
                }
            }

            base.OnInit(e);
        }
    }
}
