/*
 * Runs the ISP-admin branding page and delegates form building, uploads and defaults to the shared
 * BrandingForm instance. A "download" request value is handled in Page_Load: it maps snake-case
 * names to blob names and asks the provisioning engine for the file name. A "download" command
 * instead maps names directly to fixed file names. Both routes end in DownloadFileToClient, which
 * ends the response. Upload and set-default messages are collected in _results, which OnPreRender
 * hands to BrandingForm.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Minonex.WVH;
using Minonex.CP;
using LanmeFen;
using LanmeFen.WVH;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Buttons;
using Minonex.CP.Lib;

namespace  Minonex.CP.ispadmin.branding
{
	/// <summary>
	/// Interface to allow isp administrator to change 
	/// branding for the system(2.5)
	/// </summary>
	public class Branding : ISPAdminPage
	{
		/// <summary>
		/// Holds messages from an upload or a set-default in this request. It stays null otherwise,
		/// and that null is what PrepPreRender receives.
		/// </summary>
		ArrayList _results;

		#region Action Handler
		public override void Action_Handler(Object sender, CommandEventArgs e)
		{
			string commandName = e.CommandName;
			switch(commandName)
			{
				case "cancel":
					Response.Redirect(Globals.ISPAdminPath);
					break;
				case "add":					
					UploadFiles();
					break;
				case "download":
					HandleDownload(e.CommandArgument as string);
					break;
                // A fresh list is created here too, so only this request's set-default messages
                // reach OnPreRender.
                case "setDefault":
                    _results = new ArrayList();
                    Minonex.CP.BrandingForm.GetInstance().HandleSetDefault(e.CommandArgument as string, this, _results);
                    break;
			}
		}
		#endregion Action Handler
		public override void RenderForm()
		{
			if ( RequireRole(SecondaryLoginRole.ISPAdmin) )
			{
				HelpId = "branding";
				Minonex.CP.BrandingForm.GetInstance().RenderForm(this);
			}
		}

		/// <summary>
		/// UploadFiles joins these names with Css, Banner and Logo to form both the form field
		/// names and the blob keys, so changing them changes which uploads are read.
		/// </summary>
		public override string [] GetUserList()
		{
			string[] results = new string[3];
			results[0] = "Reseller";
			results[1] = "Organization";
			results[2] = "User";
			return results;
		}

        protected override void OnPreRender(System.EventArgs e)
        {
            Minonex.CP.BrandingForm.GetInstance().PrepPreRender(_results);
            base.OnPreRender(e);
        }
	
		#region Event Handlers

		/// <summary>
		/// Each case pairs a blob name with a fixed download file name; unknown values do nothing.
		/// </summary>
		private void HandleDownload(string type)
		{
			switch(type)
			{
				case  "ResellerCss" :
					DownloadFileToClient("ResellerCss","ResellerCss.css");
					break;
				case "ResellerBanner" :
					DownloadFileToClient("ResellerBanner","ResellerBanner.gif");
					break;
				case "ResellerLogo" :
					DownloadFileToClient("ResellerLogo","ResellerLogo.gif");
					break;
				case "OrganizationCss" :
					DownloadFileToClient("OrganizationCss","OrganizationCss.css");
					break;
				case "OrganizationBanner" :
					DownloadFileToClient("OrganizationBanner","OrganizationBanner.gif");
					break;
				case "OrganizationLogo" :
					DownloadFileToClient("OrganizationLogo","OrganizationLogo.gif");
					break;
				case "UserCss" :
					DownloadFileToClient("UserCss","UserCssFile.css");
					break;
				case "UserBanner" :
					DownloadFileToClient("UserBanner","UserBanner.gif");
					break;						 
				case "UserLogo" :
					DownloadFileToClient("UserLogo","UserLogo.gif");
					break;

 
			}

		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Request[...] searches the query string, form, cookies and server variables, so any
			// of them can start a download. Because DownloadFileToClient ends the response, a
			// matching value stops the page before postback command handling runs.
			string action = Request["download"];
			if( action != null)
				SaveFile(action);
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region File_Handlers

		/// <summary>
		/// Unlike HandleDownload, the file name comes from the "value" entry returned by
		/// DownloadBrandingConfig; an empty name means nothing is sent.
		/// </summary>
		private void DownloadAndSave(string type)
		{
			IProvEngineConn pec = ConnectionManager.CurrentProvEngine();
			EDictionary downloadResult = ((IProvEngine)pec).DownloadBrandingConfig(type);
			string filename = (string) downloadResult["value"];
			DownloadFileToClient(type, filename);

		}

		private void DownloadAndSaveLogoFile(string type)
		{
			IProvEngineConn pec = ConnectionManager.CurrentProvEngine();
			EDictionary downloadResult;
			string fileToExport;
			string filename = "";


			downloadResult= ((IProvEngine)pec).DownloadBrandingConfig(type);
			filename = (string)downloadResult["value"];
			//logo files on mothership will have RI0549 at the beginning


			if(filename.StartsWith("RI0549"))
			{
				// Substring(6) removes exactly the six-character prefix tested above. For example,
				// a stored name made of that prefix plus "Logo.gif" is offered to the browser as
				// "Logo.gif".
				fileToExport = filename.Substring(6);
			}
			else
			{
				fileToExport = filename;
			}
			DownloadFileToClient(type, fileToExport);

		}


		private void SaveFile(string type)
		{
			// Unknown values do nothing, which leaves the page to render normally.
			switch (type)
			{
				case "reseller_css" :
					DownloadAndSave("ResellerCss");
					break;
				case "organization_css" :
					DownloadAndSave("OrganizationCss");
					break;
				case "user_css" :
					DownloadAndSave("UserCss");
					break;
				case "reseller_banner" :
					DownloadAndSave("ResellerBanner");
					break;
				case "organization_banner" :
					DownloadAndSave("OrganizationBanner");
					break;
				case "user_banner" :
					DownloadAndSave("UserBanner");
					break;
				case "reseller_logo" :
					DownloadAndSaveLogoFile("ResellerLogo");
					break;
				case "organization_logo" :
					DownloadAndSaveLogoFile("OrganizationLogo");
					break;
				case "user_logo" :
					DownloadAndSaveLogoFile("UserLogo");
					break;				
			}

		}

		private bool DownloadFileToClient (string blob, string filepath)
		{
			// An empty file path skips the download entirely. The result is true either way, and
			// no caller here reads it.
			if(filepath != "")
			{
			IProvEngineConn pec = ConnectionManager.CurrentProvEngine();
			byte[] data = ((IProvEngine)pec).DownloadBrandingBlob(blob);

				Page.Response.ClearHeaders();
				Page.Response.Clear();
				Response.Expires = -1; 
				Response.Buffer = true; 
				Response.AddHeader("Pragma", "no-store");
				Page.Response.ContentType = "application/octet-stream";
				Page.Response.AddHeader("Content-Disposition", "attachment; filename=" + filepath);
				Page.Response.Flush();
				Page.Response.BinaryWrite(data);
				Page.Response.Flush();
				// Response.End stops the request here, so no later page events or rendering run
				// after the file is written.
				Page.Response.End();
			}
			return true;
		}
		
		private void UploadFiles()
		{
			try
			{
				//get the HttPostedFile object array from branding form
				IDictionary fileDictionary = Minonex.CP.BrandingForm.GetInstance().GetForm().GetFormProperties();

				// Reset for each upload so that messages from UploadBrandingFile and
				// UploadLogoFile reach OnPreRender for this request only.
				_results = new ArrayList();

                // check if all files are empty then return !
                string[] types = GetUserList();
                string[] items = {"Css","Banner","Logo"};
                string key = null;
                string fileName = null;
                bool bTest = false;
                int count = 0;
                for(int i = 0; i < types.Length; i++)
                {
                    for(int j = 0; j < items.Length; j++)
                    {
                        // For i=0 and j=2 this gives the field "Reseller_Logo" and the blob key
                        // "ResellerLogo", and the location is read from "ResellerLogoLocation".
                        fileName = types[i] + "_" + items[j];
                        key = types[i] + items[j];
                        HttpPostedFile file = fileDictionary[fileName] as HttpPostedFile;
                        if((file != null) && (file.FileName != ("")))
                        {
                            if(items[j].Equals("Logo"))
                            {
                                string location = types[i] + "LogoLocation";
                                string sLocation = fileDictionary[location] as string;
                                // Logos and banners accept .gif or .jpg, while CSS accepts only
                                // .css.
                                Minonex.CP.BrandingForm.GetInstance().UploadLogoFile(file, ".gif ; .jpg", key, _results, sLocation);
                            }
                            else if(items[j].Equals("Css"))
                            {
                                Minonex.CP.BrandingForm.GetInstance().UploadBrandingFile(file, ".css", key, _results);
                            }
                            else
                            {
                                Minonex.CP.BrandingForm.GetInstance().UploadBrandingFile(file, ".gif ; .jpg", key, _results);
                            }                           
                             bTest = true;

                        }
                        else
                        { 
                            // count tallies the empty slots. With 3 types and 3 items, all 9 being
                            // empty means nothing was uploaded, and a single message is added
                            // instead.
                            count++;
                        }
                    }
                }

                if(bTest == false && count == (types.Length * items.Length))
                {
                    string message = string.Format(_("MSGID_622"));
                    _results.Add(message);
                }

			}
			catch (Exception ex)
			{
				// Any exception from reading the form or uploading is shown as an error, and
				// messages already in _results are kept.
				SetErrorMessage(ex);
			}
			 
		}

		#endregion
	}
}
