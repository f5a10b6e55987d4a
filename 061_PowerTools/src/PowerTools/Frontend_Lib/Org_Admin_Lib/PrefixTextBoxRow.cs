/*
 * Text box row that shows the part of a value up to and including "___" as a fixed label before
 * the editable box, and joins the two back together when the value is read.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{
	internal class PrefixTextBoxRow : TextBoxRow
	{
		private Label _prefixCtrl;

		public PrefixTextBoxRow(string id, string label) : this(id, label, default(FormTableFlags))
		{
		}

		public PrefixTextBoxRow(string id, string label, FormTableFlags flags) : base(id, label, flags)
		{
		}

		public override void CreateRightEditColumn(TableCell cell)
		{
			_prefixCtrl = new Label();
			cell.Controls.Add(_prefixCtrl);
			cell.Controls.Add(LanmeFen.UI.HtmlUtil.nbsp());
			base.CreateRightEditColumn(cell);
		}

		protected override object GetDataItem()
		{
			try
			{
				if(m_dataControl is TextBox)
				{
					// Re-adds the label text, so "site___" plus "home" gives back "site___home".
					return _prefixCtrl.Text + (string)base.GetDataItem();
				}
				return base.GetDataItem();
			}
			catch
			{
				// Any failure while reading yields null instead of an exception.
				return null;
			}
		}

		protected override void OnDataItem(object item)
		{
			if(m_dataControl is TextBox)
			{
				// the prefix ends with "___" and is shown as a label in front of the text box
				string value = item as string;
				// For "site___home", pos is 4, so the label gets "site___" and the box gets
				// "home". Without "___", the label is empty and the box holds the whole value.
				int pos = value.IndexOf("___");
				string prefix = "";
				string text = value;
				if(pos != -1)
				{
					prefix = value.Substring(0, pos + 3);
					text = value.Substring(pos + 3);
				}
				_prefixCtrl.Text = prefix;
				((TextBox)m_dataControl).Text = text;
				return;
			}
			base.OnDataItem(item);
		}
	}
}
