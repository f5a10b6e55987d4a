// Part of the stand-in for the provisioning engine: a site's users, and the administrators of the caller's
// own organization.
using System;
using System.Collections;
using LanmeFen.DataBase;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	public partial class EngineCalls
	{
		/// <summary>The user a key names, if the caller may see it: itself, or one under its organization.</summary>
		private UserRecord ResolveUser(UserKey key)
		{
			UserRecord user = null;
			if (key != null && key.ID != 0)
				user = store.FindUser(key.ID);
			else if (key != null && key.Name != null)
				user = store.FindUser(key.Name);
			if (user == null || !user.OU.IsWithin(caller.OU)
				|| (caller.AsUser != null && caller.AsUser != user))
				throw new DBNoMatchException();
			return user;
		}

		private UserInfo UserInfoOf(UserRecord user)
		{
			UserInfo info = new UserInfo();
			info.User = user.Data;
			info.Services = (VirtualServiceUserInfo[]) user.Services.ToArray(typeof(VirtualServiceUserInfo));
			// the user's components across its services
			ArrayList options = new ArrayList();
			foreach (VirtualServiceUserInfo service in user.Services)
			{
				if (service.Components != null)
					options.AddRange(service.Components);
			}
			info.ServiceOptions = (VirtualServiceComponentUserData[]) options.ToArray(typeof(VirtualServiceComponentUserData));
			return info;
		}

		private static object UserDataOf(object item)
		{
			return ((UserRecord) item).Data;
		}

		private UserInfoList UserListOf(ArrayList users, SearchObject search)
		{
			Query query = Query.Run(users, search, new Query.RowOf(UserDataOf));
			UserInfoList list = new UserInfoList();
			ArrayList infos = new ArrayList();
			foreach (UserRecord user in query.Page)
				infos.Add(UserInfoOf(user));
			list.users = (UserInfo[]) infos.ToArray(typeof(UserInfo));
			list.totalcount = query.Total;
			return list;
		}

		private void CopyDetails(UserData from, UserData to)
		{
			to.FullName = from.FullName;
			to.FirstName = from.FirstName;
			to.MiddleName = from.MiddleName;
			to.LastName = from.LastName;
			to.Email = from.Email == null ? "" : from.Email;
			to.Phone = from.Phone;
			to.Company = from.Company;
			to.Department = from.Department;
			to.Office = from.Office;
			to.Street = from.Street;
			to.City = from.City;
			to.State = from.State;
			to.Zip = from.Zip;
			to.POBox = from.POBox;
			to.Country = from.Country;
			to.Description = from.Description;
			to.UserDetails = from.UserDetails;
		}

		/// <summary>Sets a new password; the user itself must give its old one.</summary>
		private void ChangePassword(UserRecord user, string oldPassword, string newPassword)
		{
			if (newPassword == null || newPassword == "")
				return;
			if ((caller.Login == user || caller.AsUser == user) && user.Data.EPassword != Store.Encrypt(oldPassword))
				throw new InvalidOldPasswordException();
			user.Data.EPassword = Store.Encrypt(newPassword);
			SetAccountPassword(user, newPassword);
		}

		// ---- a site's users ----

		/// <summary>Adds a user to the site; the services it is given are completed and provisioned as UserAddServices does, and if that fails the user is not added.</summary>
		public UserKey AddUser(UserInfo userInfo)
		{
			RequireAdmin();
			OURecord site = caller.OU.Type == OURecord.SITE ? caller.OU : Resolve(userInfo.User.OUID, OURecord.SITE);
			UserData data = userInfo.User;
			if (data.UserName == null || data.UserName.Trim() == "")
				throw new ValidationRequiredButEmptyException();
			if (store.FindUser(data.UserName) != null)
				throw new DuplicateUserNameException();
			data.Role = data.IsAdmin ? UserRole.Admin : UserRole.User;
			UserRecord user = AddPerson(site, data);
			Step("AddUser " + data.UserName);
			if (userInfo.Services != null && userInfo.Services.Length > 0)
			{
				try
				{
					UserAddServices(data.UserID, userInfo.Services);
				}
				catch (Exception)
				{
					store.Users.Remove(user);
					RemoveAccount(user);
					throw;
				}
			}
			return data.UserID;
		}

		/// <summary>
		/// Adds the users of an import file to a site, one a line: user name, password, full name and
		/// e-mail address, separated by commas (the last two may be left out; blank lines are skipped).
		/// The whole file is checked first: a line without a name or password, or with a name that is
		/// taken (or given twice), adds none of them.
		/// </summary>
		public void ImportUsers(string[] users, OUKey oukey)
		{
			RequireAdmin();
			OURecord site = caller.OU.Type == OURecord.SITE ? caller.OU : Resolve(oukey, OURecord.SITE);
			ArrayList lines = new ArrayList();
			Hashtable names = new Hashtable();
			foreach (string line in users)
			{
				if (line == null || line.Trim() == "")
					continue;
				string[] fields = line.Split(',');
				for (int i = 0; i < fields.Length; i++)
					fields[i] = fields[i].Trim();
				if (fields.Length < 2 || fields[0] == "" || fields[1] == "")
					throw new ValidationRequiredButEmptyException();
				string name = fields[0].ToLower();
				if (names.Contains(name) || store.FindUser(fields[0]) != null)
					throw new DuplicateUserNameException();
				names[name] = name;
				lines.Add(fields);
			}
			foreach (string[] fields in lines)
			{
				UserData data = new UserData();
				data.UserName = fields[0];
				data.Password = fields[1];
				data.FullName = fields.Length > 2 ? fields[2] : null;
				data.Email = fields.Length > 3 ? fields[3] : null;
				data.Enabled = true;
				data.Role = UserRole.User;
				AddPerson(site, data);
				Step("ImportUsers " + data.UserName);
			}
		}

		public UserInfo GetUserInfo(UserKey userKey)
		{
			return UserInfoOf(ResolveUser(userKey));
		}

		public UserInfoList GetUserInfoList(SearchObject search, bool fullDetail)
		{
			RequireAdmin();
			ArrayList users = new ArrayList();
			foreach (UserRecord user in store.Users)
			{
				if (user.OU.Type == OURecord.SITE && user.OU.IsWithin(caller.OU))
					users.Add(user);
			}
			return UserListOf(users, search);
		}

		public void SetUserData(UserData userData, string oldpassword)
		{
			UserRecord user = ResolveUser(userData.UserID != null ? userData.UserID : new UserKey(userData.UserName));
			ChangePassword(user, oldpassword, userData.Password);
			CopyDetails(userData, user.Data);
			if (caller.AsUser == null)
				user.Data.Enabled = userData.Enabled;
		}

		public void ChangeUserPassword(UserKey userKey, string oldPassword, string newPassword)
		{
			ChangePassword(ResolveUser(userKey), oldPassword, newPassword);
		}

		public void DeleteUser(UserKey userKey, bool forced)
		{
			RequireAdmin();
			UserRecord user = ResolveUser(userKey);
			if (String.Compare(user.Data.UserName, user.OU.Data.AdminUserName, true) == 0 || user == caller.Login)
				throw new FailedByRequestException("DeleteUser");
			// the user's plug-ins are destroyed first (a forced delete goes on past their failures)
			if (user.Services.Count > 0)
			{
				SitePlugins plugins = LoadSite(user.OU);
				foreach (VirtualServiceUserInfo info in user.Services)
				{
					if (info.User == null)
						continue;
					try
					{
						UserVerb(plugins, user, info, "Destroy");
					}
					catch (Exception)
					{
						if (!forced)
							throw;
					}
				}
			}
			store.Users.Remove(user);
			RemoveAccount(user);
			Step("DeleteUser " + user.Data.UserName);
		}

		public void SuspendUser(UserKey userKey)
		{
			RequireAdmin();
			ResolveUser(userKey).Data.Enabled = false;
		}

		public void ResumeUser(UserKey userKey)
		{
			RequireAdmin();
			ResolveUser(userKey).Data.Enabled = true;
		}

		// ---- the administrators of the caller's organization ----

		private UserRecord ResolveAdmin(UserKey key)
		{
			UserRecord user = ResolveUser(key);
			if (user.OU != caller.OU || !user.Data.IsAdmin)
				throw new DBNoMatchException();
			return user;
		}

		public UserInfoList GetAdminUserList(SearchObject search, bool fullDetails)
		{
			RequireAdmin();
			ArrayList admins = new ArrayList();
			foreach (UserRecord user in store.Users)
			{
				if (user.OU == caller.OU && user.Data.IsAdmin)
					admins.Add(user);
			}
			return UserListOf(admins, search);
		}

		public UserInfo GetAdminUserInfo(UserKey adminKey)
		{
			RequireAdmin();
			return UserInfoOf(ResolveAdmin(adminKey));
		}

		public void AddAdminUser(UserInfo info)
		{
			RequireAdmin();
			UserData data = info.User;
			if (data.UserName == null || data.UserName.Trim() == "")
				throw new ValidationRequiredButEmptyException();
			if (store.FindUser(data.UserName) != null)
				throw new DuplicateUserNameException();
			data.IsAdmin = true;
			data.Role = UserRole.Admin;
			UserRecord user = AddPerson(caller.OU, data);
			if (caller.OU == caller.Login.OU)
				user.Roles = caller.Login.Roles;
		}

		public void SetAdminUserData(UserData data, string oldpassword)
		{
			RequireAdmin();
			UserRecord user = ResolveAdmin(data.UserID != null ? data.UserID : new UserKey(data.UserName));
			ChangePassword(user, oldpassword, data.Password);
			CopyDetails(data, user.Data);
			user.Data.Role = data.Role;
		}

		public void DeleteAdminUser(UserKey adminKey)
		{
			RequireAdmin();
			UserRecord user = ResolveAdmin(adminKey);
			if (user == caller.Login || String.Compare(user.Data.UserName, caller.OU.Data.AdminUserName, true) == 0)
				throw new FailedByRequestException("DeleteAdminUser");
			store.Users.Remove(user);
		}
	}
}
