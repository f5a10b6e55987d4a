/*
 * Accepts pasted license text and installs it during login. RenderForm shows an UpdateLicenseForm
 * whose save command branches on Session["CheckCounter"]. "Frontend", set by the login page on a
 * first login, writes, checks and validates the license locally and then clears the first-login
 * registry flag. "Provengine" hands the text to the current provisioning engine. Local checks run
 * an external licensing executable through FrontendExecuteCommand and parse its key=value output
 * into hashtables. The static path fields are rebuilt from the registry install path in appliance
 * mode and are shared by every request.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.UI.Login;
using LanmeFen.UI.I18N;
using Minonex.CP.Lib;
using Minonex.CP.services;
using Minonex.CP.ispadmin.appliance;
using Minonex.CP.login;
using Microsoft.Win32;
using Minonex.WVH;

namespace Minonex.CP.login {
	public class LicenseForm : LanmeFen.UI.BaseWebForm {
		
		//declare a string containing the path to license.enc file here for Frontend Licensing......
		private static string LicenseDir;
		/// <summary>
		/// LicenseFilePath, LicenseBinaryPath and LicenseDir end up wrapped in double quotes so
		/// they can go on a command line. LicenseFilePathCopy keeps the bare path for File.Copy.
		/// All four are static, so each request sees the last values written by any request.
		/// </summary>
		private static string LicenseFilePath;
		private static string LicenseBinaryPath;
		private static string LicenseFilePathCopy;
		
		private Minonex.CP.ispadmin.appliance.UpdateLicenseForm m_licenseform;

		public LicenseForm() {
			CssFiles.Add(GetApplicationPath() + "/brandingFiles/isp/isp_standard.css");
			CssFiles.Add(Globals.CssPath + "/styles/blue/styles.css");
		}

		private void Page_Load(object sender, System.EventArgs e) {
			
		}

		public override void RenderForm() {
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();

			m_licenseform = new Minonex.CP.ispadmin.appliance.UpdateLicenseForm();
			m_licenseform.Mode = FormTableMode.ADD;
			m_licenseform.Command+= new CommandEventHandler(OnClick);
			m_licenseform.Title = _("MSGID_35DE17E6"); //"License Information"

			Panel pnl = new Panel();			

			pnl.Controls.Add(new LanmeFen.UI.BackendMsgSummary());

			html+= pnl;

			html+= m_licenseform;
			SetHtml(html);
		}

		private void OnClick(object sender, CommandEventArgs e) {
			switch (e.CommandName) {
				case "save":
					try {
						// When page validation fails, nothing is saved and no redirect happens.
						if (this.Page.IsValid) {
							Hashtable hash = m_licenseform.GetData();
							string licensedata = (string)hash["license"];
							// Session["CheckCounter"] is set by the login page; if it is missing,
							// ToString throws and the catch below reports the error.
							if(this.Session["CheckCounter"].ToString() == "Frontend")
							{
								// The order matters. The text is checked and copied into place
								// first, then validated from its installed location, and only then
								// is the first-login flag cleared. A failure at either earlier
								// step leaves the flag set.
								FrontendSetLicenseInformation(licensedata);
								
								// must validate the license
								FrontendValidateLicense();
								// update the first login information into the database.
								FrontendUpdateFirstLoginInfo();
							}
							if(this.Session["CheckCounter"].ToString() == "Provengine")
							{
								// Office Install or DevEnv
								IProvEngine proventry = ConnectionManager.CurrentProvEngine() as IProvEngine;
								proventry.SetLicenseInformation(licensedata);
							}
							// Passing false avoids aborting the thread inside this try block,
							// where the abort would otherwise be caught as an error.
							Context.Response.Redirect("login.aspx" , false);
						}
					}
					catch (Exception ex) {
						SetErrorMessage(_("MSGID_72FD3E7"), ex);
					}
					break;

				case "cancel":
					Context.Response.Redirect("login.aspx");
					break;
			}
		}
		private void FrontendUpdateFirstLoginInfo()
		{
			RegistryKey pKey = null;
			try
			{
				// The key is opened writable so the flag can be reset. A missing key gives null,
				// and the resulting exception is swallowed by the catch, leaving the registry
				// unchanged.
				pKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Minonex\WEBppliance",true);
				string flogin = (string)pKey.GetValue("FirstLogin");
				if(flogin == "1")
				{
					pKey.SetValue("FirstLogin" , "0");
				}
				pKey.Close();
				pKey = null;
			}
			catch
			{
				if(pKey != null)
					pKey.Close();
			}
		}

		public LicenseData FrontendGetLicenseInformation()
		{
			LicenseData data = new LicenseData();
			
			// Get License Data
			
			Hashtable htigetData = new Hashtable();
			Hashtable htigetExpiry = new Hashtable();

			try
			{
				// Both queries use LicenseFilePath as it stands at this point; any failure is
				// turned into LicenseDataUnavailableException.
				htigetData = _FrontendgetLicenseData(LicenseFilePath);
				htigetExpiry = _FrontendgetExpiry(LicenseFilePath);
			}
			catch 
			{
				// license file may not be there yet
				throw new LicenseDataUnavailableException();
			}
			
			data.ActivationDate = (string)htigetExpiry["activated_on"];
			data.ExpiryDate = (string)htigetExpiry["expires_on"];
			data.Version = (string)htigetData["version"];
			data.OrganizationCount = (string)htigetData["domain"];
			// Check Version and Display "Registered License"
			if((string)htigetData["lifetime"] == "0") 
			{
				data.LicenseType = "Registered License";
				data.DaysRemaining = "Never Expires";
			}
			else
			{
				data.LicenseType = "Evaluation License";
				data.DaysRemaining = (string)htigetExpiry["days_remaining"];
			}
			return data;
		}
		
		public void FrontendSetLicenseInformation(string licensefile)
		{
			// Outside appliance mode this method does nothing, so the text is accepted without a
			// local check.
			if (Constants.APPLIANCE_MODE == true)
			{
				// The text goes to a temp file first so the executable can check it before the
				// installed license.enc is touched. Only a valid license is copied over the
				// installed file (overwriting it), and only then is the temp file deleted.
				string tempfile = Path.GetTempFileName();
				StreamWriter sw = new StreamWriter(tempfile);
				sw.Write(licensefile);
				sw.Close();

				Hashtable htLicenseData = new Hashtable();
				try
				{
					htLicenseData = _FrontendgetLicenseData(tempfile);
				}
				catch 
				{
					// license.enc may have corrupted data
					throw new LicenseValidationException();
				}

				string reason;
				bool isLicValid = _FrontendisLicenseValid(htLicenseData, out reason);
				if(isLicValid)
				{
					File.Copy(tempfile,LicenseFilePathCopy,true);
					File.Delete(tempfile);
				}
				else
					throw new LicenseInvalidException(reason);
			}
		}
		
		public void FrontendValidateLicense()
		{
			if(Constants.APPLIANCE_MODE == true){
				bool isLicenseValid = false;
				string reason;

				// The registry InstallPath fixes the license folder. For example, an install path
				// of C:\P gives LicenseFilePathCopy C:\P\winlicensing\license.enc and
				// LicenseFilePath "C:\P\winlicensing\license.enc" including the quotes.
				RegistryKey rkey= Registry.LocalMachine.OpenSubKey(Constants.SDPKEY, false);
				String parentPath = (String) rkey.GetValue("InstallPath");
				rkey.Close();

				LicenseDir			= parentPath + @"\winlicensing";				
				LicenseFilePathCopy = LicenseDir + @"\license.enc";
				LicenseFilePath		= "\"" + LicenseDir+ @"\license.enc" + "\"";
				LicenseBinaryPath	= "\"" + LicenseDir+ @"\ensimlicensing.exe" + "\"";
				LicenseDir			= "\""+ LicenseDir+ "\"";
				
				Hashtable htLicenseData = new Hashtable();
				
				try
				{
					htLicenseData = _FrontendgetLicenseData(LicenseFilePath);
				}
				catch
				{
					throw new LicenseDataUnavailableException();
				}
				
				isLicenseValid = _FrontendisLicenseValid(htLicenseData, out reason);
				if(!isLicenseValid)
					throw new LicenseInvalidException(reason);
			}
		}

		private bool _FrontendisLicenseValid(Hashtable licensedata, out string reason)
		{
			// Each failing check overwrites this default reason; callers read the reason only when
			// false is returned.
			reason = _("MSGID_10CFA441"); //"No License File Found"
			
			// lifetime = -1 implies it is the server key; we do not allow it
			if(licensedata["lifetime"].ToString() == "-1")
			{
				reason = _("MSGID_443F9C8"); //Server License is not allowed.
				return false;
			}
			
			//check the product
			if(licensedata["product"].ToString() != "minonex pro for windows")
			{
				reason = _("MSGID_2199B1FF"); //Not a Valid License. Please provide valid license.
				return false;
			}
			
			//check if the version is 4
			if(!licensedata["version"].ToString().StartsWith("4"))
			{
				reason = _("MSGID_12E5C14F"); //Invalid License Version. Please contact Minonex.
				return false;
			}
			 
			//check the organization count
			string orgCount = licensedata["domain"].ToString();
			// A domain count other than "0" must parse as an Int32. A value such as "abc" makes
			// Convert.ToInt32 throw FormatException, which reaches the caller instead of producing
			// a reason.
			if(orgCount != "0")
				Convert.ToInt32(orgCount);

			return true;
		}
		
		private Hashtable _FrontendgetLicenseData(string LicenseFileName)
		{
			// In appliance mode the shared paths are rebuilt here as well, so the executable and
			// its -h folder are current for the two runs below.
			if (Constants.APPLIANCE_MODE == true)
			{
				RegistryKey rkey= Registry.LocalMachine.OpenSubKey(Constants.SDPKEY, false);
				String parentPath = (String) rkey.GetValue("InstallPath");
				rkey.Close();

				LicenseDir			= parentPath + @"\winlicensing";				
				LicenseFilePathCopy = LicenseDir + @"\license.enc";
				LicenseFilePath		= "\"" + LicenseDir+ @"\license.enc" + "\"";
				LicenseBinaryPath	= "\"" + LicenseDir+ @"\ensimlicensing.exe" + "\"";
				LicenseDir			= "\""+ LicenseDir+ "\"";
			}

			Hashtable htLicenseData = new Hashtable();
			
			/************** Get License Info - Used for LicenseIsvalid *****/
			string verificationArgs = "-v -h " + LicenseDir + " -f " + LicenseFileName;

			string dataArgs = "--data -h " + LicenseDir + " -f " + LicenseFileName;

			char [] memberDelimiter = new Char[] {'\u00FC'};
			char [] valueDelimiter = new Char[] {'='};
			string output;

			// The verification run accepts exit code 0 or -1. FrontendExecuteCommand also returns
			// -1 when the process cannot be started.
			int retCode = FrontendExecuteCommand(
				LicenseBinaryPath, verificationArgs, 
				out output);
			if(retCode != 0 && retCode != -1)
				throw new Exception(_("MSGID_2B7B2AD")); //License is unavailable

			// The data run must exit with 0; its trimmed standard output holds the members to
			// parse.
			if((FrontendExecuteCommand(
				LicenseBinaryPath, dataArgs, 
				out output)) 
				!= 0)
				throw new Exception(_("MSGID_824C3FD")); //License data unavailable
			
			// Members are separated by the U+00FC character and each splits on '='. For example,
			// "version=4.0" gives key "version" and value "4.0". A member without '=' makes
			// values[1] throw, and a repeated key makes Add throw.
			string [] members = output.Split(memberDelimiter);

			foreach(string member in members)
			{
				string [] values = member.Split(valueDelimiter);
				htLicenseData.Add(values[0],values[1]);
			}
			return htLicenseData;
		}
		
		private Hashtable _FrontendgetExpiry(string LicenseFileName)
		{
			Hashtable htEvalLicense = new Hashtable();
			// The expiry output separates members with commas. For example,
			// "activated_on=A,expires_on=B" yields two entries.
			string evaluationArgs = "--lifetime -i -h " + LicenseDir + " -f " + LicenseFileName;
			char [] memberDelimiter = new Char[] {','};
			char [] valueDelimiter = new Char[] {'='};
			int retCode;
			string output;
									
			retCode = FrontendExecuteCommand(
				LicenseBinaryPath, evaluationArgs,
				out output);
			if(retCode != 0)
				throw new Exception(_("MSGID_1305E2C0")); //License evaluation data unavailable

			string [] members = output.Split(memberDelimiter);
			foreach(string member in members)
			{
				string [] values = member.Split(valueDelimiter);
				htEvalLicense.Add(values[0],values[1]);
			}
			
			return htEvalLicense;
		}

		/// <summary>
		/// Starts the program without the shell and reads all of standard output before waiting, so
		/// a full output pipe cannot stall the child process. It returns the exit code; any
		/// exception gives -1, with the exception message as the output.
		/// </summary>
		public static int FrontendExecuteCommand(
			string command,
			string args,
			out string output)
		{
			int exitCode = 0;
			try {
				System.Diagnostics.Process process = new System.Diagnostics.Process();
				process.StartInfo.FileName = command;
				process.StartInfo.UseShellExecute  = false;
				process.StartInfo.RedirectStandardOutput = true;
				process.StartInfo.Arguments = args;
				process.Start();
				output = process.StandardOutput.ReadToEnd().Trim();
				process.WaitForExit();
				exitCode = process.ExitCode;
				process.Close();
			} catch (Exception ex) {
				exitCode = -1;
				output = ex.Message.ToString();
			} 
			return exitCode;
		}


		override protected void OnInit(EventArgs e) {
			
			InitializeComponent();
			base.OnInit(e);
		}
		
		
		private void InitializeComponent() {    
			
			this.Load += new System.EventHandler(this.Page_Load);

		}
		
	}
}
