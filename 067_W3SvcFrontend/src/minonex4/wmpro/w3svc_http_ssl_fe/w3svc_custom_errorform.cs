/*
 * Defines the form for one custom HTTP error entry. OnInit adds a read-only error-code row, a hint
 * row, a three-choice type row and a message row. LoadForm fills those rows by key, either with
 * empty values or from a CustomErrorInfo, and GetData reads the rows back as a dictionary.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using Minonex.CP.Lib;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.SlimTable;
using Minonex.Abstract;

using Minonex.Services;

namespace Minonex.Services.w3svc
{
	/// <summary>
	/// Summary description for w3svc_error_form.
	/// </summary>
  internal class ErrorPageForm : FormTable
  {
    /// <summary>
    /// The row keys ErrorCode, MessageType and Message set here are the keys that LoadForm and
    /// GetData use, so renaming one means changing them together.
    /// </summary>
    protected override void OnInit(EventArgs e) 
    {

      TextBoxRow stcodeRow = new TextBoxRow ("ErrorCode", _("MSGID_WVH_17EB7228")/*HTTP Error Code*/);
			// The code is read-only both when adding and when editing, so the user can see it but
			// never type it in either mode.
			stcodeRow.AddStyle = FormTableRowStyle.ReadOnly;
			stcodeRow.EditStyle = FormTableRowStyle.ReadOnly;
			this.Rows.Add (stcodeRow);

			this.Rows.Add (new SubtitleRow (_("The file name specified for \"Custom Error File\" option must exist under \"\\\".")));
			
			AutoRadioButtonsRow messageTypeRow = new AutoRadioButtonsRow ("MessageType", _("MSGID_WVH_2944EC5C") /*Type*/ );
      messageTypeRow.AddItem (_("MSGID_WVH_3A7FAAC")/*HTML file*/);
      messageTypeRow.AddItem (_("MSGID_WVH_2AC6F4DC")/*Redirect*/);
      messageTypeRow.AddItem (_("MSGID_WVH_1D32CB84")/*Message*/);
      this.Rows.Add(messageTypeRow);

      this.Rows.Add(new TextBoxRow ("Message", _("MSGID_WVH_154DD333")/*Message*/));
  
    }
    
    public void LoadForm() 
    {
      // The keys match the row names from OnInit, and each value is an empty string, which gives a
      // blank form for a new entry.
      SortedList s = new SortedList();
      s.Add("ErrorCode", "");
      s.Add("MessageType", "");
      s.Add("Message", "");
      SetFormProperties (s);
    }
    public void LoadForm(CustomErrorInfo info) 
    {
      SortedList s = new SortedList();
      s.Add("ErrorCode", info.m_ErrorCode);
      s.Add("MessageType", info.m_MessageType);
      // The Message row is filled from info.m_Path, so whichever type is chosen, that path value
      // is what this one text row shows and edits.
      s.Add("Message", info.m_Path);
      SetFormProperties (s);
    }
    public IDictionary GetData() 
    {
      IDictionary s;
      s = GetFormProperties();
      return s;
    }
  }
}
