/*
 * Builds the login form as a FormTable with a title, explanatory text, user name, password and
 * language rows, and a button row. The constructor sets the titles and the language row; OnInit
 * registers the client script and adds the other rows. The sign-in button raises the public Click
 * event through HandleButtonClick and OnClick, after which the caller reads Username, Password and
 * Language. The forgot-password link first runs a client check that the user name isn't blank
 * before posting back.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.Login
{
	public class LoginBox : LanmeFen.UI.FormTable.FormTable, INamingContainer, IHelp
	{
		public event System.EventHandler Click;
		private DropDownListRow languagelist;

		//////////////////////////////////////////////////////////
		//
		// Form Components
		//
		//////////////////////////////////////////////////////////

        public LoginBox(Unit width) : base(width)
        {
			Title = _("MSGID_999999994");
			TitleCss = "login-form-header";
			TitleSpanCss = "login-form-header-title";

			// Assigned through the property so the setter applies the login column style.
			LanguageList = new DropDownListRow( "language", _("MSGID_186") );
			
			ID = "login";
			HasLoginText = true;
        }

        /// <summary>
        /// Click is null when no handler is attached, hence the check.
        /// </summary>
        public void OnClick(System.EventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }

		public DropDownListRow LanguageList
		{
			get
			{
				return languagelist;
			}
			set
			{
				languagelist = value;
				languagelist.TextColumnCss = "login-form-column";
			}
		}

		protected override void OnInit(EventArgs e)
		{
			Table.Attributes.Add("align", "center");
			RegisterJavaScript();

			TextBoxRow username = new TextBoxRow("username", _("MSGID_179"), FormTableFlags.Required);
			username.TextColumnCss = "login-form-column";
			username.EditStyle = FormTableRowStyle.Editable;
			// Neither row runs server-side validation.
			username.Validate = false;
			Rows.Add(username);

			PasswordRow password = new PasswordRow( "password", _("MSGID_359"), FormTableFlags.Required );
			password.TextColumnCss = "login-form-column";
			password.EditStyle = FormTableRowStyle.Editable;
			password.Validate = false;
			password.PreservePassword = false;
			Rows.Add(password);

			// display language row
			Rows.Add( LanguageList );
		}

		protected override void RenderLoginText( Table table ) 
		{
			TableRow r = new TableRow();
			TableCell c = new TableCell();
			// Spans three columns to match the two-column left cell plus the right cell of the
			// button row.
			c.ColumnSpan = 3;
			c.CssClass = "login-form-text";
			System.Web.UI.WebControls.Label l = new System.Web.UI.WebControls.Label();
			l.Text = _("MSGID_999999995");
			c.Controls.Add(l);
			r.Controls.Add( c );
			table.Rows.Add( r );			
		}

		protected override void RenderButtons(Table table)
		{
			// The login button is placed in the actionpanel column of the last line.
			TableRow r = new TableRow();
			table.Rows.Add(r);

			TableCell c_left = new TableCell();
			c_left.ColumnSpan = 2;
			c_left.CssClass = "login-form-button";
			c_left.HorizontalAlign = HorizontalAlign.Left;
			r.Cells.Add(c_left);

			LinkButton forgotpass = new LinkButton();
			c_left.Controls.Add(forgotpass);
			forgotpass.Text = _("MSGID_1CC3807E");
			// Both controls route Command to the inherited Button_Command; only this link sets a
			// CommandName, while the sign-in button also raises Click.
			forgotpass.Command += new CommandEventHandler(Button_Command);
			forgotpass.CommandName = "ForgotPassword";
			forgotpass.Width = Unit.Pixel(150);
			// Returning the script's result lets a false value cancel the postback.
			forgotpass.Attributes.Add("onclick", "javascript: return ValidateUserName();");

			TableCell c_right = new TableCell();
			c_right.CssClass = "login-form-button";
			c_right.HorizontalAlign = HorizontalAlign.Right;
			r.Cells.Add(c_right);

			Button done = new Button();
			c_right.Controls.Add(done);
			done.Command += new CommandEventHandler(Button_Command);
			done.Width = Unit.Pixel(75);
			done.CssClass = "button";
			done.Text = _("MSGID_683");
			done.Click += new System.EventHandler(this.HandleButtonClick);
		}

		protected void HandleButtonClick(object sender, System.EventArgs e)
		{
			OnClick(e);
		}

		public string Username
		{
			get
			{
				return GetFormProperties()["username"].ToString();
			}
		}

		public string Password
		{
			get
			{
				return GetFormProperties()["password"].ToString();
			}
		}

		public string Language
		{
			get
			{
				// Child controls must exist before the language row's DataItem is read.
				EnsureChildControls();
				return LanguageList.DataItem.ToString();
			}
			set
			{
				LanguageList.DataItem = value;
			}
		}


		protected virtual void RegisterJavaScript()
		{
			// if JS is already registered then return
            string key = "ValidateUserName";
			// The key check keeps the script from being registered twice on one page.
			if( Page.IsStartupScriptRegistered(key) )
				return;

			// The script looks up the element login_username, matching the ID login set in the
			// constructor and the row named username.
			string helperJavaScript = 
				"<script language=\"javascript\"><!--\n" + 
				"function ValidateUserName() {\n"+
				"    var username = document.getElementById('login_username').value; \n" + 
				"    if (username == '') {\n" + 
				"         alert('User name cannot be blank!'); \n" + 
				"         return false;} \n" + 
				"    else \n" + 
				"         return true; \n" +
				"}\n" + 
				"// --></script>" ;

			Page.RegisterStartupScript(key,helperJavaScript);
		}
	}
}
