/*
 * Renders a span that acts as a toggle: clicking it shows or hides another control in the browser
 * by switching that control's CSS display. At the same time it swaps the span's own class between
 * ShowClass and HideClass. ControlToHandle must be set before rendering, since its ClientID goes
 * into the onclick script and into both hyperlink strings. The JavaScript functions are registered
 * as a script block during prerender, and the span's onclick calls the toggle function with both
 * element ids and both class names.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.Controls
{
	public class ShowHideButton : WebControl
	{
		public ShowHideButton() : base()
		{
			EnableViewState = true;
		}

		/// <summary>
		/// This is the class the span wears while the target is hidden, when a click would show it.
		/// The span is also first rendered with this class. It is kept in ViewState so it survives
		/// postbacks.
		/// </summary>
		public string ShowClass
		{
			get { return ViewState[ "ShowClass" ] as string; }
			set { ViewState[ "ShowClass" ] = value; }
		}
		
		/// <summary>
		/// This is the class the span wears after the toggle has made the target visible, when a
		/// click would hide it.
		/// </summary>
		public string HideClass
		{
			get { return ViewState[ "HideClass" ] as string; }
			set { ViewState[ "HideClass" ] = value; }
		}
		
		/// <summary>
		/// This is a plain field, not kept in ViewState, so it has to be assigned again on every
		/// request before prerender and render read its ClientID.
		/// </summary>
		public Control ControlToHandle;
		
		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Span; }
		}
		
		protected override void OnPreRender( EventArgs e )
		{
			if( !Page.ClientScript.IsClientScriptBlockRegistered( "HandleShowHideButton" ) )
				Page.ClientScript.RegisterClientScriptBlock( GetType(), "HandleShowHideButton", ClientScript );
			
			base.OnPreRender( e );
		}

		/// <summary>
		/// Builds a javascript: URL for an anchor that forces the target visible and gives the span
		/// HideClass. This is the same state the toggle reaches when it shows the target.
		/// </summary>
		public string GetShowHyperlink
		{
			get
			{
				return String.Format(
					"javascript:ShowHideButton_Show('{0}','{1}','{2}')"
					, ClientID
					, ControlToHandle.ClientID
					, HideClass
					);
			}
		}
		
		/// <summary>
		/// Builds a javascript: URL that forces the target hidden and gives the span ShowClass,
		/// matching the toggle's hide branch.
		/// </summary>
		public string GetHideHyperlink
		{
			get
			{
				return String.Format(
					"javascript:ShowHideButton_Hide('{0}','{1}','{2}')"
					, ClientID
					, ControlToHandle.ClientID
					, ShowClass
					);
			}
		}
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender (writer);
			writer.AddAttribute( HtmlTextWriterAttribute.Class, ShowClass );
			// The id is written explicitly so that getElementById in the client script finds the
			// span under its ClientID.
			writer.AddAttribute( HtmlTextWriterAttribute.Id, ClientID ); 
			
			string js = String.Format(
				"javascript:ShowHideButton('{0}','{1}','{2}','{3}')"
				, ClientID
				, ControlToHandle.ClientID
				, ShowClass
				, HideClass
				);

			writer.AddAttribute( HtmlTextWriterAttribute.Onclick, js );
		}

		static protected string ClientScript
		{
			get
			{
				string str = "";
				
				str += "<script language=\"JavaScript\">\n";
				
				str += "function ShowHideButton( buttonId, controlId, showClass, hideClass ) {\n";
				str += "\t   var button = document.getElementById(buttonId);\n";
				str += "\t   var control = document.getElementById(controlId);\n";
				
				// This branch runs only when the target's inline style is exactly 'none'. A target
				// hidden by a stylesheet rule alone reads '' here, so the first click hides it
				// instead of showing it.
				str += "\t   if (control.style.display == \"none\") {\n";
				str += "\t\t   button.className = hideClass;\n";
				str += "\t\t   control.style.display = '';\n";
				str += "\t   } else {\n";
				str += "\t   \t   button.className = showClass;\n";
				str += "\t\t   control.style.display = 'none';\n";
				str += "\t   }\n";
				str += "}\n";

				str += "function ShowHideButton_Show( buttonId, controlId, classname ) {\n";
				str += "\t   var button = document.getElementById(buttonId);\n";
				str += "\t   var control = document.getElementById(controlId);\n";
				
				str += "\t   button.className = classname;\n";
				str += "\t   control.style.display = '';\n";
				str += "}\n";

				str += "function ShowHideButton_Hide( buttonId, controlId, classname ) {\n";
				str += "\t   var button = document.getElementById(buttonId);\n";
				str += "\t   var control = document.getElementById(controlId);\n";
				
				str += "\t   button.className = classname;\n";
				str += "\t   control.style.display = 'none';\n";
				str += "}\n";
	

				str += "</script>\n";

				return str;
			}
		}
	}
}
