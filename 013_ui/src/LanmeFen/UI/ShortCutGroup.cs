/*
 * Groups shortcuts under a heading and renders them as one composite control: a bold heading, a
 * rule, then each shortcut as a list item. The heading is a link only when a heading URL is given.
 * ShortCutGroupCollection holds groups in insertion order and, like the shortcut collection,
 * enumerates over a copy made when GetEnumerator is called.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.ShortCut {

	public class ShortCutGroup {

        private ShortCutCollection m_ShortCuts;

		public string HeadingImageUrl;
		public string Heading;
		public string HeadingUrl;

		public ShortCutGroup(string _Heading) : this(null, _Heading, null) {
		}

		public ShortCutGroup(string _HeadingImageUrl, string _Heading, string _HeadingUrl) {
            m_ShortCuts = new ShortCutCollection();
            HeadingImageUrl = _HeadingImageUrl;
			Heading = _Heading;
			HeadingUrl = _HeadingUrl;
		}

        public ShortCutCollection ShortCuts {
            get {
                return m_ShortCuts;
            }
        }

		/// <summary>
		/// Each shortcut's LineBreakNeeded decides whether a br follows it; a separator gets no
		/// list item and, since its flag is false, adds nothing here. Example: link, separator,
		/// link gives two li elements, each followed by a br.
		/// </summary>
		public virtual Control Render() {
			Control ctrl = new Control();
			ctrl.Controls.Add(new LiteralControl("<b>"));
			ctrl.Controls.Add(MakeLink(Heading, HeadingUrl));
			ctrl.Controls.Add(new LiteralControl("</b>"));

			ctrl.Controls.Add(new LiteralControl("<hr align=\"left\" width=\"80%\">"));

			foreach (IShortCut sc in ShortCuts) {
				if (!(sc is ShortCutSeperator)) {
					ctrl.Controls.Add(new LiteralControl("<li>"));
					ctrl.Controls.Add(sc.Render());
					ctrl.Controls.Add(new LiteralControl("</li>"));
				}
				if (sc.LineBreakNeeded)
					ctrl.Controls.Add(new LiteralControl("<br>"));
			}

			return ctrl;
		}

		/// <summary>
		/// A null or empty link gives a plain Label and anything else a HyperLink, so a group
		/// without HeadingUrl shows unlinked heading text.
		/// </summary>
		protected virtual Control MakeLink(string text, string link) {
			if (link == null || link.Equals("")) {
				Label label = new Label();
				label.Text = text;
				return label;
			}

			HyperLink hlink = new HyperLink();
			hlink.NavigateUrl = link;
			hlink.Text = text;
			return hlink;
		}

	}

	public class ShortCutGroupCollection: IEnumerable {
		private ArrayList m_Items = new ArrayList();

		public virtual void Add(ShortCutGroup shortcutgroup) {
			m_Items.Add(shortcutgroup);
		}

		public IEnumerator GetEnumerator() {
			return new Enumerator(m_Items);
		}

		public int Count { 
			get {
				return m_Items.Count;
			}
		}

		private class Enumerator: IEnumerator {
			private int index = 0;
            private ArrayList m_Items = new ArrayList();

			public Enumerator(ArrayList items) {
				foreach (ShortCutGroup item in items) { 	
					m_Items.Add(item);
				}
				Reset();
			}

			public bool MoveNext() {
				return (++index) < m_Items.Count;
			}

			public object Current {
				get {
					if (index == -1) {
						throw new InvalidOperationException("Use MoveNext before calling Current");
					}

					if (index < m_Items.Count) {
						return m_Items[index];
					}

					return null;
				}
			}

			public void Reset() {
				index = -1;
			}
		}
	}

}
