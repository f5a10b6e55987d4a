/*
 * Serves a site-admin page for uploading, downloading and resetting the user branding files: a
 * style sheet, a banner and a logo. Form commands arrive in Action_Handler. It uploads the posted
 * files, streams a stored file back, or asks BrandingForm to restore a default. The messages these
 * produce are kept in _results until OnPreRender hands them to BrandingForm. A request carrying a
 * download query value takes a separate route through Page_Load and SaveFile, which look up the
 * stored file name through the provisioning engine. Both download routes end in
 * DownloadFileToClient, which replaces the whole response with the file bytes.
 */
#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using LanmeFen.DataBase;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using Minonex.WVH;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.CP.Lib.UI;
using Minonex.CP.Lib.Serialize;
using Minonex.CP.Lib.Serialize.Xslt;

#endregion

namespace Minonex.CP.siteadmin.branding
{
	#region class Branding
	/// <summary>
	/// </summary>
	public class Branding: SiteAdminPage
	{
		/// <summary>
		/// Holds messages gathered by an upload or a set-default command in the current request; it
		/// stays null on any other request, and OnPreRender passes it on either way.
		/// </summary>
		private ArrayList _results;

		#region public void Action_Handler(sender,e)
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void Action_Handler(object sender, CommandEventArgs e)
		{
			string actionName = e.CommandName;

			// An unknown command name does nothing; cancel leaves through Response.Redirect, which
			// ends the response.
			switch (actionName)
			{
				case "cancel":
					Response.Redirect(Globals.OrgAdminPath);
					break;
				case "add":
					UploadFiles();
					break;
				case "download":
					HandleDownload(e.CommandArgument as string);
					break;
				case "setDefault":
					// A fresh list is created so HandleSetDefault can append its messages and
					// OnPreRender shows only this request's results.
					_results = new ArrayList();
					BrandingForm.GetInstance().HandleSetDefault(e.CommandArgument as string, this, _results);
					break;
			}
		}
		#endregion

		#region public void RenderForm()
		/// <summary>
		/// 
		/// </summary>
		public override void RenderForm()
		{
			if (RequireRole(SecondaryLoginRole.Administrator))
			{
				HelpId = "upload_branding_files_page";
				BrandingForm.GetInstance().RenderForm(this);
			}
		}
		#endregion
		
		
		#region public override string[] GetUserList()
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string[] GetUserList(){
			// A single entry, so UploadFiles checks the form keys User_Css, User_Banner and
			// User_Logo and uploads under the names UserCss, UserBanner and UserLogo.
			string[] list = new string[1];
			list[0] = "User";		
					
			return list;
		}
		#endregion
		
		#region protected override void OnPreRender(EventArgs e)
		protected override void OnPreRender(EventArgs e)
		{
			// Runs after the command handlers, so messages collected during the postback reach
			// BrandingForm before the page renders.
			BrandingForm.GetInstance().PrepPreRender(_results);
			
			base.OnPreRender(e);
		}
		#endregion

		#region private void HandleDownload(String type)
		private void HandleDownload(String type) {
			string fileLocation = "";
			// The style sheet always goes out as UserCssFile.css, while banner and logo reuse the
			// file name recorded at upload; an unmatched argument sends nothing.
			switch (type) {
				#region UserCss
				case "UserCss":
					DownloadFileToClient("UserCss", "UserCssFile.css");
					break;
				#endregion
				#region UserBanner
				case "UserBanner":
					fileLocation = BrandingHelper.getInstance().getuploadedFileName("UserBanner");
					DownloadFileToClient("UserBanner", fileLocation);
					break;
				#endregion
				#region UserLogo
				case "UserLogo":
					fileLocation = BrandingHelper.getInstance().getuploadedFileName("UserLogo");
					DownloadFileToClient("UserLogo", fileLocation);
					break;
				#endregion
			}
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e) {
			// A download query value such as user_logo bypasses the command path and streams the
			// file during Load.
			string downloadValue = Request["download"];
			
			if (downloadValue != null)
				SaveFile(downloadValue);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region private void SaveFile(String type)
		private void SaveFile(String type) {
			string filename = "";

			IProvEngineConn conn;
			conn = ConnectionManager.CurrentProvEngine();
			EDictionary response = new EDictionary();

			// Only user_css, user_banner and user_logo are handled; other values let the page
			// render normally, and the file name comes from the config's value entry.
			switch (type) {
				#region user_css
				case "user_css":
					response = conn.DownloadBrandingConfig("UserCss");
					filename = (string)response["value"];
					DownloadFileToClient("UserCss", filename);
					break;
				#endregion
				#region organisation_banner
				case "user_banner":
					response = conn.DownloadBrandingConfig("UserBanner");
					filename = (string)response["value"];
					DownloadFileToClient("UserBanner", filename);
					break;
				#endregion
				#region organisation_logo
				case "user_logo":
					string logoData = "";
					response = conn.DownloadBrandingConfig("UserLogo");
					logoData = (string)response["value"];
					// Logo values stored with this six-character prefix carry the file name after
					// it, so the prefix followed by logo.gif yields logo.gif; other values are
					// used as they are.
					if (logoData.StartsWith("RI0549"))
					{
						filename = logoData.Substring(6);
					}
					else
					{
						filename = logoData;			// backward compatible.
					}
					
					DownloadFileToClient("UserLogo", filename);
					break;
				#endregion
			}
		} 
		#endregion

		#region private bool DownloadFileToClient(string blob, string filepath)
		private bool DownloadFileToClient(string blob, string filepath) {
			// An empty file name skips the download so the page renders normally; the method
			// returns true either way.
			if (filepath != "")
			{
				IProvEngineConn conn; 				
				conn = ConnectionManager.CurrentProvEngine();
				byte [] file = conn.DownloadBrandingBlob(blob);
			
				// Headers and buffered output are cleared so only the file bytes reach the
				// browser, saved as an attachment under filepath.
				Page.Response.ClearHeaders();
				Page.Response.Clear();
				Page.Response.Expires = -1;
				Page.Response.Buffer = true;
				Page.Response.AddHeader("Pragma", "no-store");
				Page.Response.ContentType = "application/octet-stream";
				Page.Response.AddHeader("Content-Disposition", "attachment; filename=" + filepath);
				Page.Response.Flush();
				Page.Response.BinaryWrite(file);
				Page.Response.Flush();
				// Response.End stops the rest of the page lifecycle once the bytes are sent.
				Page.Response.End();
			}

			return true;			
		} 
		#endregion

		private void UploadFiles(){
			try{ 
				IDictionary values = BrandingForm.GetInstance().GetForm().GetFormProperties();
				_results = new ArrayList();
				HttpPostedFile filecss;
				string[] UserList = GetUserList();
				string[] FileTypeList = {"Css","Banner","Logo"}; 
				string name = null;
				string key=null;
				bool isUploadHappened=false;
				int isNoUploadedFile = 0;
				for(int i=0;i<UserList.Length;i++){
					for(int j=0;j<FileTypeList.Length;j++){
						key = UserList[i] + "_" + FileTypeList[j];
						name = UserList[i] + FileTypeList[j];
						filecss = values[key] as HttpPostedFile;
							
						if((filecss!=null) && (filecss.FileName != "")) {
							// Logos also pass the value posted under UserLogoLocation; banners and
							// logos accept .gif and .jpg, the style sheet only .css.
							if(FileTypeList[j].Equals("Logo")){
								string LogoLocation = UserList[i] + "LogoLocation";
								string LogoLoc = values[LogoLocation] as string;
								BrandingForm.GetInstance().UploadLogoFile(filecss,".gif ; .jpg",name,_results,LogoLoc);
							}
							else if(FileTypeList[j].Equals("Css")){
								BrandingForm.GetInstance().UploadBrandingFile(filecss,".css",name,_results);							
							}else{
								BrandingForm.GetInstance().UploadBrandingFile(filecss,".gif ; .jpg",name,_results);
							}
							isUploadHappened=true;
						} 
						else
						{
							isNoUploadedFile++;
						}
					}					
				}
				// With one user and three types the count reaches 3 only when no field held a
				// file, and then the single no-file message is added.
				if (!isUploadHappened && isNoUploadedFile == UserList.Length*FileTypeList.Length)
				{
					_results.Add(String.Format(_("MSGID_622")));
				}
			}catch (Exception uploadException){
				SetErrorMessage(uploadException);
			}
		}		
		
	}
	#endregion
}
