// Part of the stand-in for the provisioning engine: the host's part for a site's people. The engine keeps the
// users and administrators of each site as Windows accounts of the hosting server, which the service plug-ins'
// back ends name in disk quotas, permissions and groups: the site's groups Allusers@<short name> (all its people)
// and Admins@<short name> (its administrators), and one account a person, with its password. They are made
// through the server's agent (SyteFen.MinonexServiceBackend: WinNT://, whose stand-in is stubs/DirectoryServices).
using System;
using System.DirectoryServices;
using LanmeFen.Backend;
using Minonex.WVH;
using SyteFen;

namespace Minonex.ProvEngine.WWP
{
	public partial class EngineCalls
	{
		// a normal account whose password does not expire
		private const int ACCOUNT_FLAGS = 0x10200;

		/// <summary>
		/// Adds a person's record to the organization, and where it is a site its Windows account (the site's
		/// groups made with its first person); if the account can't be made, the record goes again.
		/// </summary>
		private UserRecord AddPerson(OURecord ou, UserData data)
		{
			string password = data.Password != null ? data.Password : data.EPassword != null ? Util.SimpleDecrypt(data.EPassword, Util.USERPWD_KEY) : "";
			bool first = ou.Type == OURecord.SITE && !HasPeople(ou);
			UserRecord user = store.AddUser(ou, data);
			if (ou.Type != OURecord.SITE)
				return user;
			MinonexServiceBackend agent = new MinonexServiceBackend();
			try
			{
				if (first)
				{
					agent.CreateGroup("Allusers@" + ou.Data.ShortName, "All users of " + ou.Name);
					agent.CreateGroup("Admins@" + ou.Data.ShortName, "Administrators of " + ou.Name);
				}
				agent.CreateUser(data.UserName, password, data.FullName == null ? "" : data.FullName, ACCOUNT_FLAGS);
				agent.AddUserToGroup(data.UserName, "Allusers@" + ou.Data.ShortName);
				if (data.IsAdmin)
					agent.AddUserToGroup(data.UserName, "Admins@" + ou.Data.ShortName);
			}
			catch (Exception)
			{
				store.Users.Remove(user);
				RemoveAccount(user);
				if (first)
					RemoveSiteGroups(ou);
				throw;
			}
			return user;
		}

		private bool HasPeople(OURecord ou)
		{
			foreach (UserRecord user in store.Users)
			{
				if (user.OU == ou)
					return true;
			}
			return false;
		}

		/// <summary>Removes a site person's Windows account (one that is not there is passed over).</summary>
		private void RemoveAccount(UserRecord user)
		{
			if (user.OU.Type != OURecord.SITE)
				return;
			try
			{
				new MinonexServiceBackend().DeleteUser(user.Data.UserName);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>Removes a site's groups once its people are gone (ones that are not there are passed over).</summary>
		private void RemoveSiteGroups(OURecord ou)
		{
			MinonexServiceBackend agent = new MinonexServiceBackend();
			foreach (string group in new string[] { "Allusers@", "Admins@" })
			{
				try
				{
					agent.DeleteGroup(group + ou.Data.ShortName);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>Gives a site person's Windows account its new password.</summary>
		private void SetAccountPassword(UserRecord user, string password)
		{
			if (user.OU.Type != OURecord.SITE)
				return;
			DirectoryEntry account = new DirectoryEntry("WinNT://" + Environment.MachineName + "/" + user.Data.UserName);
			account.Invoke("SetPassword", new object[] { password });
			account.CommitChanges();
		}
	}
}
