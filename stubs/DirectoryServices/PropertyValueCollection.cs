// Stand-in for the framework's System.DirectoryServices.PropertyValueCollection (see DirectoryEntry.cs):
// the values of one property of an entry's cache; a change marks the property for the entry's
// CommitChanges.
using System;
using System.Collections;

namespace System.DirectoryServices
{
	/// <summary>The values of one property of an entry (a MULTISZ holds several).</summary>
	public class PropertyValueCollection : CollectionBase
	{
		private DirectoryEntry m_Entry;
		private string m_Name;
		private bool m_Loading;

		internal PropertyValueCollection(DirectoryEntry entry, string name, ArrayList values)
		{
			m_Entry = entry;
			m_Name = name;
			if (values != null)
			{
				m_Loading = true;
				foreach (object value in values)
					InnerList.Add(value);
				m_Loading = false;
			}
		}

		public string PropertyName
		{
			get { return m_Name; }
		}

		/// <summary>No value: null; one: that value; several: them as an array. Set: null clears, a list sets each.</summary>
		public object Value
		{
			get
			{
				if (Count == 0)
					return null;
				if (Count == 1)
					return InnerList[0];
				return InnerList.ToArray();
			}
			set
			{
				Replace(Provider.Values(value));
			}
		}

		public object this[int index]
		{
			get { return List[index]; }
			set { List[index] = value; }
		}

		public int Add(object value)
		{
			return List.Add(value);
		}

		public void AddRange(object[] value)
		{
			// A null array throws NullReferenceException here, unlike the framework's class, which
			// throws ArgumentNullException.
			foreach (object item in value)
				List.Add(item);
		}

		public int IndexOf(object value)
		{
			return List.IndexOf(value);
		}

		public bool Contains(object value)
		{
			return List.Contains(value);
		}

		public void CopyTo(object[] array, int index)
		{
			List.CopyTo(array, index);
		}

		internal ArrayList Values()
		{
			return new ArrayList(InnerList);
		}

		internal void Replace(ArrayList values)
		{
			InnerList.Clear();
			InnerList.AddRange(values);
			m_Entry.Changed(m_Name);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			Mark();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Mark();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			Mark();
		}

		protected override void OnClearComplete()
		{
			Mark();
		}

		private void Mark()
		{
			if (!m_Loading)
				m_Entry.Changed(m_Name);
		}
	}
}
