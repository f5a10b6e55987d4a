/*
 * A section bundles groups under an optional title, and ShortCutSectionCollection keeps sections
 * in insertion order for ShortCutTable to lay out. Each collection enumerates over a copy of its
 * list taken when enumeration begins. Current returns null once MoveNext has run past the end.
 */
using System;
using System.Collections;

namespace LanmeFen.UI.ShortCut {

	public class ShortCutSection {
		public string Title;
        private ShortCutGroupCollection m_Groups = new ShortCutGroupCollection();
		
		/// <summary>
		/// Title stays null here, which makes ShortCutTable skip this section's title row entirely.
		/// </summary>
		public ShortCutSection() {
			Title = null;
		}

		public ShortCutSection(string title) {
			Title = title;
		}

        public ShortCutGroupCollection Groups {
            get {
                return m_Groups;
            }
        }
	}

	public class ShortCutSectionCollection: IEnumerable {
		private ArrayList m_Items = new ArrayList();

		public virtual void Add(ShortCutSection shortcutsection) {
			m_Items.Add(shortcutsection);
		}

		public int Count { 
			get {
				return m_Items.Count;
			}
		}

		public IEnumerator GetEnumerator() {
			return new Enumerator(m_Items);
		}

		private class Enumerator: IEnumerator {
			private int index = 0;
            private ArrayList m_Items = new ArrayList();

			public Enumerator(ArrayList items) {
				foreach (ShortCutSection item in items) { 	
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
