/*
 * Builds a form of CSS file-upload rows and turns the posted files into byte arrays plus a status
 * message. OnInit adds two or three InputFileRow entries, depending on the role and
 * EnableSubResellers, and creates the vectors list. UploadAllFiles checks each posted file for
 * emptiness, size and extension, reads accepted ones through UploadFiles and stores empty byte
 * arrays for rows with no file or a rejected file. UploadBrandingFiles returns that list, so read
 * it only after UploadAllFiles, together with err and the returned message.
 */
using System;
using System.Collections;
using System.Web;

using Minonex.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;

namespace  Minonex.CP.ispadmin.branding
{
	/// <summary>
	/// This is a derived class that adds 
	/// InputFileRow's to a form to support 
	/// uploading of Branding files
	/// </summary>
	public class BrandingForm : FormTable
	{
		/// <summary>
		/// Number of RInputFileRow slots OnInit actually filled, two or three; loops stop here
		/// rather than at the array length.
		/// </summary>
		protected int				        nFileRows;
		protected InputFileRow[]		RInputFileRow = new InputFileRow[4];
		private		string			            StatusMessage;
		protected	bool				EnableSubResellers;
		protected	ArrayList			vectors;
		/// <summary>
		/// Set by UploadFiles once a non-empty file has been read; decides between the success text
		/// and the "No File(s)" text.
		/// </summary>
		private bool fileuploaded = false;

		// Error message for FilesUploading
		// this is used at displaying error message
		// at page_load which in turn uses Global
		// flush status flag and error return flag
		public bool		err = false;	

		public BrandingForm(bool EnableSubResellers)
		{
			this.EnableSubResellers = EnableSubResellers;
		}
		
		/// <summary>
		/// The vectors list is created here, so UploadAllFiles and UploadBrandingFiles need OnInit
		/// to have run first. i advances only for rows that are added, so the filled slots stay
		/// contiguous from zero.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
            int i = 0;
            vectors = new ArrayList(4);

            this.Rows.Add(new SubtitleRow(_("MSGID_954")));

			if ( Globals.IsISP || (Globals.IsOperations && EnableSubResellers))
			{
				RInputFileRow[i] = new InputFileRow("resellercssfile", _("MSGID_810"), "Branding/ResellerCssFile",  new string[]  {".css"} );
				// add form to table
				Rows.Add(RInputFileRow[i++]);
			}
			// add filerows
			RInputFileRow[i] = new InputFileRow("sitecssfile", _("MSGID_155"), "Branding/SiteCssFile", new string[]  {".css"} );
			// add form to table
			Rows.Add(RInputFileRow[i++]);
	

			RInputFileRow[i] = new InputFileRow("usercssfile", _("MSGID_707"), "Branding/UserCssFile", new string[]  {".css"} );
			// add form to table
			Rows.Add(RInputFileRow[i++]);

			nFileRows = i;
		}
		public ArrayList UploadBrandingFiles()
		{
			return vectors;
		}

		public string UploadAllFiles()
		{
			string longsizestring = "";
			string filestatus = "File(s)";
			string invalidfile = "";

			for (int i = 0; i < nFileRows; i++)
			{
				InputFileRow attachrow = RInputFileRow[i];
				// err is reset for every row, so after the loop it reflects only the last row
				// unless the final status check sets it.
				err = false;
				HttpPostedFile file = (HttpPostedFile)attachrow.DataItem;
				if (file != null && (!file.FileName.Equals("")))
				{
					// Checking for NonExistent or zero byte files
					if (file.ContentLength == 0)
					{
						invalidfile = invalidfile + file.FileName + "( NonExistent or Zero Byte ),";
						byte[] bytedata = new byte[0];
						vectors.Insert(i, bytedata);
						err = true;
					}
				    // Max size for custom/branding file is 46 KB
					// if the size exceeds the limit return with error
					else if ( file.ContentLength > 47104)
					{
						// 47104 bytes is 46 × 1024, the 46 KB limit; a 50,000-byte file lands here
						// and its name goes into the size message.
						longsizestring = longsizestring + file.FileName + ",";
						byte[] bytedata = new byte[0];
						vectors.Insert(i, bytedata);
						err = true;
					}
					else
					{
						string fileext = "";
						// verify file extensions if present
						if (attachrow.Extensions != null)
						{
                            // LastIndexOf returns -1 if a '.' is not found in the file name
							if (file.FileName.LastIndexOf(".") == -1)
							{
								invalidfile = invalidfile + file.FileName + ",";
								err = true;
							}
							else
							{
								// The extension keeps its dot and is compared case-insensitively,
								// so "site.CSS" gives ".CSS", which matches ".css". If the loop
								// ends without a break, j equals the array length and the file is
								// rejected.
								fileext = file.FileName.Substring(file.FileName.LastIndexOf("."));

								int j = 0; 
								for (j = 0; j < attachrow.Extensions.Length; j++)
								{
									if (fileext.ToLower().Equals(attachrow.Extensions[j].ToLower()))
										break;
								}
								if (j >= attachrow.Extensions.Length)
								{
									invalidfile = invalidfile + file.FileName + ",";
									err = true;
								}
							}
						}
						if(err == false)
						{
							if(attachrow.FileName.Equals(""))
							{
								string [] FilePathArray = new string[2]  {"/","\\"};
								string filename = file.FileName;
								// Cuts after the last "/" and then after the last "\\", so
								// "C:\\css\\site.css" becomes "site.css".
								for (int j=0; j<FilePathArray.Length; j++)
								{
									if(filename.LastIndexOf(FilePathArray[j]) != -1)
										filename = filename.Substring(filename.LastIndexOf(FilePathArray[j]) + 1);
								}
								vectors.Insert(i, UploadFiles(file, filename + fileext));
							}
							else
							{
								vectors.Insert(i, UploadFiles(file, attachrow.FileName + fileext));
							}
						}
					}
				}
				else
				{
					byte[] bytedata = new byte[0];
					vectors.Insert(i, bytedata);
				}
				if(err == true && file != null)
				{
					filestatus = filestatus + " " + file.FileName + ",";
					byte[] bytedataObj = new byte[0];
					vectors.Insert(i, bytedataObj);
				}
				else if(err == true && !attachrow.FileName.Equals(""))
				{
					filestatus += " " + attachrow.FileName + ",";
					byte[] bytedataObj = new byte[0];
					vectors.Insert(i, bytedataObj);
				}

			}
			
			// Drops the trailing comma left by the name appending above.
			if (filestatus.EndsWith(","))
				filestatus = filestatus.Substring(0, filestatus.Length - 1);

			// The success text is set only when no row added a failed name and at least one file
			// was read.
			if (filestatus.Equals("File(s)") && fileuploaded)
			{
				filestatus = filestatus + " Uploaded Successfully";
				StatusMessage = filestatus;
			}
			if (!longsizestring.Equals(""))
			{
				StatusMessage = "File size is higher than allowed size for File(s) - (Max size - 46 KB) " + longsizestring.Substring(0,longsizestring.Length - 1) + " ";
			}

			if(!invalidfile.Equals(""))
			{
				StatusMessage = StatusMessage + " File(s) " + invalidfile.Substring(0, invalidfile.Length - 1) + " Improper File(s) ";
			}

			// Any size or extension failure, or no file read at all, marks the whole upload as
			// failed.
			if(!longsizestring.Equals("") || !invalidfile.Equals("") || fileuploaded == false)
			{
				StatusMessage = StatusMessage + " No File(s) to be\tUploaded";
				err = true;

			}
			return StatusMessage;
		}

		private byte[] UploadFiles(HttpPostedFile file, string filename)
		{
			try
			{
				byte[] filecontent;
				if(file.ContentLength == 0)
				{
					filecontent = new byte[0];
				}
				else
				{
					filecontent = new byte[file.ContentLength];
					file.InputStream.Read(filecontent, 0, file.ContentLength);
					fileuploaded = true;
				}
				return filecontent;
			}
			catch(Exception)
			{
				// Any failure while reading becomes an InternalErrorException with a localized
				// message in place of the original exception.
				throw new InternalErrorException(_("MSGID_4C5E52"));
			}

		}
	}
}
