/*
 * Defines the steps that install or remove a PowerTool. Each step is a BaseAction subclass that
 * takes its parameters in the constructor and does its work in Execute(pt), reading paths,
 * database names and options from the PowerTool. Steps that create something record what they did
 * in State, and Rollback uses that record so it undoes only work that really completed, usually by
 * running the matching remove step. Relative file paths are resolved against the tool folder by
 * GetAbsolutePath. Database work goes through MySQLBackendLib and web directories through
 * MetabaseManager.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

using LanmeFen.Backend;
using SyteFen;
using Minonex.Stubs;
using Minonex.Services.MySQL.backend;

namespace Minonex.Services.PowerTools
{
	public class ActionCollection : ArrayList 
	{
		/// <summary>
		/// Appends to and returns the same instance rather than a copy, so "col += action" and "col
		/// + a + b" both grow col in call order.
		/// </summary>
		public static ActionCollection operator +(ActionCollection actionCol, IAction action)
		{
			actionCol.Add(action);
			return actionCol;
		}
	} // end: class ActionCollection : ArrayList 

	public abstract class BaseAction : IAction
	{
		/// <summary>
		/// Executed by the base Rollback when set; subclasses that override Rollback ignore it.
		/// </summary>
		protected IAction RollbackAction;
		private IDictionary _state;

		/// <summary>
		/// Rolls back the actions and data created during the execute
		/// </summary>
		/// <param name="pt">PowerTool the action was executed for</param>
		public virtual void Rollback(PowerTool pt)
		{
			if (this.RollbackAction != null)
				this.RollbackAction.Execute(pt);
		}
		
		public abstract void Execute(PowerTool pt);
		
		/// <summary>
		/// Created lazily, so subclass constructors can store their initial flags before Execute
		/// runs.
		/// </summary>
		public virtual IDictionary State
		{
			get {
				if (this._state == null)
					this._state = new Hashtable();
				return this._state;
			}
			
			set { this._state = value; }
		}


		#region ActionUtils
		/// <summary>
		/// A path is treated as absolute when it starts with a backslash or contains a colon. For
		/// example, with toolPath "C:\tools\wiki", "conf\a.ini" becomes "C:\tools\wiki\conf\a.ini"
		/// and "D:\x" stays as written. Both forms are passed through WindowsPath.Local.
		/// </summary>
		protected string GetAbsolutePath(PowerTool pt, string path)
		{
			// If this is not an absolute path, then it is relative to the 
			// tool installation root.
			if ((!path.StartsWith(@"\")) && (path.IndexOf (':') == -1))
				return WindowsPath.Local(pt.toolPath + @"\" + path);
			else
				return WindowsPath.Local(path);
		}

		#endregion
	}
	

	#region DBAction
	public class CreateDB : BaseAction
	{
		public CreateDB()
		{
			// Stays false until StrictCreateDB returns, so Rollback never drops a database that
			// this action failed to create.
			this.State["DataBaseCreated"] = false;
		}

		public override void Execute(PowerTool pt)
		{
			string password = pt.InstanceData["dbpass"].ToString();

            // The password is checked before any database is touched, so a bad password leaves
            // nothing to roll back.
            if (!MySQLBackendLib.VerifyPassword(pt.dbuser, password))
            {
                throw new Exception("Invalid password for mysql database");
            }
			string dbName = pt.InstanceData["dbname"].ToString();
            string folder = string.Format (@"{0}\mysql\{1}", pt.Homedir, dbName);
			// A null password makes StrictCreateDB grant access without an IDENTIFIED BY clause.
			// If StrictCreateDB fails, it drops the database it created and rethrows, so the flag
			// below is not set.
			MySQLBackendLib.StrictCreateDB(dbName, pt.dbuser, null, folder);
			this.State["DataBaseCreated"] = true;
		}

		public override void Rollback(PowerTool pt)
		{
			if ((bool)State["DataBaseCreated"] == true)
			{
				IAction upc = new RemoveDB();
				upc.Execute(pt);
			}
		}
	} // end: class CreateDB : BaseAction

	public class RemoveDB : BaseAction
	{
		public override void Execute(PowerTool pt)
		{
			string dbName = pt.InstanceData["dbname"].ToString();
			string DBFolder = string.Format(@"{0}\mysql\{1}", pt.Homedir, dbName);
			try
			{
				// The final false keeps the MySQL user and only drops the database. The backend
				// first unlinks the data folder and revokes access, ignoring any errors there,
				// then drops the database only if it exists.
				MySQLBackendLib.RemoveDB(DBFolder, dbName, pt.dbuser, false);
			}
			catch (IOException e)
			{
				// Only IOException is downgraded to a warning; any other failure still propagates
				// to the caller.
				ActionLog.Warn ("The database cannot be deleted.  {0}", e.Message); 
			}
		}
	} // end: class RemoveDB : BaseAction

	public class UpdateDB : BaseAction
	{
		protected string _sqlQuery;

		public UpdateDB(string sqlquery)
		{
			_sqlQuery = sqlquery;
		}
    
		public override void Execute(PowerTool pt)
		{
			string dbName = pt.InstanceData["dbname"].ToString();
			// The query text is appended after a "use" of this tool's database, so it runs in that
			// database.
			MySQLBackendLib.UpdateDB(dbName, _sqlQuery);
		}
	}
	#endregion

	#region FileSystemActions
	public class CreateFolders : BaseAction
	{
		protected string[] _folders;

		public CreateFolders(string[] folders)
		{
			this._folders = folders;
			// Holds only the folders this action made itself, so Rollback never deletes folders
			// that already existed.
			this.State["CreatedFolders"] = new ArrayList();
		}

		public override void Execute(PowerTool pt)
		{
			foreach (String curFile in this._folders)
			{
				string curFileToUse = this.GetAbsolutePath(pt, curFile);

				if (!System.IO.Directory.Exists (curFileToUse))
				{
					System.IO.Directory.CreateDirectory (curFileToUse);

					ArrayList StateCreatedFolders = (ArrayList) this.State["CreatedFolders"];
					StateCreatedFolders.Add (curFileToUse);
				}
			}
		}

		/// <summary>
		/// Folders are deleted newest first. With "data" and "data\cache" both created, cache goes
		/// first; deleting data first would recursively remove cache and make the next delete fail.
		/// </summary>
		public override void Rollback(PowerTool pt)
		{
			ArrayList StateCreatedFolders = (ArrayList) this.State["CreatedFolders"];
			StateCreatedFolders.Reverse();

			foreach (string curFile in StateCreatedFolders)
			{
				System.IO.Directory.Delete(curFile, true);
			}
		}
	} // class CreateFolders

	public class RemoveFolders : BaseAction
	{
		protected string[] _folders;

		public RemoveFolders(string[] folders)
		{
			this._folders = folders;
		}

		/// <summary>
		/// Each folder is deleted recursively. Any failure, including a missing folder, is logged
		/// and the loop moves on to the next entry.
		/// </summary>
		public override void Execute(PowerTool pt)
		{
			foreach (String curFile in this._folders)
			{
				string curFileToUse = this.GetAbsolutePath(pt, curFile);
				try
				{
					System.IO.Directory.Delete (curFileToUse, true);
				}
				catch
				{
					ActionLog.Warn("Failed to delete directory {0}", curFileToUse);
				}
			}
		}
	} // class RemoveFolders : BaseAction

	public class CreateWebDir : BaseAction
	{
		protected string _urlpath;

		public CreateWebDir(string urlpath)
		{
			_urlpath = urlpath;

			State["WebDirCreated"] = false;
		}

		/// <summary>
		/// "as string" turns a non-string argument into a null path rather than throwing.
		/// </summary>
		public CreateWebDir(object urlpath) : this(urlpath as string)
		{}

		public override void Execute(PowerTool pt)
		{
			try
			{
				string path = string.Format(@"IIS://Localhost/w3svc/{0}/ROOT", pt.siteIndex);
				MetabaseManager.CreateVirtualDir(path, _urlpath, "IIsWebVirtualDir", pt.toolPath);

				// Set only after creation succeeds, so Rollback removes only a directory this
				// action made.
				State["WebDirCreated"] = true;
			}
			catch (Exception e)
			{
				string msg = string.Format("Failed to create WebDir: '{0}'", _urlpath);
				throw new Exception(msg, e);
			}
		}

		public override void Rollback(PowerTool pt)
		{
			if ((bool)State["WebDirCreated"] == true)
			{
				IAction upc = new RemoveWebDir(_urlpath);
				upc.Execute(pt);
			}
		}
	} // end: class CreateWebDir : BaseAction

	public class RemoveWebDir : BaseAction
	{
		protected string _urlpath;

		public RemoveWebDir(string urlpath)
		{
			this._urlpath = urlpath;
		}

		public RemoveWebDir(object urlpath) : this(urlpath as string) 
		{}

		public override void Execute(PowerTool pt)
		{
			try
			{
				string path = string.Format(@"IIS://Localhost/w3svc/{0}/ROOT", pt.siteIndex);
				MetabaseManager.RemoveVirtualDir(path, _urlpath, "IIsWebVirtualDir");
			}
			catch (Exception e)
			{
				string msg = string.Format("Failed to remove WebDir: '{0}'", _urlpath);
				throw new Exception(msg, e);
			}
		}
	} // end: class RemoveWebDir : BaseAction

	public class UnpackArchive : BaseAction
	{
		public UnpackArchive()
		{
			this.State["ArchiveUnpacked"] = false;
		}

		public override void Execute(PowerTool pt)
		{
			// Only the "zip" type is handled. For any other value Execute does nothing and
			// ArchiveUnpacked stays false.
			string type = pt.options["archive_type"]["default"].ToString();
			string file = pt.options["archive_name"]["default"];
			
			try
			{
				switch (type)
				{
					case "zip":
						string fromUnzipPath = WindowsPath.Local(Path.Combine (pt.archiveSrcPath, file));
						string customerFolder = WindowsPath.Local(Path.Combine(pt.Homedir, @"Inetpub\wwwroot"));
						string tempDirectory = GenerateTempDirectoryPath(customerFolder);
						// Standard unzip flags: -o overwrites without asking, -qq is fully quiet
						// and -d names the destination folder.
						string unzipArgs = String.Format(" -o -qq \"{0}\" -d \"{1}\"",fromUnzipPath , tempDirectory);
						//unzip into a temp directory
						Util.Run("unzip", unzipArgs, 0);
						// Only the archiveTarget subfolder of the extracted tree becomes the tool
						// folder; everything else is discarded with the temp directory.
						string fullPathAfterZip = Path.Combine(tempDirectory,pt.archiveTarget);
                        try
                        {
                            // Refuses to merge into an existing tool folder, which Directory.Move
                            // could not do anyway.
                            if (Directory.Exists(WindowsPath.Local(pt.toolPath)))
                            {
                                throw new Exception("Directory with same name exists.");
                            }
                            Directory.Move(fullPathAfterZip, WindowsPath.Local(pt.toolPath));
                        }
                        finally
                        {
                            // Runs whether or not the move succeeded, so the temp directory never
                            // remains under wwwroot.
                            Directory.Delete(tempDirectory, true);
                        }
                        this.State["ArchiveUnpacked"] = true;
                        break;
				}

			}
			catch (Exception e)
			{
				string msg = string.Format("Failed to unpack archive: '{0}': {1}", file, e.Message);
				throw new Exception(msg, e);
			}
		}

		private string GenerateTempDirectoryPath (string root)
		{
			Random randomNumber = new Random ();
			// The name is "Temp" plus a number from 0 to 99999998, e.g. "Temp4821", placed
			// directly under the given root.
			string tempDirectoryName = "Temp" + randomNumber.Next (99999999).ToString();
			return Path.Combine (root, tempDirectoryName);
		}

		public override void Rollback(PowerTool pt)
		{
			if ((bool)State["ArchiveUnpacked"] == true)
			{
				IAction upc = new RemoveToolFiles();
				upc.Execute(pt);
			}
		}
	} // end: class UnpackArchive

	public class RemoveToolFiles : BaseAction
	{
		public override void Execute(PowerTool pt)
		{
			// Recursively deletes the whole tool folder.
			Directory.Delete (WindowsPath.Local(pt.toolPath), true);
		}
	} // end: class RemoveToolFiles

	public class RunCommand : BaseAction
	{
		protected string _cmd;
		protected string _args;

		public RunCommand(string cmd, string args)
		{
			this._cmd = cmd;
			this._args = args;
		}

		public override void Execute(PowerTool pt)
		{
			Util.Run(GetAbsolutePath (pt, _cmd), _args, 0);
		}
	} // end: class RunCommand : BaseAction

	public class CreateFiles : BaseAction
	{
		protected string[] _files;

		public CreateFiles (string[] files)
		{
			this._files = files;
		}

		public override void Execute(PowerTool pt)
		{
			foreach (String curFile in this._files)
			{
				// File.Create truncates an existing file to zero length. The stream is closed at
				// once so no handle stays open.
				FileStream fs = File.Create (GetAbsolutePath (pt, curFile));
				fs.Close();
			}
		}
	} // class CreateFiles

	public class MoveFile : BaseAction
	{
		protected string _oldFile;
		protected string _newFile;

		public MoveFile(string oldFile, string newFile)
		{
			this._oldFile = oldFile;
			this._newFile = newFile;
		}

		public override void Execute(PowerTool pt)
		{
			// Both paths are resolved against the tool folder if they are relative.
			File.Move (GetAbsolutePath (pt, this._oldFile),GetAbsolutePath (pt, this._newFile));
		}
	} // end: class MoveFile : BaseAction

	public class SetPermission : BaseAction
	{
		protected string _file;
		protected PermissionsInfo[] _perms;
		protected PermissionActionType _action;
		protected bool _recursive;

		public SetPermission(string file, PermissionsInfo[] perms, PermissionActionType action, bool recursive)
		{
			this._file = file;
			this._perms = perms;
			this._action = action;
			this._recursive = recursive;
		}

		public override void Execute(PowerTool pt)
		{
			string curFile = GetAbsolutePath (pt, this._file);
			FSPermissions fp = new FSPermissions();
			// Any action type other than ADD or SET removes the listed permissions.
			if (this._action == PermissionActionType.ADD)
				fp.AddFSPermissions (curFile, this._recursive, this._perms);
			else if (this._action == PermissionActionType.SET)
				fp.SetFSPermissions (curFile, this._recursive, this._perms);
			else
				fp.RemoveFSPermissions (curFile, this._recursive, this._perms);
		}
	} // end: class SetPermission : BaseAction

	public class RemoveFiles : BaseAction
	{
		protected string[] _files;

		public RemoveFiles (params string[] files)
		{
			this._files = files;
		}

		public override void Execute(PowerTool pt)
		{
			foreach (String curFile in this._files)
			{
				string curFileToUse = GetAbsolutePath (pt, curFile);

				// The trailing backslash on the entry as written marks a directory. Entries that
				// do not exist are skipped.
				if (curFile.EndsWith(@"\"))
				{
					if (Directory.Exists(curFileToUse))
						Directory.Delete (curFileToUse, true);
				}
				else
				{
					if (File.Exists(curFileToUse))
						File.Delete (curFileToUse);
				}
			}
		}
	} // end: class RemoveFiles : BaseAction

	public class UpdateConfFile : BaseAction
	{
		protected string _file;
		protected string _lang;
		protected IDictionary _settings;

		public UpdateConfFile(string file, string lang, IDictionary settings)
		{
			this._file = file;
			// Lowercased once here, so "PHP" and "php" select the same parser.
			this._lang = lang.ToLower();
			this._settings = settings;
		}

		public override void Execute(PowerTool pt)
		{
			// Unlike the other actions, the file is always taken as relative to the tool folder.
			string filename = pt.toolPath + @"\" + this._file;
			TextReader reader = new StreamReader (filename);
			MemoryStream configStream = new MemoryStream();
			TextWriter writer = new StreamWriter (configStream, Encoding.UTF8);

			Regex rgx;
			switch (this._lang)
			{
				case "php":
					// Matches a whole line such as "$db_name = 'old';". The key is the text after
					// $, and the value includes its single quotes.
					rgx = new Regex ("^\\s*\\$(?<key>\\S+)\\s*=\\s*(?<value>'.*')\\s*;\\s*$");
					break;
				default:
					rgx = new Regex (String.Empty);
					break;
			}

			while (reader.Peek() >= 0)
			{
				string s = reader.ReadLine();
				Match m = rgx.Match (s);

				if (m.Success)
				{
					string key = m.Groups["key"].ToString();
					string value = m.Groups["value"].ToString();

					if (this._settings.Contains (m.Groups["key"].ToString()))
					{
						string new_value = this._settings[m.Groups["key"].ToString()].ToString();
						switch (this._lang)
						{
							case "php":
								// Backslashes are escaped before quotes so the backslashes added
								// for quotes are not doubled again. For example, a'b\c is written
								// as 'a\'b\\c'.
								s = s.Replace (value, "'" + new_value.Replace ("\\", "\\\\").Replace ("'", "\\'") + "'");
								break;
						}
					}
				}
				// Every line is copied, changed or not, so lines the regex does not match are kept
				// as they were.
				writer.WriteLine (s);
			}

			writer.Flush();
			reader.Close();

			// The reader is closed first so the file can be reopened. FileMode.Create truncates it
			// before the buffered text is written back.
			FileStream configFile = new FileStream (filename, FileMode.Create);
			configStream.WriteTo (configFile);
			writer.Close();
			configStream.Close();
			configFile.Close();
		}
	} // end: class UpdateConfFile : BaseAction

	public class ExecutePHP : BaseAction
	{
		public string Script;
		public IDictionary Args;
        /// <summary>
        /// Fixed location of the PHP binary inside the system folder, resolved once per process.
        /// </summary>
        private static string php = Environment.GetFolderPath(Environment.SpecialFolder.System) + @"\inetsrv\php\php.exe";

        public ExecutePHP() : this(null, new Hashtable())
        {}

        public ExecutePHP(string script) : this(script, new Hashtable())
        {}

		public ExecutePHP(string script, IDictionary args)
		{
			Script = script;
			Args = args;
		}

		public override void Execute(PowerTool pt)
		{
			string[] vars = new string[Args.Keys.Count];
			int i = 0;
			foreach (string argName in Args.Keys)
			{
				// Only values are URL-encoded, e.g. {user: "a b"} gives "user=a+b". Keys are used
				// as given.
				vars[i++] = argName + "=" + HttpUtility.UrlEncode(Args[argName].ToString());
			}

			string arguments = String.Join("&", vars);
			
			// before we call the script, we need to prepare the environment variables. Unfortunately,
			// the only difference in the env variables that will get us a successful login seem to
			// be in the REQUEST_URI and SCRIPT_NAME (installScript).
			//
			// It appears that REQUEST_URI and SCRIPT_NAME are also particular to clownser. (The webplayer
			// did not have this limitation because it was fairly badly hardcoded.)
			string scriptName = "/" + pt.InstanceData["url_path"] + "/" + Script.Replace("\\", "/");
			// scriptName is the URL form, e.g. url_path "wiki" and Script "install\setup.php" give
			// "/wiki/install/setup.php", while installScript is the file path on disk.
			string installScript = pt.toolPath + "\\" + Script;
			IDictionary env = PrepareEnvironmentVariables(scriptName, installScript, arguments, pt.toolPath);
			
			SetEnv(env);
			string output = Util.Run(php, "", arguments, null, 0);
		}

		private IDictionary PrepareEnvironmentVariables(string scriptName, string installScript, string queryString, string documentRoot)
		{
			IDictionary result = new Hashtable();
			result["REDIRECT_STATUS"] = "200";
			result["SCRIPT_FILENAME"] = installScript;
			result["PATH_TRANSLATED"] = installScript;
			result["PATH_INFO"] = scriptName;
			result["SCRIPT_NAME"] = scriptName;
			result["REQUEST_URI"] = scriptName;
			result["REDIRECT_URL"] = scriptName;
			result["DOCUMENT_ROOT"] = documentRoot;
			result["REQUEST_METHOD"] = "POST";
			// The request is described as a form POST whose body is the same encoded string as the
			// query. Empty Args give an empty string and a length of "0".
			result["CONTENT_LENGTH"] = queryString.Length.ToString();
			result["QUERY_STRING"] = queryString;
			result["CONTENT_TYPE"] = "application/x-www-form-urlencoded";
			return result;
		}
		
		private void SetEnv(IDictionary env)
		{
			IDictionaryEnumerator e = env.GetEnumerator();
			while (e.MoveNext())
			{
				// All keys and values built by PrepareEnvironmentVariables are strings, so the "as
				// string" casts keep them.
				ServerManager.SetEnv(e.Key as string, e.Value as string);	
			}
		}
	} // end: class ExecutePHP
	#endregion
} // end: namespace Minonex.Services.PowerTools
