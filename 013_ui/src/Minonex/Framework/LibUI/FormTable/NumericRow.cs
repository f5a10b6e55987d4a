/*
 * Numeric form rows on TextBoxRow. NumericRow narrows the edit box and validates whole numbers or
 * numbers with two decimals. RangeNumericRow swaps that for a bounds check. InfiniteNumericRow
 * uses a FiniteInfiniteBox where -1 stands for an unlimited value, shown as localized text in
 * read-only mode.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace LanmeFen.UI.FormTable
{
	public class NumericRow : TextBoxRow
	{
		private bool m_ints_only;

		public NumericRow(string id, string label) : this(id, label, true, 0)
		{
		}

		public NumericRow(string id, string label, bool allowIntValuesOnly) : this(id, label, allowIntValuesOnly, 0)
		{
		}

		public NumericRow(string id, string label, FormTableFlags flags) : this(id, label, true, flags)
		{
		}

		public NumericRow(string id, string label, bool allowIntValuesOnly, FormTableFlags flags) : base(id, label, flags)
		{
			m_ints_only = allowIntValuesOnly;
		}

		public override void CreateRightEditColumn(TableCell cell)
		{
			base.CreateRightEditColumn(cell);
			// A FiniteInfiniteBox keeps its own width.
			if (!(m_dataControl is FiniteInfiniteBox))
				((WebControl) m_dataControl).Width = System.Web.UI.WebControls.Unit.Pixel(100);
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			base.AddValidators(cell, text_control);
			if (m_ints_only)
			{
				string error_message = "Invalid value for numeric field: " + this.Label + " - Enter whole numbers only";
				IntegerValidator validator = new IntegerValidator(text_control, error_message);
				validator.ErrorMessage = error_message;
				cell.Controls.Add(validator);
			}
			else
			{
				string error_message = "Invalid value for numeric field: " + this.Label + " - Enter whole numbers or fractional numbers (with two digits after the decimal point)";
				RealNumberValidator validator = new RealNumberValidator(text_control, error_message, 2);
				validator.ErrorMessage = error_message;
				cell.Controls.Add(validator);
			}
		}

		protected override object GetDataItem()
		{
			string text;
			if (this.m_dataControl is TextBox)
				text = ((TextBox) this.m_dataControl).Text;
			else
				text = ((Label) this.m_dataControl).Text;
			if (text == null || text == "")
				return 0;
			return Convert.ToDouble(text);
		}

	}

	public class RangeNumericRow : NumericRow
	{
		private int min, max;
		public RangeNumericRow(string id, string label, int min, int max) : this(id, label, min, max, 0)
		{
		}

		public RangeNumericRow(string id, string label, int min, int max, FormTableFlags flags) : base(id, label, flags)
		{
			this.min = min;
			this.max = max;
		}

		/// <summary>
		/// Does not call the base, so the integer or decimal validators are replaced by a required
		/// check, when Required is set, and a min..max range check.
		/// </summary>
		protected override void AddValidators(TableCell cell, Control text_control)
		{
			if (Required)
			{
				RFValidator RFvalidator = new RFValidator(text_control, Label);
				cell.Controls.Add(RFvalidator);
				cell.Controls.Add(new LiteralControl("<font color=#ff0000>*</font>"));
			}
			string error_message = "Invalid Value: " + this.Label;
			RangeValidator validator = new RangeValidator(text_control, error_message, min, max);
			cell.Controls.Add(validator);
		}
	}

	public class InfiniteNumericRow : NumericRow
	{
		string InfiniteLabelText;
		bool m_int_values_only;

		public InfiniteNumericRow(string id, string label, bool intValuesOnly) : this(id, label, 0, intValuesOnly)
		{
		}

		/// <summary>
		/// Chains to the three-argument constructor for the label text, then stores the integer
		/// flag, which the other overloads leave false.
		/// </summary>
		public InfiniteNumericRow(string id, string label, FormTableFlags flags, bool intValuesOnly) : this(id, label, flags)
		{
			m_int_values_only = intValuesOnly;
			InfiniteLabelText = _("MSGID_977");
		}

		public InfiniteNumericRow(string id, string label) : this(id, label, 0)
		{
		}
		public InfiniteNumericRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
			InfiniteLabelText = _("MSGID_977");
		}

		public InfiniteNumericRow(string id, string label, FormTableFlags flags, string _InfiniteLabelText) : this(id, label, flags)
		{
			InfiniteLabelText = _InfiniteLabelText;
		}

		/// <summary>
		/// A null label text, possible through the last constructor, falls back to the box's
		/// parameterless constructor.
		/// </summary>
		protected override WebControl CreateTextBox()
		{
			if (InfiniteLabelText == null)
				return new FiniteInfiniteBox();
			else
				return new FiniteInfiniteBox(InfiniteLabelText);
		}

		protected override void AddValidators(TableCell cell, Control text_control)
		{
			if (Required)
			{
				RFValidator RFvalidator = new RFValidator(text_control, Label);
				cell.Controls.Add(RFvalidator);
				cell.Controls.Add(new LiteralControl("<font color=#ff0000>*</font>"));
			}
			if (m_int_values_only)
			{
				string error_message = "Invalid value for numeric field: " + this.Label + " - Enter integer numbers only";
				QuotaValidator validator = new QuotaValidator(text_control, error_message, true);
				cell.Controls.Add(validator);
			}
			else
			{
				string error_message = "Invalid value for numeric field: " + this.Label + " - Enter real numbers only with two digits after decimal point";
				QuotaValidator validator = new QuotaValidator(text_control, error_message);
				cell.Controls.Add(validator);
			}
		}

		/// <summary>
		/// Returns the box text as a string, so "-1" passes through unconverted.
		/// </summary>
		protected override object GetDataItem()
		{
			if (m_dataControl is FiniteInfiniteBox)
			{
				return ((FiniteInfiniteBox) this.m_dataControl).Text;

			}
			else
				return base.GetDataItem();
		}

		/// <summary>
		/// "-1" marks an infinite value: the edit box gets "-1" back, while a read-only Label shows
		/// InfiniteLabelText. Any other value goes to the base.
		/// </summary>
		protected override void OnDataItem(object item)
		{
			string value = Convert.ToString(item);

			if (value == "-1")
			{
				if (m_dataControl is FiniteInfiniteBox)
				{
					((FiniteInfiniteBox) this.m_dataControl).Text = Convert.ToString(item);
				}
				else if (m_dataControl is Label)
				{
					((Label) this.m_dataControl).Text = InfiniteLabelText;
				}
			}
			else
				base.OnDataItem(item);

		}

		/// <summary>
		/// Highlights the box in yellow and focuses it when present; the warning is shown either
		/// way.
		/// </summary>
		public override void ShowError()
		{
			FiniteInfiniteBox fibox = DataControl as FiniteInfiniteBox;
			if (fibox != null)
			{
				fibox.BackColor = Color.Yellow;
				FormFunctions.SetFocus(fibox);
			}
			warning.Visible = true;
		}
	}
}
