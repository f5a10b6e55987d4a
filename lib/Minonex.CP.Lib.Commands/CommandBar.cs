using System;
using System.Collections;
using LanmeFen.UI.I18N;

namespace Minonex.CP.Lib.Commands
{
	/// <summary>
	/// A group of a menu: its title, its commands and the groups below it. A role's
	/// whole menu is the bar whose CommandBars are its sections.
	/// </summary>
	public class CommandBar
	{
		private string m_ID;
		private string m_NameId;
		private CommandCollection m_Commands = new CommandCollection();
		private ArrayList m_CommandBars = new ArrayList();

		public CommandBar(string id, string nameId)
		{
			m_ID = id;
			m_NameId = nameId;
		}

		public string ID
		{
			get { return m_ID; }
		}

		/// <summary>The title, in the session's language.</summary>
		public string Name
		{
			get { return GlobalStrings.GetString(m_NameId); }
		}

		public CommandCollection Commands
		{
			get { return m_Commands; }
		}

		public ArrayList CommandBars
		{
			get { return m_CommandBars; }
		}

		public CommandBar AddBar(CommandBar bar)
		{
			m_CommandBars.Add(bar);
			return bar;
		}
	}
}
