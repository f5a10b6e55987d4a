/*
 * Turns one command-line XML request about a site's user into calls on the provisioning engine.
 * Each public operation first reads the properties it needs from the XML through Required, so a
 * missing or empty property stops it with MissingPropertyException before any backend contact. It
 * then logs in with the tool's own credentials (Operation.UserName and UserPass) and calls the
 * engine. Updating reads the stored user and overlays only the fields the XML gives, while getting
 * info prints a fixed set of fields. Export and Import always throw UsageException.
 */
using System;
using System.Collections;
using LanmeFen.WVH;
using Minonex.Client;
using Minonex.WVH;

namespace Minonex.WinPro.CLI
{
	/// <summary>
	/// The command-line tools' "user": a user of a site. To add or update one, the XML's
	/// generalinfo holds the user's properties (OUName, the site's short name; UserName,
	/// Password, FullName, Email, Phone...); to get its info or delete it, the root holds
	/// its UserName. Users are not exported or imported.
	/// </summary>
	public class UserObject : IObjectOperations
	{
		public UserObject()
		{
		}

		public void Provision(EXMLNode root)
		{
			LocalLog.Log("Inside Provision");
			createUser(root);
			LocalLog.Log("user created");
		}

		public void Destroy(EXMLNode root)
		{
			deleteUser(root);
			LocalLog.Log("user deleted");
		}

		public void UpdateItems(EXMLNode root)
		{
			updateUser(root);
			LocalLog.Log("user updated");
		}

		public void GetInfo(EXMLNode root)
		{
			getInfoUser(root);
		}

		public void Export(EXMLNode root)
		{
			throw new UsageException();
		}

		public void Import(EXMLNode root)
		{
			throw new UsageException();
		}

		public void createUser(EXMLNode root)
		{
			EXMLNode gen_data = root.GetElement("generalinfo");
			UserData user = new UserData(gen_data);
			// OUName becomes the user's site key, while UserName and Password are checked for
			// presence only and their values are not read here.
			user.OUID = new OUKey(Required(gen_data, "OUName"));
			Required(gen_data, "UserName");
			Required(gen_data, "Password");
			// Set after the XML is read, so a new user is always created enabled, whatever the XML
			// holds.
			user.Enabled = true;

			UserInfo info = new UserInfo();
			info.User = user;
			info.Services = new VirtualServiceUserInfo[0];
			Backend.LogIn(Operation.UserName, Operation.UserPass);
			LocalLog.Log("login done");
			Backend.ProvEngine.AddUser(info);
		}

		public void deleteUser(EXMLNode root)
		{
			string username = Required(root, "UserName");
			Backend.LogIn(Operation.UserName, Operation.UserPass);
			LocalLog.Log("login done");
			Backend.ProvEngine.DeleteUser(new UserKey(username), true);
		}

		public void getInfoUser(EXMLNode root)
		{
			string username = Required(root, "UserName");
			Backend.LogIn(Operation.UserName, Operation.UserPass);
			LocalLog.Log("login done");
			UserData user = Backend.ProvEngine.GetUserInfo(new UserKey(username)).User;

			Hashtable ht = new Hashtable();
			ht.Add("username", user.UserName);
			ht.Add("site", user.OUName);
			ht.Add("fullname", user.FullName);
			ht.Add("email", user.Email);
			ht.Add("phone", user.Phone);
			ht.Add("enabled", user.Enabled);
			Console.WriteLine("*********general User Info**********");
			Operation.writeOutPut(ht);
		}

		/// <summary>Sets the properties the XML gives (a new Password among them); the others stay.</summary>
		public void updateUser(EXMLNode root)
		{
			EXMLNode gen_data = root.GetElement("generalinfo");
			// Checked before logging in, so a request without a UserName never reaches the engine.
			string username = Required(gen_data, "UserName");
			UserData given = new UserData(gen_data);
			Backend.LogIn(Operation.UserName, Operation.UserPass);
			LocalLog.Log("login done");

			// Starting from the stored user keeps every field the XML leaves null: XML giving only
			// Email changes Email alone.
			UserData user = Backend.ProvEngine.GetUserInfo(new UserKey(username)).User;
			if (given.FullName != null)
				user.FullName = given.FullName;
			if (given.FirstName != null)
				user.FirstName = given.FirstName;
			if (given.LastName != null)
				user.LastName = given.LastName;
			if (given.Email != null)
				user.Email = given.Email;
			if (given.Phone != null)
				user.Phone = given.Phone;
			if (given.Password != null)
				user.Password = given.Password;
			Backend.ProvEngine.SetUserData(user, null);
		}

		private static string Required(EXMLNode node, string propertyname)
		{
			string value = Operation.GetPropertyValue(node, propertyname);
			// An empty value counts as missing, the same as an absent property.
			if (value == null || value == "")
			{
				LocalLog.Log(String.Format("Could not obtain value for {0}.", propertyname));
				throw new MissingPropertyException();
			}
			return value;
		}
	}
}
