/*
 * Lets a site admin upload a .txt or .csv file of users and hands its lines to the provisioning
 * engine as an asynchronous import. RenderForm builds a one-field upload form and wires its
 * commands to Action_Handler. The "add" command runs UploadFiles, which pulls the posted file from
 * the form properties and passes it to the three-argument UploadFile. That method checks that a
 * file was sent and calls the two-argument UploadFile to validate and read it. It then starts the
 * import for the current site's OUID and redirects to the status page for the returned async key.
 */
using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.WVH;
using Minonex.CP.Lib;

namespace Minonex.CP.siteadmin.branding
{
	public class import_users : SiteAdminPage
	{
		/// <summary>
		/// Created in RenderForm and read again by UploadFiles, so RenderForm must build it before
		/// a command is handled.
		/// </summary>
		private FormTable _form = null;

		protected FormTable CreateImportUserFormTable()
		{
			FormTable fb = new FormTable();

			fb.Title = _("MSGID_4A11BA4");
			fb.Mode = FormTableMode.NEW;

			fb.Rows.Add(new SubtitleRow(_("MSGID_794")));

			// The field name "user_csvfile" is the key UploadFiles uses to fetch the posted file
			// from the form properties.
			InputFileRow f = new InputFileRow("user_csvfile", _("MSGID_1062"), "text/css");
			fb.Rows.Add(f);

			return fb;
		}

		public override void RenderForm()
		{
			Html html = new Html();
			_form = CreateImportUserFormTable();
			_form.Command += new CommandEventHandler(Action_Handler);
			HelpId = "import_users";
			html += _form;
			SetHtml(html);
		}

		public override void Action_Handler(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "cancel":
					Response.Redirect(Globals.OrgAdminPath);
					break;
				case "add":
					UploadFiles();
					break;
			}
		}

		private void UploadFiles()
		{
			try
			{
				IDictionary d = _form.GetFormProperties();
				HttpPostedFile postedFile = d["user_csvfile"] as HttpPostedFile;
				// The allowed extensions are a semicolon-separated list, which the two-argument
				// UploadFile splits and compares.
				UploadFile(postedFile, ".txt;.csv", "user_csvfile");
			}
			catch(Exception exc)
			{
				SetErrorMessage(exc);
			}
		}

		private void UploadFile(HttpPostedFile file, string extensions, string blobname)
		{
			IProvEngineConn pe = ConnectionManager.CurrentProvEngine();
			// A missing upload or an empty file name skips the import and shows an error instead.
			if (file != null && (file.FileName != ""))
			{
				try
				{			
					String[] memberArray = UploadFile(file, extensions);
	
					string asyncKey = pe.AsyncImportUsers(memberArray, SiteInfo.Site.OUID);

					ISPAdminGlobals.RedirectToAsyncStatusPage(asyncKey, "list.aspx");
				}
				catch (Exception e)
				{
					// Errors from validation, from reading or from the import call are localized
					// and shown on the page rather than rethrown.
					string msg = _(LanmeFen.UI.I18N.Helper.GetLocalizedMessage(e));
					SetErrorMessage(msg);
				}
			}
			else
			{
				SetErrorMessage(_("MSGID_12046003"));
			}
		}

		private string[] UploadFile(HttpPostedFile postedFile, String extensions) 
		{
			string buffer = "";		
			ArrayList str = null;
			
			if (postedFile.ContentLength == 0)
			{
				throw new InternalErrorException(String.Format(_("MSGID_836"), postedFile.FileName));
			}

			// The limit is 300 * 1024 = 307200 bytes, so a 307201-byte file is rejected before any
			// line is read.
			if(postedFile.ContentLength > 300 * 1024) 
			{
				throw new InternalErrorException(String.Format(_("MSGID_220"), postedFile.FileName));
			}

			// Enforce the extension type
			string ext = Path.GetExtension(postedFile.FileName);
			bool found = false;
			// Path.GetExtension keeps the leading dot, so ".csv" matches "users.csv"; the
			// comparison is exact, so "users.CSV" fails the check.
			foreach (string extn in extensions.Split(new char[] {';'}))
			{
				if (extn == ext)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				throw new InternalErrorException(String.Format(_("MSGID_1011"), postedFile.FileName, extensions));
			}

			try 
			{
				// Read the file
				StreamReader sr = new StreamReader(postedFile.InputStream);
								
				str = new ArrayList();

				// Each line becomes one array element with its line ending removed by ReadLine,
				// and empty lines are kept.
				buffer = sr.ReadLine();

				while ( buffer != null ) 
				{
					str.Add( buffer );

					buffer = sr.ReadLine();
				}
			
			}
			catch (Exception e) 
			{
			    throw new InternalErrorException(String.Format(_("MSGID_267"), postedFile.FileName), e);
			}
			
			// The line count is checked only after the whole file is read: 1000 lines pass and
			// 1001 are rejected.
			if(str.Count > 1000)
			{
				throw new InternalErrorException(String.Format(_("MSGID_611"), postedFile.FileName));
			}

			return str.ToArray(typeof(string)) as string[];
		}
	}
}
