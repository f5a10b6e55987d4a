using System;
using LanmeFen.UI.I18N;
using Minonex.WVH;

namespace Minonex.CP.Lib.Commands
{
	/// <summary>
	/// One entry of a role's menu: a screen of the control panel, its label and
	/// icon, and who may use it (the secondary roles its page asks for and, where
	/// the screen depends on a feature, a condition).
	/// </summary>
	public class Command
	{
		private string m_ID;
		private string m_NameId;
		private string m_Path;
		private string m_Icon;
		private SecondaryLoginRole m_Roles;
		private CommandCondition m_Condition;

		/// <summary>The window the screen opens in; empty for the same one.</summary>
		public string Target = "";

		/// <param name="id">The command's key in CommandGlobals.Commands.</param>
		/// <param name="nameId">The string id of its label.</param>
		/// <param name="path">The screen's address under the application path.</param>
		/// <param name="icon">Its icon under images/icons.</param>
		/// <param name="roles">The roles it asks for (one of them), or None.</param>
		/// <param name="condition">What else must hold, or null.</param>
		public Command(string id, string nameId, string path, string icon,
			SecondaryLoginRole roles, CommandCondition condition)
		{
			m_ID = id;
			m_NameId = nameId;
			m_Path = path;
			m_Icon = icon;
			m_Roles = roles;
			m_Condition = condition;
		}

		public string ID
		{
			get { return m_ID; }
		}

		/// <summary>The label, in the session's language.</summary>
		public string Name
		{
			get { return GlobalStrings.GetString(m_NameId); }
		}

		public string NavigationUrl
		{
			get { return Globals.ApplicationPath + m_Path; }
		}

		public string Image
		{
			get { return Globals.ImagePath + "/icons/" + m_Icon; }
		}

		/// <summary>Whether the current login may use the command now.</summary>
		public bool Status()
		{
			LoginInfo login = ConnectionManager.CurrentProvEngine().Login;
			if (!SecRoleAccess.IsGranted(login, m_Roles))
				return false;
			return m_Condition == null || m_Condition();
		}
	}
}
