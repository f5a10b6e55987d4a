/*
 * Builds a three-column page skeleton of nested div panels with CSS classes. A header comes first,
 * then an outer wrapper holding an inner one with left, center and right columns and a clearing
 * div, then a footer. Column and footer accessors call EnsureChildControls, so the structure
 * exists before callers add content to it. Each PortalColumn holds modules as child controls and
 * renders an optional title div ahead of them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Resources;

using LanmeFen.UI.Controls;

namespace LanmeFen.UI.Portal {
	public class PortalFrame : Panel {
		private Panel _outer, _inner, _clear;
		private Panel _header;
		private PortalColumn _left, _center, _right;
		private Panel _footer;

		public PortalFrame() {
			CssClass = "wrapper";
		}

		public PortalColumn LeftColumn {
			get { EnsureChildControls(); return _left; }
		}
		public PortalColumn CenterColumn {
			get { EnsureChildControls(); return _center; }
		}
		public PortalColumn RightColumn {
			get { EnsureChildControls(); return _right; }
		}

		public Panel Footer {
			get { EnsureChildControls(); return _footer; }
		}

		/// <summary>
		/// The order of these calls is the order of the divs in the output, with the clear div
		/// after the three columns.
		/// </summary>
		protected override void CreateChildControls() {
			_header = CreatePanel(this, "header");

			_outer = CreatePanel(this, "outer");
			_inner = CreatePanel(_outer, "inner");
			_left = CreatePortalColumn(_inner, "left");
			_center = CreatePortalColumn(_inner, "center");
			_right = CreatePortalColumn(_inner, "right");
			_clear = CreatePanel(_inner, "clear");

			_footer = CreatePanel(this, "footer");
		}

		private static Panel CreatePanel(Panel parent, string cssclass) {
			Panel panel = new Panel();
			panel.CssClass = cssclass;
			parent.Controls.Add(panel);
			return panel;
		}

		private static PortalColumn CreatePortalColumn(Panel parent, string cssclass) {
			PortalColumn column = new PortalColumn();
			column.CssClass = cssclass;
			parent.Controls.Add(column);
			return column;
		}
	}

	public class PortalColumn : Panel {
		ArrayList _modules = new ArrayList();

		String _title;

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

		public virtual PortalModule AddModule(PortalModule module) {
			Controls.Add(module);
			return module;
		}

		/// <summary>
		/// This title becomes a child control placed among the modules in the order it is added,
		/// whereas Title always renders first.
		/// </summary>
		public void AddTitleRow(String text) {
			Panel titlecell = new Panel();
			titlecell.CssClass = "columnTitle";
			titlecell.Controls.Add(new EncLabel(text));
			Controls.Add(titlecell);
		}

		protected override void RenderContents(HtmlTextWriter writer) {
			// The Title div is written before any child controls.
			if (Title != "") {
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "columnTitle");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				writer.Write(Title);
				writer.RenderEndTag();
			}
			base.RenderContents(writer);
		}

	}


}
