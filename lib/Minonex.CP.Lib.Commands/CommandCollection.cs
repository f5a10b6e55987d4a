using System;
using System.Collections;

namespace Minonex.CP.Lib.Commands
{
	/// <summary>
	/// Commands in the order they were added, found by their id.
	/// </summary>
	public class CommandCollection : IEnumerable
	{
		private ArrayList m_List = new ArrayList();
		private Hashtable m_ById = new Hashtable();

		public void Add(Command command)
		{
			m_List.Add(command);
			m_ById[command.ID] = command;
		}

		/// <summary>The command with this id, or null.</summary>
		public Command this[string id]
		{
			get { return (Command) m_ById[id]; }
		}

		public int Count
		{
			get { return m_List.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_List.GetEnumerator();
		}
	}
}
