using System;
using System.DirectoryServices;

namespace LanmeFen.Backend
{
	/// <summary>
	/// Local operating-system accounts, through the WinNT directory provider of
	/// this machine (Windows only: elsewhere the provider's own error is thrown).
	/// </summary>
	public class UserUtil
	{
		/// <summary>
		/// Creates the local account with the password and adds it to each group.
		/// </summary>
		public static DirectoryEntry CreateUser(string username, string password, string[] groups)
		{
			DirectoryEntry computer = GetComputer();
			DirectoryEntry user = computer.Children.Add(username, "user");
			user.Invoke("SetPassword", new object[] { password });
			user.CommitChanges();
			foreach (string group in groups)
			{
				DirectoryEntry entry = computer.Children.Find(group, "group");
				entry.Invoke("Add", new object[] { user.Path });
			}
			return user;
		}

		public static void RemoveUser(string username)
		{
			DirectoryEntry computer = GetComputer();
			computer.Children.Remove(computer.Children.Find(username, "user"));
		}

		private static DirectoryEntry GetComputer()
		{
			return new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer");
		}
	}
}
