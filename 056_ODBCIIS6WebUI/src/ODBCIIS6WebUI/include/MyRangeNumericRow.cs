/*
 * A numeric form row that checks its value against a minimum and maximum fixed when the row is
 * constructed. When the form asks the row for validators, it adds one range validator next to the
 * text input.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen.UI.I18N;
using LanmeFen.UI.FormTable;
using RangeValidator = LanmeFen.UI.FormTable.RangeValidator;

namespace Minonex.Services.ODBC
{
	public class MyRangeNumericRow : NumericRow
	{
		int max, min;

		public MyRangeNumericRow (string id, string label, int min, int max) : this (id, label, min, max, FormTableFlags.None) {}
		public MyRangeNumericRow (string id, string label, int min, int max, FormTableFlags flags) : base (id, label, flags)
		{
			this.min = min;
			this.max = max;
		}

		// This method adds the RangeValidator
		protected override void AddValidators (TableCell cell, Control text_control)
		{
			// The message is the literal prefix followed by the row's label, so two ranged rows on
			// one form show different messages. For example, the label of the page-timeout row
			// ends up in that row's error text.
			string errorStr = "Invalid Value: " + this.Label;
			MyRangeValidator rangeValidator = new MyRangeValidator (text_control, errorStr, min, max);
			cell.Controls.Add(rangeValidator);
		}
	}

	public class MyRangeValidator : RangeValidator
	{
		public MyRangeValidator (Control c, string textmsg, int min, int max) : base (c, textmsg, min, max) {}
	}
}
