// Stand-in for the provisioning engine, the COM+ service Minonex.ProvEngine.WWP.MinonexProvEngineService
// (not in the tree: a server over SQL Server that commands the managed machines). It serves Invoke_2 over
// .NET remoting: each call names its login, the child it works on, the method and its arguments.
using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	public class MinonexProvEngineService : MarshalByRefObject, IProvEngineService
	{
		private Store m_Store;

		public MinonexProvEngineService(Store store)
		{
			m_Store = store;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Checks the login, then runs the method by name as that login. Errors go
		/// back as SDPException with the original exception's details.
		/// </summary>
		public object Invoke_2(string user, string password, string childName, Guid actionId, string method, object[] args)
		{
			try
			{
				lock (m_Store)
				{
					if (method == "CheckIfAlive")
						return "alive";
					Caller caller = Caller.Authenticate(m_Store, user, password, childName);
					if (method.StartsWith("Async"))
						return EngineCalls.Queue(m_Store, caller, method.Substring(5), args);
					return new EngineCalls(m_Store, caller).Run(method, args);
				}
			}
			catch (Exception e)
			{
				throw Fault(e);
			}
		}

		public static SDPException Fault(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			return new SDPException(SDPException.Wrap(e).ExcDetails);
		}
	}

	/// <summary>
	/// Who a call runs as: the login, the organization it works on (its own, or
	/// the reseller or site it dived into) and, after a dive-in as a user, that user.
	/// </summary>
	public class Caller
	{
		public UserRecord Login;
		public OURecord OU;
		public UserRecord AsUser;
		public LoginInfo Info;

		public static Caller Authenticate(Store store, string user, string password, string childName)
		{
			UserRecord login = user == null ? null : store.FindUser(user);
			if (login == null || login.Data.EPassword != Store.Encrypt(password))
				throw new BadUserPasswordLoginException();
			if (!login.Data.Enabled)
				throw new UserLoginDisabledException();
			if (login.OU.Data.IsSuspended)
				throw new OrganizationLoginDisabledException();

			Caller caller = new Caller();
			caller.Login = login;
			caller.OU = login.OU;
			if (!login.Data.IsAdmin)
				caller.AsUser = login;
			if (childName != null && childName != "")
			{
				OURecord ou = store.FindOU(childName);
				UserRecord child = store.FindUser(childName);
				if (caller.AsUser == null && ou != null && ou != login.OU && ou.IsWithin(login.OU))
				{
					caller.OU = ou;
				}
				else if (caller.AsUser == null && child != null && child.OU.IsWithin(login.OU) && child != login)
				{
					caller.OU = child.OU;
					caller.AsUser = child;
				}
				else
				{
					throw new CannotAccessServicesException();
				}
			}

			LoginRole role;
			string name;
			if (caller.AsUser != null)
			{
				role = LoginRole.UserAdmin;
				name = caller.AsUser.Data.UserName;
			}
			else
			{
				// the ISP's systems administrators (Systems without Administrator among their roles) log in as Systems
				if (caller.OU.Type == OURecord.ISP && caller.OU == login.OU
					&& (login.Roles & (SecondaryLoginRole.Systems | SecondaryLoginRole.Administrator)) == SecondaryLoginRole.Systems)
					role = LoginRole.Systems;
				else if (caller.OU.Type == OURecord.ISP)
					role = LoginRole.ISPAdmin;
				else if (caller.OU.Type == OURecord.RESELLER)
					role = LoginRole.ResellerAdmin;
				else
					role = LoginRole.SiteAdmin;
				name = caller.OU == login.OU ? login.Data.UserName : caller.OU.Data.AdminUserName;
			}
			caller.Info = new LoginInfo(name, role, caller.OU == login.OU && caller.AsUser == null ? login.Roles : SecondaryLoginRole.None);
			return caller;
		}

		public bool IsIsp
		{
			get { return AsUser == null && OU.Type == OURecord.ISP; }
		}

		/// <summary>An administrator of the ISP or of a reseller.</summary>
		public bool IsProvider
		{
			get { return AsUser == null && OU.Type != OURecord.SITE; }
		}
	}

	/// <summary>
	/// The engine's methods, each under the name callers invoke it by, run as one caller.
	/// </summary>
	public partial class EngineCalls
	{
		private Store store;
		private Caller caller;
		private ActionLogEntryData action;

		public EngineCalls(Store store, Caller caller)
		{
			this.store = store;
			this.caller = caller;
		}

		/// <summary>
		/// Runs the named method. Methods that change records are written to the
		/// action log, with the error if they fail.
		/// </summary>
		public object Run(string method, object[] args)
		{
			MethodInfo target = Find(method, args == null ? 0 : args.Length);
			bool logged = action != null || !(method.StartsWith("Get") || method.StartsWith("List") || method.StartsWith("Read")
				|| method.StartsWith("Download") || method.StartsWith("Verify") || method == "CheckCompletion");
			if (logged && action == null)
				action = NewEntry(method, null, null);
			try
			{
				object result = target.Invoke(this, args);
				if (logged)
					End(action, null);
				return result;
			}
			catch (TargetInvocationException e)
			{
				if (logged)
					End(action, e.InnerException);
				throw e.InnerException;
			}
		}

		private MethodInfo Find(string method, int count)
		{
			foreach (MethodInfo candidate in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (candidate.Name == method && candidate.GetParameters().Length == count)
					return candidate;
			}
			throw new InternalErrorException("The engine stand-in does not serve " + method);
		}

		/// <summary>
		/// Runs the method in the background under a new transaction and returns
		/// the operation id "queue:TransactionID" that the status page polls.
		/// </summary>
		public static string Queue(Store store, Caller caller, string method, object[] args)
		{
			EngineCalls calls = new EngineCalls(store, caller);
			string transaction = Guid.NewGuid().ToString();
			calls.action = calls.NewEntry(method, transaction, null);
			Thread worker = new Thread(new ThreadStart(calls.RunQueued));
			calls.queuedMethod = method;
			calls.queuedArgs = args;
			worker.IsBackground = true;
			worker.Start();
			return "default:" + transaction;
		}

		private string queuedMethod;
		private object[] queuedArgs;

		private void RunQueued()
		{
			lock (store)
			{
				try
				{
					Run(queuedMethod, queuedArgs);
				}
				catch (Exception)
				{
				}
			}
		}

		private ActionLogEntryData NewEntry(string description, string transaction, ActionLogEntryData parent)
		{
			ActionLogEntryData entry = new ActionLogEntryData();
			entry.ID = new ActionLogEntryKey(store.NextId());
			entry.ParentID = parent == null ? null : parent.ID;
			entry.TransactionID = transaction != null ? transaction : (parent != null ? parent.TransactionID : Guid.NewGuid().ToString());
			entry.UserName = caller.Login.Data.UserName;
			entry.Description = description;
			entry.StartTime = DateTime.Now;
			entry.LogLevel = (int) LanmeFen.Backend.LogLevel.Info;
			store.ActionLog.Add(entry);
			return entry;
		}

		private static void End(ActionLogEntryData entry, Exception error)
		{
			if (error != null)
			{
				entry.LogLevel = (int) LanmeFen.Backend.LogLevel.Error;
				entry.Exception = MinonexFormatter.Serialize(MinonexProvEngineService.Fault(error).ExcDetails);
			}
			entry.EndTime = DateTime.Now;
		}

		/// <summary>Logs one step of the running action.</summary>
		private void Step(string description)
		{
			if (action != null)
				End(NewEntry(description, null, action), null);
		}
	}
}
