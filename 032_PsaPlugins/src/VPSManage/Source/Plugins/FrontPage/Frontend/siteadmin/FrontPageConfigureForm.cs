/*
 * Site-admin edit form for the FrontPage settings, plus its SMTP host row and validator.
 * SMTPEmailrow is a text-box row that adds an SMTPValidator and, when shown as a label, renders
 * its value as a mailto link. SMTPValidator accepts an empty value, localhost, four numeric labels
 * each from 0 to 255, or a dotted host name, each with an optional numeric port.
 * FrontPageConfigureForm lays out the five rows, fills them from a dictionary and can replace them
 * with an error row.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;
using LanmeFen.UI.I18N;

namespace Minonex.Services.FrontPage
{
	public class SMTPEmailrow: TextBoxRow
	{
		public SMTPEmailrow(string id, string label): this(id, label, FormTableFlags.None)
		{
		}

		public SMTPEmailrow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			SMTPValidator smtpemailvalidator =new SMTPValidator(text_control,Label);
			cell.Controls.Add(smtpemailvalidator);
		}
		
		protected override void OnDataItem(object item)
		{
			if(m_dataControl is TextBox)				
				((TextBox)m_dataControl).Text =Convert.ToString(item);
			else if(m_dataControl is Label)
			{				
				// The value is encoded before it goes into both the href and the link text, so
				// characters such as < or quotes are not written as markup.
				string encoded = HttpUtility.HtmlEncode(Convert.ToString(item));
				((Label)m_dataControl).Text = "<a href=\"mailto:"+encoded+"\"><b><u>"+encoded+"</u></b></a>";
			}		
		}
	}
	public class SMTPValidator : MinonexBaseValidator
	{
		private string usertext;
		
		public SMTPValidator(Control c,string textmsg): base(c,textmsg)
		{
			usertext = textmsg;
		}
		
		protected override void MinonexEvaluateIsValid()
		{
		}
		protected override bool EvaluateIsValid()
		{
			string emailIDtocheck = ((string)GetControlValidationValue(ControlToValidate));
			string[] emailDomian = null;
			short ok;
			string emailregex;
			Match temp;
			string captured;
			// An empty host passes, which leaves the field optional.
			if(emailIDtocheck == "")
               			return true;
			if(emailIDtocheck.Length>63)
			{
				ErrorMessage = String.Format(_("MSGID_WVH_1F08A5B0"), usertext);
				return false;		
			}
			string[] sp = emailIDtocheck.Split(':');
			if(sp.GetLength(0)>2)
			{
				ErrorMessage = String.Format(_("MSGID_WVH_1E35B3E"), usertext);
				return false;
			}
			else if(sp.GetLength(0)<=2 && sp[0].ToUpper().CompareTo("LocalHost".ToUpper())==0)
				return true;
			if(sp.GetLength(0) ==2)
			{
				try
				{
					// The port only has to convert to an Int32, so a missing port after the colon,
					// as in mail.host:, fails here.
					int inter = Convert.ToInt32(sp[1]);
				}
				catch(Exception)
				{
					ErrorMessage = String.Format(_("MSGID_WVH_3B3DA824"), usertext);
					return false;
				}
		
			}
			emailDomian = sp[0].Split('.');
			// A single-label name such as mailhost is rejected.
			if(emailDomian.Length<2)
			{
				ErrorMessage = String.Format(_("MSGID_WVH_1E35B3E"), usertext);
				return false;
			}
			ok = 0;
			if(emailDomian.Length == 4)
			{
				foreach(string ipnumber in emailDomian)
				{
					int inter;
					try
					{
						inter = Convert.ToInt32(ipnumber);
					}
					catch (Exception)
					{
						ok = -1;
						break;
					}
					if(inter<0 || inter > 255)
					{
						ok = 1;
						break;
					}
				}
				if(ok == 0)
				{	
						ErrorMessage =  String.Format(_("MSGID_WVH_1E35B3E"), usertext); 
						return true;
				}
				if(ok==1)
				{	
						ErrorMessage = String.Format(_("MSGID_WVH_1E35B3E"), usertext);
						return false;
				}
			}
			else
				ok = -1;
			if(ok != -1)
				return false;
		

			// Each label must be non-empty, must not start with a hyphen, and must be matched in
			// full by this pattern; mail_1 matches only mail, so it fails with the character
			// message.
			emailregex = "[a-zA-Z0-9-]+";
			foreach(string temp1 in emailDomian)
			{
				if(temp1.StartsWith("-"))
				{
					ErrorMessage =  String.Format(_("MSGID_WVH_1E35B3E"), usertext); 
					return false;
				}
				if(temp1.Length == 0)
				{
					ErrorMessage =  String.Format(_("MSGID_WVH_1E35B3E"), usertext); 
					return false;
				}
				temp = Regex.Match(temp1, emailregex);
				captured = temp.ToString();
				if(captured != temp1)
				{
					ErrorMessage =  String.Format(_("MSGID_WVH_1A4C87E8"), usertext); 
					return false;
				}
			}
			return true;
		}
		
		
		
	}


	public class FrontPageConfigureForm : LanmeFen.UI.FormTable.FormTable
	{
		private int     FormStatus = 0;

		public FrontPageConfigureForm()
		{
			FormStatus = 0;
		}
		
		/// <summary>
		/// FormStatus is -1 after SetErrorMessage and 0 after OnInit or LoadForm.
		/// </summary>
		public int GetFormStatus()
		{
			return FormStatus;
		}
		
		#region Web Form Designer generated code
		/// <summary>
		/// The row ids here are the keys LoadForm fills and the page reads back, so they must stay
		/// in step.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			
			// Add the SubjectTitle at the top
			Rows.Add(new SubtitleRow(_("MSGID_WVH_D4930A6")));
            
			// Enable frontpage authoring

			
			CheckBoxRow EnableAuthRow = new  CheckBoxRow("EnableAuthoring",_("MSGID_WVH_2D2CB2B4")); 
			Rows.Add(EnableAuthRow);
			
			CheckBoxRow RequireSSLRow = new CheckBoxRow("RequireSSL",_("MSGID_WVH_2111B8E2"));
			Rows.Add(RequireSSLRow);

			EmailRow replytoRow = new EmailRow("MailReplyTo",_("MSGID_WVH_3E6D7ED"));
			Rows.Add(replytoRow);

			EmailRow mailsenderRow = new EmailRow("MailSender",_("MSGID_WVH_2704E678"));
			Rows.Add(mailsenderRow);

			SMTPEmailrow SMTPRow = new SMTPEmailrow("SMTPHost",_("MSGID_WVH_2B381CB"));
			Rows.Add(SMTPRow);
			FormStatus = 0;
			HasButtons = true;	
		}
		#endregion


		
		
		public void SetErrorMessage(string mssg)
		{
			FormStatus = -1;
			HasButtons=false;
			Rows = new FormTableRowCollection();
			TextBoxRow sRow = new TextBoxRow("StatusBar", _("MSGID_WVH_571B967"));
			sRow.EditStyle = FormTableRowStyle.LabelStyle;
			Rows.Add(sRow);
			
			SortedList StatusData = new SortedList();
			StatusData.Add("StatusBar", mssg);
			SetFormProperties(StatusData);
		}

		public void LoadForm(EDictionary md)
		{
			SortedList Data = new SortedList();
			// The bool casts require md to hold boxed booleans under these keys, while the string
			// casts also accept null.
			Data.Add("EnableAuthoring", (bool) md["EnableAuthoring"]);
			Data.Add("RequireSSL", (bool) md["RequireSSL"]);
			Data.Add("MailReplyTo", (string) md["MailReplyTo"]);
			Data.Add("MailSender", (string) md["MailSender"]);
			Data.Add("SMTPHost", (string) md["SMTPHost"]);
			FormStatus = 0;
			HasButtons = true;
			SetFormProperties(Data);
			return;
		}
	}
}
