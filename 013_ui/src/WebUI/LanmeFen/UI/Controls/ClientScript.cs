using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace LanmeFen.UI.Controls {
	/// <summary>
	/// This control provides the low-level management of browser side coding
	/// This is similar to the script tag using the same attributes and providing
	/// normal display semantics.
	/// </summary>
	public class ClientScript : HtmlContainerControl {
		private ScriptLocation _loc;
		private bool           _rendered;
		private Literal        _scriptBody;

		public ClientScript () :
			base ("script") {
			// Default is for the content to be registered as a script block
			_loc = ScriptLocation.FunctionDeclaration;
			Attributes["language"] = ScriptLanguage.JavaScript.ToString();
		}

		/// <summary>
		/// Determines the scripting language which is inserted into the 
		/// 'language' attribute of the script tag when generated.
		/// </summary>
		public ScriptLanguage Language {
			get {
				return (ScriptLanguage)Enum.Parse (typeof(ScriptLanguage), Attributes["language"]);
			}
			set {
				if (Enum.IsDefined (typeof(ScriptLanguage), value) == false)
					throw new ArgumentOutOfRangeException ("value", value, "");
				Attributes["language"] = value.ToString();
			}
		}

		/// <summary>
		/// Controls where the rendered script is registered on the page. For
		/// well structured HTML this should be a FunctionDeclaration
		/// </summary>
		public ScriptLocation Location {
			get {
				return _loc;
			}
			set{
				if (Enum.IsDefined(typeof(ScriptLocation),value) == false)
					throw new ArgumentOutOfRangeException ();
				_loc = value;
			}
		}

		/// <summary>
		/// This is the string block to appear between script tags
		/// </summary>
		public string Body {
			get{
				EnsureChildControls ();
				return _scriptBody.Text;
			}
			set{
				EnsureChildControls();
				_scriptBody.Text = value;
			}
		}

		protected override void Render(HtmlTextWriter writer) {
			if (_rendered == false){
				base.Render(writer);
				_rendered = true;
			}
		}

		protected override void OnPreRender(EventArgs e) {
			if (Page != null) {
				StringWriter script = new StringWriter();
				HtmlTextWriter scriptWriter = new HtmlTextWriter(script);
				Render(scriptWriter);
				script.Flush();
				switch (_loc) {
					case ScriptLocation.FunctionDeclaration:
						Page.ClientScript.RegisterClientScriptBlock (GetType(), UniqueID, script.ToString());
						break;
					case ScriptLocation.StartUp:
						Page.ClientScript.RegisterStartupScript (GetType(), UniqueID, script.ToString());
						break;					
				}
			}
			base.OnPreRender(e);
		}

		protected override void CreateChildControls() {
			// Comment out the script body
			Controls.Add (new Literal() { Text = "\n<!--\n\n" });

			_scriptBody = new Literal();
			Controls.Add (_scriptBody);

			Controls.Add (new Literal() { Text = "\n\n-->\n" });

			base.CreateChildControls();
		}
	}
}
