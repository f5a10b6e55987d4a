// Stand-in for SQL Server (service MSSQLSERVER): the logins (master's syslogins) and each database's users with
// their grants (sysusers), as the system procedures the tree calls keep them. A SQL Server login (sp_addlogin)
// has a password, kept as its hash; a Windows login (sp_grantlogin, sp_denylogin) a DOMAIN\user name and no
// password, and sp_denylogin denies it the server. Refused as SQL Server refuses: a login or user that is there
// already, a missing one, a Windows login without its domain.
using System;
using Mono.Data.Sqlite;

namespace Minonex.Stubs.SqlServer
{
	internal class Catalog
	{
		private Session m_Session;

		public Catalog(Session session)
		{
			m_Session = session;
		}

		private static SqliteConnection Master
		{
			get { return Server.Master; }
		}

		private static bool Exists(string login)
		{
			return Sql.Scalar(Master, "SELECT name FROM syslogins WHERE name = @n", "@n", login) != null;
		}

		/// <summary>sp_addlogin: a SQL Server login with its password.</summary>
		public void AddLogin(string login, string password)
		{
			if (Exists(login))
				throw new SqlError(15025, "The server principal '" + login + "' already exists.");
			Sql.Raw(Master, "INSERT INTO syslogins VALUES (@n, @p, 0, 0, 1, datetime('now', 'localtime'))", "@n", login, "@p", Sql.Hash(password));
		}

		/// <summary>sp_grantlogin and sp_denylogin: a Windows user's login, made when missing, allowed or denied the server.</summary>
		public void WindowsLogin(string login, bool deny)
		{
			if (login == null || login.IndexOf('\\') <= 0)
				throw new SqlError(15407, "'" + login + "' is not a valid Windows NT name. Give the complete name: <domain\\username>.");
			// The name is not looked up in Windows here, unlike SQL Server, which refuses an
			// account it cannot find.
			if (!Exists(login))
				Sql.Raw(Master, "INSERT INTO syslogins VALUES (@n, NULL, 1, 0, 1, datetime('now', 'localtime'))", "@n", login);
			Sql.Raw(Master, "UPDATE syslogins SET denylogin = @d, hasaccess = @a WHERE name = @n", "@d", deny ? 1 : 0, "@a", deny ? 0 : 1, "@n", login);
		}

		/// <summary>sp_droplogin (a SQL Server login) and sp_revokelogin (a Windows one).</summary>
		public void DropLogin(string login, bool windows)
		{
			if (windows && (login == null || login.IndexOf('\\') <= 0))
				throw new SqlError(15407, "'" + login + "' is not a valid Windows NT name. Give the complete name: <domain\\username>.");
			// Database users mapped to the login stay; SQL Server's sp_droplogin refuses such a
			// login.
			if (Sql.Raw(Master, "DELETE FROM syslogins WHERE name = @n", "@n", login) == 0)
				throw new SqlError(15151, "Cannot drop the login '" + login + "', because it does not exist or you do not have permission.");
		}

		/// <summary>sp_password: a SQL Server login's new password.</summary>
		public void Password(string login, string password)
		{
			if (Sql.Raw(Master, "UPDATE syslogins SET password = @p WHERE name = @n AND isntname = 0", "@p", Sql.Hash(password), "@n", login) == 0)
				throw new SqlError(15151, "Cannot alter the login '" + login + "', because it does not exist or you do not have permission.");
		}

		/// <summary>sp_grantdbaccess: the login's user in the current database (by the login's name unless named).</summary>
		public void GrantDbAccess(string login, string user)
		{
			if (!Exists(login))
				throw new SqlError(15007, "'" + login + "' is not a valid login or you do not have permission.");
			if (user == null)
				user = login;
			if (Sql.Scalar(m_Session.Db, "SELECT name FROM main.sysusers WHERE name = @n", "@n", user) != null)
				throw new SqlError(15023, "User, group, or role '" + user + "' already exists in the current database.");
			Sql.Raw(m_Session.Db, "INSERT INTO main.sysusers (name, loginname) VALUES (@n, @l)", "@n", user, "@l", login);
		}

		/// <summary>sp_revokedbaccess: the user leaves the current database.</summary>
		public void RevokeDbAccess(string user)
		{
			if (Sql.Raw(m_Session.Db, "DELETE FROM main.sysusers WHERE name = @n", "@n", user) == 0)
				throw new SqlError(15008, "User '" + user + "' does not exist in the current database.");
		}
	}
}
