/*
 * Models the entries of a shortcut list as IShortCut items. Each item builds its own web control
 * and has a flag that tells the group renderer whether a line break follows it. ShortCut yields a
 * hyperlink and ShortCutSeperator a horizontal rule. ShortCutCollection keeps them in insertion
 * order, and its enumerator walks a copy taken when enumeration starts, so items added during a
 * loop are not seen.
 */
using System;
using System.Resources;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.ShortCut {
	public class ShortCut: IShortCut {
		public string Title;
		public string Url;
		public string Target;
		public bool Enabled = true;

		public ShortCut(string title, string url, string target, bool enabled) {
			Title = title;
			Url = url;
			Target = target;
			Enabled = enabled;
		}

		public ShortCut(string title, string url, string target) : this(title, url, target, true) {
		}

		public ShortCut(string title, string url) : this(title, url, null) {
		}
		
		public ShortCut(string title, string url, bool enabled) : this(title, url, null, enabled) {
		}

		/// <summary>
		/// A disabled shortcut still shows its Title, but NavigateUrl and Target are left unset, so
		/// the link has no destination.
		/// </summary>
		public virtual Control Render() {
			HyperLink hlink = new HyperLink();
			hlink.Enabled = Enabled;
			if (Enabled) {
				hlink.NavigateUrl = Url;
				hlink.Target = Target;
			}
			hlink.Text = Title;
			return hlink;
		}

		public bool LineBreakNeeded { 
			get { 
				return true; 
			}
		}
	}

	public class ShortCutSeperator: IShortCut {
		public virtual Control Render() {
			return new LiteralControl("<hr align=\"left\" width=\"40%\">");
		}

		public bool LineBreakNeeded { 
			get { 
				return false; 
			}
		}
	}

	public class ShortCutCollection: IEnumerable {
		private ArrayList m_Items = new ArrayList();

		public virtual void Add(IShortCut shortcut) {
			m_Items.Add(shortcut);
		}

		public int Count { 
			get {
				return m_Items.Count;
			}
		}

		public IEnumerator GetEnumerator() {
			return new Enumerator(m_Items);
		}

		/// <summary>
		/// Reset sets the index to -1, so the first MoveNext moves to 0; on an empty list MoveNext
		/// returns false at once, and Current then gives null rather than throwing.
		/// </summary>
		private class Enumerator: IEnumerator {
			private int index = 0;
            private ArrayList m_Items = new ArrayList();

			public Enumerator(ArrayList items) {
				foreach (IShortCut item in items) { 	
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
