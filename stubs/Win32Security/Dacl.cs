// Part of the stand-in for Microsoft.Win32.Security (moved here from lib/): an access list, as the callers build
// and read it (SecurityDescriptor keeps it in the store).
using System;
using System.Collections;

namespace Microsoft.Win32.Security
{
	/// <summary>A discretionary access list: its entries in order.</summary>
	public class Dacl : IEnumerable
	{
		private ArrayList m_aces = new ArrayList();

		public void AddAce(Ace ace)
		{
			m_aces.Add(ace);
		}

		/// <summary>Takes out every entry of the identifier.</summary>
		public void RemoveAces(Sid sid)
		{
			for (int i = m_aces.Count - 1; i >= 0; i--)
			{
				if (((Ace) m_aces[i]).Sid.Equals(sid))
				{
					m_aces.RemoveAt(i);
				}
			}
		}

		public int Count
		{
			get { return m_aces.Count; }
		}

		public int AceCount
		{
			get { return m_aces.Count; }
		}

		public Ace GetAce(int index)
		{
			return (Ace) m_aces[index];
		}

		public IEnumerator GetEnumerator()
		{
			return m_aces.GetEnumerator();
		}
	}
}
