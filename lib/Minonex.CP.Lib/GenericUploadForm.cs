using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.Lib
{
	/// <summary>
	/// A form that uploads files. When its "add" button is pressed, each file posted
	/// in its file rows is read and handed to SaveFile with the name it has on the
	/// client; the page hears the "add" only when every file was saved.
	/// </summary>
	public abstract class GenericUploadForm : FormTable
	{
		/// <summary>Keeps an uploaded file; false when it could not be kept.</summary>
		protected virtual bool SaveFile(string filename, byte[] data)
		{
			return true;
		}

		protected override void OnCommand(CommandEventArgs e)
		{
			if (e.CommandName == "add" && !SaveFiles())
				return;
			base.OnCommand(e);
		}

		private bool SaveFiles()
		{
			foreach (DictionaryEntry field in GetFormProperties())
			{
				HttpPostedFile file = field.Value as HttpPostedFile;
				if (file == null || file.ContentLength == 0)
					continue;

				byte[] data = new byte[file.ContentLength];
				int read = 0;
				Stream input = file.InputStream;
				while (read < data.Length)
				{
					int count = input.Read(data, read, data.Length - read);
					if (count == 0)
						break;
					read += count;
				}

				string name = file.FileName;
				name = name.Substring(name.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
				if (!SaveFile(name, data))
					return false;
			}
			return true;
		}
	}
}
