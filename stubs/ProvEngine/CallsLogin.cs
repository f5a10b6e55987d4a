// Part of the stand-in for the provisioning engine: the login and the licence. The licence methods always
// refuse: the stand-in holds no licence and makes none.
using System;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	public partial class EngineCalls
	{
		public LoginInfo VerifyLogin()
		{
			return caller.Info;
		}

		public LoginInfo Login()
		{
			return caller.Info;
		}

		public void ValidateLicense()
		{
			throw new LicenseValidationException();
		}

		public void SetLicenseInformation(string licenseFile)
		{
			throw new LicenseInvalidException("the license server refuses every license");
		}

		public LicenseData GetLicenseInformation()
		{
			throw new LicenseDataUnavailableException();
		}

		/// <summary>Whether the queued operation "queue:TransactionID" has ended.</summary>
		public bool CheckCompletion(string operationId)
		{
			string transaction = operationId.Substring(operationId.IndexOf(':') + 1);
			foreach (ActionLogEntryData entry in store.ActionLog)
			{
				if (entry.TransactionID == transaction && entry.ParentID == null)
					return entry.EndTime.Year != 1;
			}
			throw new DBNoMatchException();
		}

		private void RequireAdmin()
		{
			if (caller.AsUser != null)
				throw new CannotAccessServicesException();
		}

		private void RequireProvider()
		{
			if (!caller.IsProvider)
				throw new CannotAccessServicesException();
		}

		private void RequireIsp()
		{
			if (!caller.IsIsp)
				throw new CannotAccessServicesException();
		}
	}
}
