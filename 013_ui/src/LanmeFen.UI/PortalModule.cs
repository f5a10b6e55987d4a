/*
 * Portal modules render a title box followed by a body div, with each step in a virtual hook that
 * subclasses override. Render calls RenderTitle only when Title is non-empty, then RenderBodyTop,
 * RenderBody and RenderBodyBottom, and the top and bottom hooks must open and close matching tags.
 * Subclasses add a link list with line breaks, a center module with a subtitle and a rule below
 * the body, and a center module that wraps its body in a bulleted list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Resources;


namespace LanmeFen.UI.Portal {
	public class PortalModule : Panel {
		public PortalModule() : this("") {}

		String _title;

		protected String _moduleTitleBoxClass = "moduleTitleBox";
		protected String _moduleTitleClass = "moduleTitle";
		protected String _moduleBodyClass = "moduleBody";

		public PortalModule(String title) {
			Title = title;
		}

		public virtual String Title {
			set {
				_title = value;
			}
			get {
				if (_title != null)
					return _title;
				return "";
			}
		}

		/// <summary>
		/// Panel rendering is fully replaced, so the title box sits outside the panel's own tag,
		/// which is emitted inside the body div by RenderBody.
		/// </summary>
		protected override void Render(HtmlTextWriter writer) {
			// title box
			if (Title != "") {
				writer.AddAttribute(HtmlTextWriterAttribute.Class, _moduleTitleBoxClass);
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				RenderTitle(writer);
				writer.RenderEndTag();
			}

			// module top
			RenderBodyTop(writer);

			// module body
			RenderBody(writer);

			// module bottom
			RenderBodyBottom(writer);
		}

		protected virtual void RenderTitle(HtmlTextWriter writer) {
			writer.AddAttribute(HtmlTextWriterAttribute.Class, _moduleTitleClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			writer.Write(Title);
			writer.RenderEndTag();
		}

		/// <summary>
		/// The div opened here is closed by RenderBodyBottom, so overrides of one hook must balance
		/// the other.
		/// </summary>
		protected virtual void RenderBodyTop(HtmlTextWriter writer) {
			writer.AddAttribute(HtmlTextWriterAttribute.Class, _moduleBodyClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
		}

		protected virtual void RenderBodyBottom(HtmlTextWriter writer) {
			writer.RenderEndTag();
		}

		protected virtual void RenderBody(HtmlTextWriter writer) {
			// base.Render writes the panel's own tag, its attributes and its children, all inside
			// the body div.
			base.Render(writer);
		}
	}

	public class PortalLinksModule : PortalModule {
		public PortalLinksModule() {}
		public PortalLinksModule(String title) : base(title) {}

		public HyperLink AddLink(HyperLink link) {
			Controls.Add(link);
			return link;
		}

		public HyperLink AddLink(String name, String url) {
			return AddLink(name, url, null);
		}

		public HyperLink AddLink(String name, String url, String tooltip) {
			HyperLink link = new HyperLink();
			link.Text = name;
			link.NavigateUrl = url;
			link.ToolTip = tooltip;
			return AddLink(link);
		}

		/// <summary>
		/// Every child, including the last, is followed by a line break.
		/// </summary>
		protected override void RenderContents(HtmlTextWriter writer) {
			foreach (Control control in Controls) {
				control.RenderControl(writer);
				writer.Write("<br>");
			}
		}
	}

	public class PortalCenterModule : PortalModule {
		public PortalCenterModule() : this("") {}

		protected String _moduleSubtitleClass = "moduleSubtitle";

		public PortalCenterModule(String title) :
			base(title) {
			_subtitle = "";
		}

		String _subtitle;

		public virtual String Subtitle {
			set {
				_subtitle = value;
			}
			get {
				if (_subtitle != null)
					return _subtitle;
				return "";
			}
		}

		/// <summary>
		/// The subtitle span is written even when Subtitle is empty, but only when a title exists,
		/// since Render calls RenderTitle only in that case.
		/// </summary>
		protected override void RenderTitle(HtmlTextWriter writer) {
			base.RenderTitle(writer);
			writer.Write("<br>");
			writer.AddAttribute(HtmlTextWriterAttribute.Class, _moduleSubtitleClass);
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			writer.Write(Subtitle);
			writer.RenderEndTag();
		}

		/// <summary>
		/// The rule comes after the body div has been closed.
		/// </summary>
		protected override void RenderBodyBottom(HtmlTextWriter writer) {
			base.RenderBodyBottom(writer);
			writer.Write("<HR noShade SIZE=1>");
		}
	}

	public class PortalCenterLinksModule : PortalCenterModule {
		public PortalCenterLinksModule() : this("") {}
		public PortalCenterLinksModule(String title) : base(title) {}

		/// <summary>
		/// Each entry becomes a placeholder holding an LI literal, the link, a separator and the
		/// details, with details written as a literal control.
		/// </summary>
		public virtual void AddLink(String text, String url, String details) {
			PlaceHolder placeholder = new PlaceHolder();
			HyperLink link = new HyperLink();
			link.Text = text;
			link.NavigateUrl = url;
			placeholder.Controls.Add(new LiteralControl("<LI>"));
			placeholder.Controls.Add(link);
			placeholder.Controls.Add(new LiteralControl("&nbsp;-&nbsp;"));
			placeholder.Controls.Add(new LiteralControl(details));
			Controls.Add(placeholder);
		}

		protected override void RenderBody(HtmlTextWriter writer) {
			base.RenderBody(writer);
		}

		protected override void RenderBodyTop(HtmlTextWriter writer) {
			base.RenderBodyTop(writer);
			// The list opens inside the body div that the base call has just opened.
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
		}

		/// <summary>
		/// The list is closed first, and then the base call closes the body div and writes the
		/// rule.
		/// </summary>
		protected override void RenderBodyBottom(HtmlTextWriter writer) {
			writer.RenderEndTag();
			base.RenderBodyBottom(writer);
		}
	}


}
