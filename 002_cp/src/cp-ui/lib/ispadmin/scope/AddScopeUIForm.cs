/*
 * Builds a right-aligned, one-row form of up to three buttons for deleting, reserving and
 * de-reserving selected IP addresses. The constructor stores each button's text together with the
 * handler supplied by the page. OnInit creates only the buttons whose text is not empty and adds a
 * browser confirm prompt to each one. Every button posts back to one shared OnClick, which
 * compares the clicked button's text with translated message keys to decide which supplied handler
 * to call.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using LanmeFen;

namespace Minonex.CP.ispadmin.ip_manager
{
	/// <summary>
	/// Summary description for AddScopeUIForm.
	/// </summary>
	internal class AddScopeUIForm : WebControl
	{
		/// <summary>
		/// These handlers are supplied through the constructor and called from OnClick once the
		/// text matches.
		/// </summary>
		public EventHandler OnDelBtnClickHandler;
		public EventHandler OnReserveBtnClickHandler;
		public EventHandler OnDeReserveBtnClickHandler;

		/// <summary>
		/// An empty string leaves the matching button, and its spacer, out of the form.
		/// </summary>
		public string delBtnText = "";
		public string reserveBtnText = "";
		public string dereserveBtnText = "";
		
		public AddScopeUIForm(string delButtontext,EventHandler onDelBtnClickhandler,
			string reserveButtontext,EventHandler onReserveBtnClickhandler,
			string dereserveButtontext,EventHandler onDeReserveBtnClickhandler)
		{
			delBtnText = delButtontext;
			reserveBtnText = reserveButtontext;
			dereserveBtnText = dereserveButtontext;
			OnDelBtnClickHandler = onDelBtnClickhandler;
			OnReserveBtnClickHandler = onReserveBtnClickhandler;
			OnDeReserveBtnClickHandler = onDeReserveBtnClickhandler;
		}

		protected override void OnInit(EventArgs e)
		{
            Table table = new Table();
            table.CssClass="FormTable";
            table.CellPadding = 0;
            table.CellSpacing = 0;

            TableRow TR1	= new TableRow();
            TableCell TC	= new TableCell();
            TC.HorizontalAlign = HorizontalAlign.Right;

			if(delBtnText != "") 
			{
				Button btn = new Button();
				btn.Text = delBtnText;
				// All three buttons share OnClick, and the button's text decides which handler
				// runs.
				btn.Click += new EventHandler(OnClick);
				btn.Width = Unit.Pixel(80);
				TC.Controls.Add(btn);

				Label lbl = new Label();
				// An empty 5-pixel label separates neighbouring buttons.
				lbl.Width = Unit.Pixel(5);
				TC.Controls.Add(lbl);

				string strConfirmMsg = _("MSGID_39EA3091");
				// If the user cancels the confirm, onclick returns false, so the form is not
				// posted and the server Click event does not fire.
				btn.Attributes.Add("onclick", "if(confirm('"+strConfirmMsg+"')){}else{return false}");
			}

			if(reserveBtnText != "")
			{
				Button btn = new Button();
				btn.Text = reserveBtnText;
				btn.Click += new EventHandler(OnClick);
				btn.Width = Unit.Pixel(80);
				TC.Controls.Add(btn);

				Label lbl = new Label();
				lbl.Width = Unit.Pixel(5);
				TC.Controls.Add(lbl);

				string strConfirmMsg = _("MSGID_64D0CFA");
				btn.Attributes.Add("onclick", "if(confirm('"+strConfirmMsg+"')){}else{return false}");
			}

			
			if(dereserveBtnText != "")
			{
				Button btn = new Button();
				btn.Text = dereserveBtnText;
				btn.Click += new EventHandler(OnClick);
				btn.Width = Unit.Pixel(80);
				TC.Controls.Add(btn);

				Label lbl = new Label();
				lbl.Width = Unit.Pixel(5);
				TC.Controls.Add(lbl);

                string strConfirmMsg = _("MSGID_2AEF7812");
				btn.Attributes.Add("onclick", "if(confirm('"+strConfirmMsg+"')){}else{return false}");
			}

			TR1.Cells.Add(TC);
			table.Rows.Add(TR1);
			Controls.Add(table);
		}
		
		private void OnClick(Object sender,EventArgs e)
		{
			// Dispatch works by comparing text. The constructor texts must equal the translations
			// of these three keys; scope_IPs passes exactly these keys in this order. A button
			// whose text matches none of them calls no handler.
			if(((Button)sender).Text == _("MSGID_22")) 
			{
				OnDelBtnClickHandler(sender,e);
			}
			else if(((Button)sender).Text == _("MSGID_389"))
			{
				OnDeReserveBtnClickHandler(sender,e);			
			}
			else if(((Button)sender).Text == _("MSGID_536"))			
			{
				OnReserveBtnClickHandler(sender,e);			
			}
		}

		/// <summary>
		/// Looks up the localized text for a message key through GlobalStrings.
		/// </summary>
		public string _(string str)
		{
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}
	}
}
