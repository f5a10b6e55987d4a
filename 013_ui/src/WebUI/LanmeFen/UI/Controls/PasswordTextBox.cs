using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;

namespace LanmeFen.UI.Controls {
	/// <summary>
	///	PasswordTextBox masks the password contents when writing out the html. To 
	///	do this it sets TextMode to TextBoxMode.Password and writes a mask of 
	///	the same length into the value attribute.
	///	
	///	The control injects text into ViewState so it has to be Stateful.
	///	There are several methods and properties that are overriden.
	///	</summary>
	public class PasswordTextBox : TextBox {
		// Contains the hidden mask printed as the ViewState 
		private const string MASK = "*********";

		// used to match the mask against its text
		internal static Regex _reg = new Regex("^(\\*)+$");

		/// <summary>
		/// Password mode keeps the typed characters out of the rendered page; AddAttributesToRender
		/// writes the mask into the value attribute instead.
		/// </summary>
		public PasswordTextBox() {
			TextMode = TextBoxMode.Password;
		}

		/// <summary>
		///		Gets or sets the contents of the textbox. 
		///	</summary>
		public override string Text {
			get {
				return base.Text;
			}
			set {
				// Every assignment passes through OnTextChanged, including the restore inside it,
				// so a posted-back mask is replaced before Text is read.
				base.Text = value;
				// Cause the text changed event to fire.

				OnTextChanged(new EventArgs());
			}
		}

		/// <summary>
		///		Overridden so that a posted back mask restores the value
		///		stashed in the ViewState, while any other text is stashed
		///		there for later use.
		///	</summary>
		///	<param name="e">EventArgs</param>
		protected override void OnTextChanged(EventArgs e) {
			// Any text made only of '*' counts as the returned mask, so a password typed entirely
			// of '*' is replaced by the stashed one. Empty text is not a mask, since the pattern
			// needs at least one '*'.
			if (IsMask(Text)) {
				Text = (string) ViewState["__value"];
				return;
			}
			else
			{
			base.OnTextChanged(e);
			// Stash the password in the viewstate, which is encrypted
			ViewState["__value"] = Text;
		}
		}

		/// <summary>
		///		Requires the page to encrypt its ViewState, since it holds the password.
		///	</summary>
		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			if (Page != null) {
				Page.RegisterRequiresViewStateEncryption();
			}
		}

		/// <summary>
		///		AddAttributesToRender is overridden to write out
		///		the ViewState mask in the control's value tag.
		///</summary>
		protected override void AddAttributesToRender(HtmlTextWriter writer) {
			// The stash decides what is rendered, not Text. A null stash renders no value, and an
			// empty one renders an empty value.
			string text = (string) ViewState["__value"];
			base.AddAttributesToRender(writer);
			
			if (text != null) {
				if (text == "") {
					writer.AddAttribute("value", "");
				}
				else {
					// Replace the text with a mask of equal length
					writer.AddAttribute("value", CreateMask(text));
				}
			}
		}


		/// <summary>
		///		Check if the input is a mask.</summary>
		///		
		///		<param name="text">string</param>
		///		<returns>bool true if mask </returns>
		/// <remarks> Uses regular expression library to 
		/// determine if the text consists of '*' characters only.
		/// </remarks>
		///
		internal static bool IsMask(string text) {
			// The one Regex instance is shared by all controls, so matching is serialised.
			lock(_reg) {
				Match m = _reg.Match(text);
				return m.Success;
			}
		}

		/// <summary>
		///		Creates a mask of the same length as text </summary>
		///		<param name="text">string</param>
		///		<returns>string mask</returns>
		internal static string CreateMask(string text) {
			int length = text.Length;
			StringBuilder buf = new StringBuilder(length);
			// For example "abc12" gives "*****", so the page still shows the password's length.
			buf.Append('*', length);
			return buf.ToString();
		}
    }
}
