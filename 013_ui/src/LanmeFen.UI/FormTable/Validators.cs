using System;
using LanmeFen.UI.I18N;
using WebControls = System.Web.UI.WebControls;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls; // For the checkbox <input type-"checkbox" ... />
using System.Collections; // For arraylists
using LanmeFen.WVH;
using System.Web.UI.WebControls;



namespace LanmeFen.UI.FormTable
{
	using Validator = LanmeFen.WVH.Validator;

	public class validate
	{
		public static void ValidationDefault(WebControls.BaseValidator val)
		{
			val.Display = WebControls.ValidatorDisplay.None;
		}

		public static void ValidationDynamic(WebControls.BaseValidator val)
		{
			val.Display = WebControls.ValidatorDisplay.Dynamic;
		}
		
	}


	public class RFValidator : WebControls.RequiredFieldValidator, IGlobalization
	{
		public RFValidator(Control c, string textmsg)
		{
			ControlToValidate = c.ID;
			ErrorMessage = textmsg + _("MSGID_302B2D32");
			validate.ValidationDefault(this);
		}

		public string _(string str) { return GlobalStrings.GetString(str); }
	}

	public class RegexValidator : WebControls.RegularExpressionValidator, IGlobalization
	{
		public RegexValidator(Control c, string regex, string textmsg)
		{
			ControlToValidate = c.ID;
			ErrorMessage = textmsg;
			ValidationExpression = regex;
			validate.ValidationDefault(this);
		}

		public string _(string str) { return GlobalStrings.GetString(str); }
	}
	

	public class IntegerValidator : RegexValidator
	{
		protected static string regex = @"[0-9]+";
		public IntegerValidator(Control c, string textmsg) : base(c, regex, textmsg) {}
	}

	public class RealNumberValidator : RegexValidator
	{
		protected static string regex = @"^\d+(\.\d{2})?$";
		public RealNumberValidator(Control c, string textmsg, int precision) : base(c, regex, textmsg)
		{
			if (precision != 2) {									// 2 is covered by default.
				string rp = (precision > 0)							// if precision is 0, edge case
					? "{" + Convert.ToString(precision) + "}"		// "+" solves edge case to {+} is imprecise
					: "+";											// so we use 1+, ie real branches are depicted one or more
				ValidationExpression = @"^\d+(\.\d" + rp + ")?$";
				}
		}
	}

	//to allow Unlimited
	public class QuotaValidator : RegexValidator
	{
		protected static string regex = @"^(-1)|(\d+(\.\d{2})?)$";
		protected static string regexint = @"^(-1)|(\d+)$";
		public QuotaValidator(Control c, string textmsg) : base(c, regex, textmsg) {}
		public QuotaValidator(Control c, string textmsg, bool intvaluesonly) : base(c,
			(intvaluesonly) ? regexint : regex, textmsg) {}
	}

	public class RangeValidator : IntegerValidator
	{
		int min, max;
		string usertxt;
		
		public RangeValidator(Control c, string textmsg, int min, int max) : base(c, textmsg)
		{
			this.min = min;
			this.max = max;
			usertxt = textmsg;
		}

		protected override bool EvaluateIsValid()
		{
			if (!base.EvaluateIsValid()) return false;
			
			string value = GetControlValidationValue(ControlToValidate);
			int val;
			
			try { val = Convert.ToInt32(value); }
			catch (Exception) {
				ErrorMessage = String.Format(_("MSGID_327E4AAB"), usertxt, min, max);
				return false;
			}

			if (val < min || val > max) {
				ErrorMessage = String.Format(_("MSGID_327E4AAB"), usertxt, min, max);
				return false;
			}

			return true;
		}
	}

	// This class can be used to create a minonex custom validator.
	// It has pre-done for you, getting from the UI.
	public abstract class MinonexBaseValidator : WebControls.BaseValidator, IGlobalization
	{
		string usertext;
		protected abstract void MinonexEvaluateIsValid();

		public MinonexBaseValidator(Control c, string usertext)
		{
			ControlToValidate = c.ID;
			this.usertext = usertext;
			validate.ValidationDefault(this);
		}

		protected override bool EvaluateIsValid()
		{
			try
			{
				MinonexEvaluateIsValid();
				return true;
			}
			catch(Exception e)
			{
				SetErrorMessage(Helper.GetLocalizedMessage(e));
				return false;
			}
		}

		protected void SetErrorMessage(string exceptionMessage)
		{
			if(exceptionMessage == null || exceptionMessage.Equals(""))
			{
				ErrorMessage = usertext;
				return;
			}
			exceptionMessage = _(exceptionMessage);
			ErrorMessage = usertext + " - " + exceptionMessage;
		}
		public string _(string str) { return GlobalStrings.GetString(str); }
	}

	public class PasswordValidator : WebControls.BaseValidator, IGlobalization
	{
		public PasswordValidator(string controlid)
		{
			ControlToValidate = controlid;
			Display = WebControls.ValidatorDisplay.None;
		}

		protected override bool EvaluateIsValid()
		{
			string text = GetControlValidationValue(ControlToValidate);

			if (text.IndexOf(" ") != -1)
			{
				ErrorMessage = _("MSGID_2AFC0AB8");
				return false;
			}

			// SEE UTILS.CS IN CLIENT LIB.  SPECIAL CHAR MUST MATCH WHAT IS IN THE ATD filter

			string special = _(" `~!#^&*()|<>{}[];\"'");
			System.Char[] Chars = special.ToCharArray();
			if (text.IndexOfAny(Chars) > -1)
			{
				ErrorMessage = _("MSGID_1A55D818");
				return false;
			}
			return true;
		}

		public string _(string str) { return GlobalStrings.GetString(str); }
	}

	public class PasswordMatchValidator : WebControls.CompareValidator, IGlobalization
	{
		public PasswordMatchValidator(string control_to_validate, string control_to_compare, string error_message)
		{
			ControlToValidate = control_to_validate;
			ControlToCompare = control_to_compare;
			Type = WebControls.ValidationDataType.String;
			Operator = WebControls.ValidationCompareOperator.Equal;
			ErrorMessage = error_message;
			validate.ValidationDefault(this);
		}

		protected override bool EvaluateIsValid()
		{
			// If both are empty then it's ok not to validate.
			
			WebControls.TextBox t1 = FindControl(ControlToValidate) as WebControls.TextBox;
			if (t1 != null && t1.Text == "")
			{
				WebControls.TextBox t2 = FindControl(ControlToCompare) as WebControls.TextBox;
				if (t2 != null && t2.Text != "")
				{
					return false;
				}
			}
			return base.EvaluateIsValid();
		}

		public string _(string str) { return GlobalStrings.GetString(str); }
	}

	public class PasswordOldAndNewValidator : WebControls.CompareValidator, IGlobalization
	{
		public PasswordOldAndNewValidator(string control_to_validate, string control_to_compare, string error_message)
		{
			ControlToValidate = control_to_validate;
			ControlToCompare = control_to_compare;
			Type = WebControls.ValidationDataType.String;
			Operator = WebControls.ValidationCompareOperator.NotEqual;
			ErrorMessage = error_message;
			validate.ValidationDefault(this);
		}

		public string _(string str) { return GlobalStrings.GetString(str); }
	}
	


	public class EmailValidator : MinonexBaseValidator
	{
		public EmailValidator(Control c, string textmsg)
			: base(c, textmsg)
		{}
		
		protected override void MinonexEvaluateIsValid()
		{
			Validator.ValidateEmail(GetControlValidationValue(ControlToValidate));
		}
	}

	public class IPAddressValidator : MinonexBaseValidator
	{
		public IPAddressValidator(Control c, string textmsg)
			: base(c, textmsg)
		{}
		
		protected override void MinonexEvaluateIsValid()
		{
			Validator.ValidateIPAddress(GetControlValidationValue(ControlToValidate));
		}
	}

	public class IPAddressListValidator : IPAddressValidator
	{
		public IPAddressListValidator(Control c, string textmsg)
			: base(c, textmsg)
		{}
		
		protected override void MinonexEvaluateIsValid()
		{
			Validator.ValidateIPAddressList(GetControlValidationValue(ControlToValidate));
		}
	}

	public class FQDNValidator : MinonexBaseValidator
	{
		public FQDNValidator(Control c, string textmsg)
			: base(c, textmsg)
		{}
		
		protected override void MinonexEvaluateIsValid()
		{
			Validator.ValidateFQDN(GetControlValidationValue(ControlToValidate));
		}
	}

	public class FQDNListValidator : FQDNValidator
	{
		public FQDNListValidator(Control c, string textmsg)
			: base(c, textmsg)
		{}
		
		protected override void MinonexEvaluateIsValid()
		{
			Validator.ValidateFQDNList(GetControlValidationValue(ControlToValidate));
		}
	}

	public class StoreFQDNListValidator : FQDNValidator
	{
		public StoreFQDNListValidator(Control c, string textmsg)
			: base(c, textmsg)
		{}
		
		protected override void MinonexEvaluateIsValid()
		{
			Validator.ValidateStoreFQDNList(GetControlValidationValue(ControlToValidate));
		}
	}

	public class UsernameValidator : MinonexBaseValidator
	{
		public UsernameValidator(Control c, string textmsg)
			: base(c, textmsg)
		{}
		
		protected override void MinonexEvaluateIsValid()
		{
			Validator.ValidateUsername(GetControlValidationValue(ControlToValidate));
		}
	}

	public class InvalidCharacterValidator : MinonexBaseValidator
	{
		public InvalidCharacterValidator(Control c, string textmsg)
			: base(c, textmsg)
		{}

		protected override void MinonexEvaluateIsValid()
		{
			Validator.ValidateAlfaNumericText(GetControlValidationValue(ControlToValidate));
		}
	}

	public class StringLengthValidator : MinonexBaseValidator
	{
		private int _MinLen;
		private int _MaxLen;

		public StringLengthValidator(Control c, string textmsg, int MinLen, int MaxLen)
			: base(c, textmsg)
		{
			_MinLen = MinLen;
			_MaxLen = MaxLen;
		}

		protected override void MinonexEvaluateIsValid()
		{
			Validator.ValidateStringLength(
				GetControlValidationValue(ControlToValidate),
				_MinLen, _MaxLen, "");
		}
	}

		// Validator class that would validate both
		// the textbox field if the radiobutton is
		// checked.
	public class RadioButtonTextBoxValidator : CustomValidator
	{
		private TextBox text_box;
		private HtmlInputRadioButton radio_btn;

		public RadioButtonTextBoxValidator()
		{
			ErrorMessage = "*";
			this.ServerValidate +=
				new ServerValidateEventHandler(OnServerValidation);
		}

		// Accessor and set methods for the TextBox
		// server control
		public TextBox TextBoxControl
		{
			get
			{
				return text_box;
			}
			set
			{
				text_box = value;
			}
		}

		// Accessor and set methods for the 
		// RadioButton Server Control
		public HtmlInputRadioButton RadioButtonControl
		{
			get
			{
				return radio_btn;
			}
			set
			{
				radio_btn = value;
			}
		}

		// This method implements the server side validation.
		public void OnServerValidation(object sender, ServerValidateEventArgs e)
		{
			if (text_box != null && radio_btn != null)
			{
				// Return false if the radio button is checked and
				// the textbox is empty or a null string.
				if (radio_btn.Checked == true)
				{
					if (text_box.Text == null || text_box.Text.Trim() == "")
					{
						e.IsValid = false;
						return;
					}
				}

				// Return true in the other cases
				e.IsValid = true;
			}
			else
			{
				e.IsValid = false;
			}
		}
	}

	// Checkbox validator class that would validate if any of the 
	// checkboxes are checked
	public class CheckBoxValidator : CustomValidator
	{
		private ArrayList checkboxlist;

		public CheckBoxValidator()
		{
			ErrorMessage = "*";
			this.ServerValidate +=
				new ServerValidateEventHandler(OnServerValidation);
		}

		// Accessor and set methods for the CheckBoxList Array
		public ArrayList CheckBoxList
		{
			get
			{
				return checkboxlist;
			}
			set
			{
				checkboxlist = value;
			}
		}

		// This method implements the server side validation.
		// In this case it is the checkbox.
		public void OnServerValidation(object sender, ServerValidateEventArgs e)
		{
			if (checkboxlist != null)
			{
				foreach (object o in checkboxlist)
				{
					CheckBox box = (CheckBox) o;
					if (box.Checked == true)
					{
						e.IsValid = true;
						return;
					}
				}

				// If all the checkboxes are unchecked
				// then return false.
				e.IsValid = false;
			}
			else
			{
				e.IsValid = false;
			}
		}
	}

	// Checkbox validator class that would validate if any of the 
	// the checkboxes are check
	public class HtmlInputCheckBoxValidator : CustomValidator
	{
		private ArrayList checkboxlist;

		public HtmlInputCheckBoxValidator()
		{
			ErrorMessage = "*";
			this.ServerValidate +=
				new ServerValidateEventHandler(OnServerValidation);
		}

		// Accessor and set methods for the CheckBoxList Array
		public ArrayList CheckBoxList
		{
			get
			{
				return checkboxlist;
			}
			set
			{
				checkboxlist = value;
			}
		}

		// This method implements the server side validation.
		// In this case it is the checkbox.
		public void OnServerValidation(object sender, ServerValidateEventArgs e)
		{
			if (checkboxlist != null)
			{
				foreach (object s in checkboxlist)
				{
					HtmlInputCheckBox box = (HtmlInputCheckBox) s;
					if (box.Checked == true)
					{
						e.IsValid = true;
						return;
					}
				}
				// If all the checkboxes are unchecked
				// then return false.
				e.IsValid = false;
			}
			else
			{
				e.IsValid = false;
			}
		}
	}
}
