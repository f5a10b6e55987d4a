// Stand-in for the framework's System.DirectoryServices.DirectorySearcher (see DirectoryEntry.cs):
// the one search the tree makes, "(objectclass=<class>)" under an entry, answered from the entry's
// children of that class; other filters are refused as a directory refuses a bad one.
using System;
using System.Collections;

namespace System.DirectoryServices
{
	/// <summary>Finds the children of an entry that a filter "(objectclass=c)" names.</summary>
	public class DirectorySearcher
	{
		private DirectoryEntry m_Root;
		private string m_Filter;

		public DirectorySearcher(DirectoryEntry searchRoot, string filter)
		{
			m_Root = searchRoot;
			m_Filter = filter;
		}

		public SearchResultCollection FindAll()
		{
			string filter = m_Filter.Trim();
			const string prefix = "(objectclass=";
			if (!filter.ToLower().StartsWith(prefix) || !filter.EndsWith(")"))
				throw new ArgumentException("The (" + m_Filter + ") search filter is invalid.");
			string schemaClass = filter.Substring(prefix.Length, filter.Length - prefix.Length - 1);
			ArrayList found = new ArrayList();
			foreach (DirectoryEntry child in m_Root.Children)
			{
				if (String.Compare(child.SchemaClassName, schemaClass, true) == 0)
					found.Add(new SearchResult(child.Path));
			}
			return new SearchResultCollection(found);
		}
	}

	/// <summary>The results of a search.</summary>
	public class SearchResultCollection : IEnumerable
	{
		private ArrayList m_Results;

		internal SearchResultCollection(ArrayList results)
		{
			m_Results = results;
		}

		public int Count
		{
			get { return m_Results.Count; }
		}

		public SearchResult this[int index]
		{
			get { return (SearchResult) m_Results[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_Results.GetEnumerator();
		}
	}

	/// <summary>One object a search found.</summary>
	public class SearchResult
	{
		private string m_Path;

		internal SearchResult(string path)
		{
			m_Path = path;
		}

		public string Path
		{
			get { return m_Path; }
		}

		public DirectoryEntry GetDirectoryEntry()
		{
			return new DirectoryEntry(m_Path);
		}
	}
}
