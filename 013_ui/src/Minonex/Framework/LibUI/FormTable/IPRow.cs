/*
 * Form rows built on TextBoxRow that differ mainly in validation. Most AddValidators overrides add
 * the base validators first and then put their own validator into the same cell, passing the row
 * label for messages. PasswordRow also changes the text box and how its value is read, and its
 * subclasses replace or extend its checks. EmailRow alone changes the read-only display column.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.FormTable
{
	public class IPRow : TextBoxRow
	{
		public IPRow(string id, string label) : this(id, label, 0)
		{
		}

		public IPRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			IPAddressValidator ipValidator = new IPAddressValidator(text_control, Label);
			cell.Controls.Add(ipValidator);
		}

	}

	public class IPListRow : TextBoxRow
	{
		public IPListRow(string id, string label) : this(id, label, 0)
		{
		}

		public IPListRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			IPAddressListValidator ipListValidator = new IPAddressListValidator(text_control, Label);
			cell.Controls.Add(ipListValidator);
		}

	}

	public class FQDNRow : TextBoxRow
	{
		public FQDNRow(string id, string label) : this(id, label, 0)
		{
		}

		public FQDNRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			FQDNValidator FQDNvalidator = new FQDNValidator(text_control, Label);
			cell.Controls.Add(FQDNvalidator);
		}
	}

	public class FQDNListRow : TextBoxRow
	{
		public FQDNListRow(string id, string label) : this(id, label, 0)
		{
		}

		public FQDNListRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			FQDNListValidator FQDNListvalidator = new FQDNListValidator(text_control, Label);
			cell.Controls.Add(FQDNListvalidator);
		}
	}

	public class StoreFQDNListRow : TextBoxRow
	{
		public StoreFQDNListRow(string id, string label) : this(id, label, 0)
		{
		}

		public StoreFQDNListRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			StoreFQDNListValidator list_validator = new StoreFQDNListValidator(text_control, Label);
			cell.Controls.Add(list_validator);
		}
	}

	public class EmailRow : TextBoxRow
	{
		public EmailRow(string id, string label) : this(id, label, 0)
		{
		}

		public EmailRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			EmailValidator validator = new EmailValidator(text_control, Label);
			cell.Controls.Add(validator);
		}

		/// <summary>
		/// Replaces the read-only column with an EmailLabel carrying the row ID and stores it as
		/// m_dataControl, the control the row's data methods work on. Units and extra text follow
		/// it. The base implementation is not called.
		/// </summary>
		public override void CreateRightOverviewColumn(TableCell cell)
		{
			LanmeFen.UI.Controls.EmailLabel label = new LanmeFen.UI.Controls.EmailLabel();
			label.ID = this.ID;
			cell.Controls.Add(label);
			this.m_dataControl = label;

			this.AddUnits(cell);
			this.AddExtraText(cell);
		}
	}

	public class UsernameRow : TextBoxRow
	{
		public UsernameRow(string id, string label) : this(id, label, 0)
		{
		}

		public UsernameRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			cell.Controls.Add(new UsernameValidator(text_control, this.Label));
		}
	}

	public class ShortNameRow : TextBoxRow
	{
		public ShortNameRow(string id, string label) : this(id, label, 0)
		{
		}

		public ShortNameRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		/// <summary>
		/// The cast expects a TextBox in m_dataControl after the base call. The limit of four
		/// matches the expression below.
		/// </summary>
		public override void CreateRightEditColumn(TableCell cell)
		{
			base.CreateRightEditColumn(cell);
			((TextBox) this.m_dataControl).MaxLength = 4;
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			// Accepts four letters, digits or hyphens, for example "AB-1". The expression is
			// passed to the constructor and set again on ValidationExpression.
			string exp = "[a-zA-Z0-9-]{4,4}";
			base.AddValidators(cell, text_control);
			string error_message = _("MSGID_11BC3292");
			RegexValidator validator = new  RegexValidator(text_control, exp, error_message);
			validator.ValidationExpression = exp;
			cell.Controls.Add(validator);
		}
	}

	/// <summary>
	/// A masked password row whose overview and edit styles both start as Invisible.
	/// </summary>
	public class PasswordRow : TextBoxRow
	{
		public PasswordRow(string id, string label) : this(id, label, 0)
		{
		}

		/// <summary>
		/// Read in CreateTextBox, so it must be set before the edit column is built. True selects
		/// PasswordTextBox, false a plain TextBox.
		/// </summary>
		private bool _preservePassword = true;
		public PasswordRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
			OverviewStyle = FormTableRowStyle.Invisible;
			EditStyle = FormTableRowStyle.Invisible;
		}

		public bool PreservePassword
		{
			get { return _preservePassword; }
			set { _preservePassword = value; }
		}

		public override void CreateRightEditColumn(TableCell cell)
		{
			base.CreateRightEditColumn(cell);
			((TextBox) this.m_dataControl).TextMode = TextBoxMode.Password;
		}

		protected override WebControl CreateTextBox()
		{
			if (_preservePassword)
				return new LanmeFen.UI.Controls.PasswordTextBox();
			else
				return new TextBox();
		}

		/// <summary>
		/// Reads Text from whichever control type is present. Any failure, such as a null
		/// m_dataControl or an unexpected type, returns null.
		/// </summary>
		protected override object GetDataItem()
		{
			try
			{
				if (this.m_dataControl is LanmeFen.UI.Controls.PasswordTextBox)
					return ((LanmeFen.UI.Controls.PasswordTextBox) this.m_dataControl).Text;
				else if (this.m_dataControl is TextBox)
					return ((TextBox) this.m_dataControl).Text;
				else
					return ((Label) this.m_dataControl).Text;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Write-only. It adds the value attribute directly and does nothing if called before the
		/// data control exists.
		/// </summary>
		public string Value
		{
			set
			{
				if (m_dataControl != null)
				{
					((TextBox) this.m_dataControl).Attributes.Add("value", value);
				}
			}
		}

		/// <summary>
		/// With Validate off, the row adds no validators at all.
		/// </summary>
		protected override void AddValidators(TableCell cell, Control text_control)
		{
			if (Validate)
			{
				base.AddValidators(cell, text_control);
				cell.Controls.Add(new PasswordValidator(this.ID));
			}
		}
	}

	public class OldPasswordRow : PasswordRow
	{
		public OldPasswordRow(string id, string label) : this(id, label, 0)
		{
		}

		public OldPasswordRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		/// <summary>
		/// Leaves out the PasswordRow rules. It adds only a required check and a red asterisk, and
		/// only when Validate is on.
		/// </summary>
		protected override void AddValidators(TableCell cell, Control text_control)
		{
			if (Validate)
			{
				cell.Controls.Add(new RFValidator(text_control, this.Label));
				cell.Controls.Add(new LiteralControl("<font color=#ff0000>*</font>"));
			}
		}
	}

	public class ConfirmPWRow : PasswordRow
	{
		protected string m_confirm_label, m_old_label;

		/// <summary>
		/// The literal 0 binds to the FormTableFlags overload, so m_old_label is set here after
		/// that constructor runs. The three-label overload leaves it null.
		/// </summary>
		public ConfirmPWRow(string id, string label, string confirm_label, string old_label)
			: this(id, label, confirm_label, 0)
		{
			m_old_label = old_label;
		}

		public ConfirmPWRow(string id, string label, string confirm_label)
			: this(id, label, confirm_label, 0)
		{
		}

		public ConfirmPWRow(string id, string label, string confirm_label, FormTableFlags flags, string old_label)
			: base(id, label, flags)
		{
			m_confirm_label = confirm_label;
			m_old_label = old_label;

		}

		public ConfirmPWRow(string id, string label, string confirm_label, FormTableFlags flags)
			: base(id, label, flags)
		{
			m_confirm_label = confirm_label;
		}

		/// <summary>
		/// Adds the PasswordRow checks, then a match check against the confirm field and a check
		/// against the old field, both located by label strings. With m_old_label null, the second
		/// validator receives null.
		/// </summary>
		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);

			string error_message = _("MSGID_3C4D9A5");
			PasswordMatchValidator validator =
				new PasswordMatchValidator(this.ID, m_confirm_label, error_message);
			cell.Controls.Add(validator);
			error_message = _("MSGID_D92C3B7");
			PasswordOldAndNewValidator validator2 =
				new PasswordOldAndNewValidator(this.ID, m_old_label, error_message);
			cell.Controls.Add(validator2);
		}
	}


}
