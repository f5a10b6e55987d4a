/*
 * Login page that authenticates against the provisioning engine through ConnectionManager and then
 * issues a forms-authentication cookie. Every Page_Load clears the session, sends a first login to
 * the EULA page, and tries single sign-on from request values. The rendered LoginBox posts back to
 * LoginBoxClick. Both paths meet in _login, which validates the license when licensing is on and
 * this is not a first login; failures go to licenseform.aspx, with Session["CheckCounter"] telling
 * that page which validator to use. Render chooses the display language just before output.
 */
using System;
using System.Collections;
using System.Threading;
using Microsoft.Win32;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI;
using LanmeFen.UI.Login;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using LanmeFen.UI.I18N;
using Minonex.CP.Lib;
using Minonex.WVH;

namespace Minonex.CP.login 
{
	/// <summary> 
	/// This is the Login Page for the control panel. LoginPage.aspx is 
	/// the corresponding .aspx file. 
	/// </summary> 
	public class LoginPage : BaseWebForm 
	{
		private TimeZoneControl _timezone;

		private LoginBox login = null;

		public LoginPage() 
		{
			CssFiles.Add(GetApplicationPath() + "/brandingFiles/isp/isp_standard.css");
			CssFiles.Add(Globals.CssPath + "/styles/blue/styles.css");
		}

		private void Page_Load(object sender, System.EventArgs e) 
		{
			// The session is cleared on every load, postbacks included, so values such as
			// timezoneOffset must be set after this point, as LoginBoxClick and _singlesignon do.
			Session.Clear();
            
			if (Globals.HasLicensing)
			{ 
				try
				{
					if(IsFirstLogin())
					{
						Session["CheckCounter"] = "Frontend";
						// Server.Transfer ends the request by throwing ThreadAbortException; the
						// empty catch keeps that from being reported as a license error.
						Server.Transfer("EULAForm.aspx" , true);
					}

				}
				catch(ThreadAbortException){}
				catch(Exception ex)
				{
					SetSessionErrorMessage(_("MSGID_1D4FAA7D"), ex);//Error validating license
					Server.Transfer("licenseform.aspx" , true);
				}
			}
			//single sign on attempt
			_singlesignon();
		}
		
		public override void RenderForm() 
		{
			LanmeFen.UI.Html html = new LanmeFen.UI.Html();

			html.Add(HtmlUtil.Br());
			html.Add(HtmlUtil.Br());
			html.Add(HtmlUtil.Br());
			html.Add(HtmlUtil.Br());
            

			Unit width = Unit.Pixel(400);

			// The box lists languages in Language.INSTANCE order; SetLanguage picks the selected
			// one later.
			login = new LoginBox(width);
			foreach (string language in Language.INSTANCE.LanguageList)
			{
				login.LanguageList.AddItem(language);
			}
			login.Click+= new EventHandler(LoginBoxClick);

			login.Mode = FormTableMode.ADD;
			
			Panel pnl = new Panel();			
			pnl.HorizontalAlign = HorizontalAlign.Center;
			BackendMsgSummary sum = new BackendMsgSummary(width);
			pnl.Controls.Add(sum);
			pnl.Controls.Add(login);

			html+= pnl;
			
			_timezone = new TimeZoneControl();
			html+= _timezone;
			
			
			SetHtml(html);
		}        

		protected override void Render(HtmlTextWriter writer)
		{
			// The language is chosen at render time, after any click handling, from the cookie or
			// the browser preference.
			SetLanguage();
			base.Render(writer);
		}

		/// <summary> 
		/// Creates a Ticket authenticating the user on the Provengine
		/// </summary> 		
		public void CreateTicketAndRedirect(
			string username, string primaryRole, string language) 
		{
			// temp code
			if(primaryRole == "reselleradmin")
			{
				// The role "reselleradmin" is written into the ticket as "reseller".
				primaryRole = "reseller";
			}
			//end of temp code
			FormsAuthenticationTicket fat = new FormsAuthenticationTicket(
				1, username, DateTime.Now, 
				DateTime.Now.AddMinutes(30), false, primaryRole);

			// The ticket is version 1, not persistent, valid for 30 minutes from now, and carries
			// the role as user data; its encrypted form becomes the forms cookie value.
			string encryptedData = FormsAuthentication.Encrypt(fat);

			HttpCookie cookie = new HttpCookie(
				FormsAuthentication.FormsCookieName, encryptedData);
			Response.Cookies.Add(cookie);

			// SetLanguage reads this cookie the next time the page renders.
			HttpCookie cookie2 = new HttpCookie("login_language", language);
			Response.Cookies.Add(cookie2);
			Response.Redirect(Globals.ApplicationPath,false);
		}
		public void LoginBoxClick(object sender, EventArgs e) 
		{
			LoginBox lb = (LoginBox)sender;
			string username = lb.Username;
			string password = lb.Password;
			string language = lb.Language;
			try
			{
				// A missing or non-numeric offset from the time zone control falls back to 0.
				Session["timezoneOffset"] = int.Parse(_timezone.Value);
			}
			catch (Exception)
			{
				Session["timezoneOffset"] = 0;
			}
			Login(username, password, language);
		}

		/// <summary> 
		/// Logsin the user on to the provengine
		/// </summary> 	
		protected void Login(string username, string password, 
			string language) 
		{
			_login(username, password, language, false);
		}

		private void _login(string username, string password, 
			string language, bool setSessionErrorMsg) 
		{
			try 
			{
				ConnectionManager.Login(username, password, language);
			}
			catch (Exception ex) 
			{
				// For single sign-on the error is stored in session under a generic message id.
				// For a button click, the localized message of the innermost exception is shown on
				// this page.
				if (setSessionErrorMsg) 
				{
					SetSessionErrorMessage(_("MSGID_1026"), ex);
				}
				else
				{
					string errorMessage = (Helper.GetLocalizedMessage(ex.GetBaseException()));
					SetErrorMessage(_(errorMessage));
				}
				return;					
			}

			IProvEngine proventry = ConnectionManager.CurrentProvEngine() as IProvEngine;
			LoginRole primrole = proventry.Login.role;
			
			if (Globals.HasLicensing)
			{ 
				try
				{
					// A first login skips engine validation. The value "Provengine" tells
					// licenseform.aspx to hand a new license to the engine.
					if(!IsFirstLogin())
					{
						Session["CheckCounter"] = "Provengine";
						proventry.ValidateLicense();
					}
				}
				catch(ThreadAbortException){}
				catch(Exception ex)
				{
					SetSessionErrorMessage(_("MSGID_1D4FAA7D"), ex);//Error validating license
					// Server.Transfer throws ThreadAbortException out of _login here, so no ticket
					// is created after a license failure.
					Server.Transfer("licenseform.aspx" , true);
				}
			}            
			// When we login, delete any existing branding file.
			BrandingHelper brandingHelper = BrandingHelper.getInstance();
			// Any stored per-user branding file is removed before the new ticket is issued.
			brandingHelper.deleteUserBrandingFile();

			CreateTicketAndRedirect(username, primrole.ToString().ToLower(), language);			
		}

		private void _singlesignon()
		{
			string username = Request["username"];
			
			// Single sign-on runs only when a username arrives in the request. A missing language,
			// or one not in the language list, falls back to the default.
			if (username != null) 
			{
				string password = Request["password"];
				string language = Request["language"];
				if (language == null) 
				{
					language = LanmeFen.UI.I18N.Language.INSTANCE.GetDefaultLanguage();
				}
				else
				{
					ArrayList languageList = 
						new ArrayList(LanmeFen.UI.I18N.Language.INSTANCE.LanguageList);
					if (!languageList.Contains(language)) 
					{
						language = LanmeFen.UI.I18N.Language.INSTANCE.GetDefaultLanguage();
					}
				}
				Session["timezoneOffset"] = 0;
				string strClientTimeZone = Request["tzoffset"];
				if (strClientTimeZone != null)
				{
					try
					{
						Session["timezoneOffset"] = int.Parse(strClientTimeZone);
					}
					catch (Exception){}
				}
				_login(username, password, language, true);
			}
		}

		private void SetLanguage()
		{
			string language;
			
			HttpCookie languageCookie =  this.Page.Request.Cookies["login_language"];
			
			if (languageCookie == null)
			{
				string[] userLanguages = Request.UserLanguages;
				// With no cookie, the browser's first preferred language string is passed as is to
				// GetLanguageByLocale; with none at all, the default language is used.
				if (userLanguages == null || userLanguages.Length == 0)
				{
					language = LanmeFen.UI.I18N.Language.INSTANCE.GetDefaultLanguage();
				}
				else
				{
					language = 
						LanmeFen.UI.I18N.Language.INSTANCE.GetLanguageByLocale(
							userLanguages[0].ToString());
				}
			}
			else
			{
				language = languageCookie.Value;
			}
			login.Language = language; 
		}

		private bool IsFirstLogin()
		{
			RegistryKey pkey = null;
			try
			{
				pkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Minonex\WEBppliance");
				// Only the string "1" counts as a first login. A missing key or value, or any
				// other error, returns false.
				string flogin = (string)pkey.GetValue("FirstLogin");
				pkey.Close();
				pkey = null;
				if(flogin == "1")
				{
					return true;
				}
				return false;
			}
			catch(Exception) 
			{
				if(pkey != null)
					pkey.Close();
				return false;
			}
		}


		override protected void OnInit(EventArgs e) 
		{
			
			InitializeComponent();
			base.OnInit(e);
		}
		
		
		private void InitializeComponent() 
		{    
			
			this.Load += new System.EventHandler(this.Page_Load);

		}

	}
}
