/*
 * Provides the backend's logging, event log and disk-usage helpers. Methods can be tagged with
 * ActionLogAttribute or one of its level-specific subclasses to carry a description, a LogLevel
 * and a nest level. ActionLog is a static front that forwards every call to one shared
 * IActionLogger, which starts as a DefaultLogger writing to Trace until SetLogger replaces it.
 * EventLogManager writes entries to Windows event logs and registers the source when it is
 * missing. Win32API declares the kernel32 file and directory creation calls, and DiskMonitoring
 * sums file sizes under a folder recursively, using -1 to report failure.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using LanmeFen.Backend;
using Microsoft.Win32.Security;
namespace LanmeFen.Backend
{
	/// <summary>
	/// Stores a description, a LogLevel and a nest level for a method and exposes them through
	/// read-only properties.
	/// </summary>
	[AttributeUsageAttribute(AttributeTargets.Method )]
	public class ActionLogAttribute : Attribute
	{
		private string description;
		private LogLevel	level;
		/// <summary>
		/// Holds -1 when the constructor is given no nest level.
		/// </summary>
		private int			nestlevel;

		public ActionLogAttribute(LogLevel level, string Description)
		{
			description = Description;
			this.level = level;
			this.nestlevel = -1;
		}


		public ActionLogAttribute(LogLevel level, string Description, int NestLevel)
		{
			description = Description;
			this.level = level;
			this.nestlevel = NestLevel;;
		}

		/// <summary>
		/// Constructors without a level default to Info.
		/// </summary>
		public ActionLogAttribute(string Description)
		{
			description = Description;
			this.level	= LogLevel.Info;
			this.nestlevel = -1;
		}

		public ActionLogAttribute(string Description, int NestLevel)
		{
			description = Description;
			this.level	= LogLevel.Info;
			this.nestlevel = -1;
			this.nestlevel = NestLevel;
		}

		public string Description
		{
			get
			{
				return description;
			}
		}

		public LogLevel Level
		{
			get
			{
				return level;
			}
		}

		public int NestLevel
		{
			get
			{
				return nestlevel;
			}
		}
	}

	//
	// All derivatives of ActionLogAttribute below allow you not to remeber level when assigning the
	// attributes
	//
	[AttributeUsageAttribute(AttributeTargets.Method )]
	public class ActionLogVerboseAttribute : ActionLogAttribute
	{
		
		public ActionLogVerboseAttribute(string Description) : base(LogLevel.Verbose, Description)
		{			
		}
	}
	[AttributeUsageAttribute(AttributeTargets.Method )]
	public class ActionLogInfoAttribute : ActionLogAttribute
	{
		
		public ActionLogInfoAttribute(string Description) : base(LogLevel.Info, Description)
		{			
		}
	}
	[AttributeUsageAttribute(AttributeTargets.Method )]
	public class ActionLogDebugAttribute : ActionLogAttribute
	{
		
		public ActionLogDebugAttribute(string Description) : base(LogLevel.Debug, Description)
		{			
		}
	}
	[AttributeUsageAttribute(AttributeTargets.Method )]
	public class ActionLogErrorAttribute : ActionLogAttribute
	{
		
		public ActionLogErrorAttribute(string Description) : base(LogLevel.Error, Description)
		{			
		}
	}
	[AttributeUsageAttribute(AttributeTargets.Method )]
	public class ActionLogWarningAttribute : ActionLogAttribute
	{
		
		public ActionLogWarningAttribute(string Description) : base(LogLevel.Warning, Description)
		{			
		}
	}

	public class ActionLog
	{
		/// <summary>
		/// Shared by every caller of the static methods below. It starts as a DefaultLogger, so
		/// logging works before SetLogger is ever called.
		/// </summary>
		private static IActionLogger m_logger = new DefaultLogger();
		
		/// <summary>
		/// Affects only calls made after it; anything already logged stays with the previous
		/// logger.
		/// </summary>
		public static void SetLogger(IActionLogger logger)
		{
			m_logger = logger;
		}
		/// <summary>
		/// Both overloads forward unchanged and differ only by the explicit nest level, which the
		/// logger alone interprets.
		/// </summary>
		static public void BeginMainAction(string user, int working_uid, int real_uid, System.Guid actionID, int nestLevel, string description, params string[] args)
		{
			m_logger.BeginMainAction(user, working_uid, real_uid, actionID, nestLevel, description, args);
		}
		static public void BeginMainAction(string user, int working_uid, int real_uid, System.Guid actionID, string description, params string[] args) 
		{
			m_logger.BeginMainAction(user, working_uid, real_uid, actionID, description, args);
		}
		static public void ResetMainActionDescription(string description, params string[] args)
		{
			m_logger.ResetMainActionDescription(description, args);
		}
		static public void EndMainAction()
		{
			m_logger.EndMainAction();
		}
		static public void SetMainActionField(string field, object value)
		{
			m_logger.SetMainActionField(field, value);
		}

		static public void UpdateDescriptionOfParent(string Description, params string[] args)
		{
			m_logger.UpdateDescriptionOfParent(Description, args);
		}
		
		static public void BeginAction(LogLevel level, string description, params string[] args)
		{
			m_logger.BeginAction(level, description, args);
		}
		
		static public void EndAction()
		{
			m_logger.EndAction();
		}
		
		static public void Log(LogLevel level, string Description, params string[] args)
		{
			m_logger.Log(level, Description, args);
		}
		
		/// <summary>
		/// Err, Warn, Info and Debug are shorthands for Log with a fixed level.
		/// </summary>
		static public void Err(string description, params string[] args)
		{
			m_logger.Log(LogLevel.Error, description, args);
		}
		
		static public void Warn(string description, params string[] args)
		{
			m_logger.Log(LogLevel.Warning, description, args);
		}
		
		static public void Info(string description, params string[] args)
		{
			m_logger.Log(LogLevel.Info, description, args);
		}

		static public void Debug(string description, params string[] args)
		{
			m_logger.Log(LogLevel.Debug, description, args);
		}
		/// <summary>
		/// Passes an opaque state object between loggers. With DefaultLogger, export yields null
		/// and import ignores its argument.
		/// </summary>
		static public object ExportState()
		{
			return m_logger.ExportState();
		}
		static public void ImportState(object o)
		{
			m_logger.ImportState(o);
		}
		/// <summary>
		/// With DefaultLogger every call returns a new random Guid, so two calls will not match.
		/// </summary>
		static public Guid GetGuid()
		{
			return m_logger.GetGuid();
		}
	}

	/// <summary>
	/// Fallback logger. Begin, end and Log calls write only a prefix and the description to Trace,
	/// dropping level, args, user and uids; the field and description-update methods do nothing.
	/// </summary>
	public class DefaultLogger: IActionLogger{
		public DefaultLogger()
		{
		}
		
		#region IActionLogger Members

		public void ResetMainActionDescription(string description, params string[] args)
		{
		}

		public void BeginMainAction(string user, int working_uid, int real_uid, System.Guid actionId, int nestLevel, string description, params string[] args)
		{
			Trace.WriteLine("BeginMainAction (" + user+"): " + description);
		}

		public void BeginMainAction(string user, int working_uid, int real_uid, System.Guid actionId, string description, params string[] args)
		{
			Trace.WriteLine("BeginMainAction (" + user+"): " + description);
		}

		public void EndMainAction()
		{
			Trace.WriteLine("EndMainAction: ------");
		}

		public void BeginAction(LogLevel level, string description, params string[] args)
		{
			Trace.WriteLine("BeginAction: " + description);
		}

		public void SetMainActionField(string field, object value)
		{
		}

		public void UpdateDescriptionOfParent(string Description, params string[] args)
		{
		}

		public void EndAction()
		{
			Trace.WriteLine("EndAction");
		}

		public void Log(LogLevel level, string Description, params string[] args)
		{
			Trace.WriteLine("Log: " + Description);
		}
		public System.Object ExportState()
		{
			return null;
		}
		public void ImportState(System.Object o)
		{

		}
		public Guid GetGuid()
		{
			return System.Guid.NewGuid ();
		}
		#endregion
	}
}	
namespace LanmeFen.Backend
{
	using System.Collections;

	public class EventLogManager
	{
		/// <summary>
		/// Name of the event log used by the hosting service.
		/// </summary>
		public static string WVHLOG							= "Minonex Windows Volume Hosting";

		/// <summary>
		/// Registers the source against the log on first use and returns an EventLog bound to it;
		/// the caller must close it.
		/// </summary>
		public static EventLog  GetEventSource(string logname, string source )
		{
			if(!EventLog.SourceExists(source))
				EventLog.CreateEventSource( source, logname );
			EventLog evlog = new EventLog(logname);
			evlog.Source		  = source;
			return evlog ;
		}

		/// <summary>
		/// Uses the log name as the source and does not register it first. eventType indexes
		/// eventTypes, so 0 writes Information, 1 Error and 2 Warning.
		/// </summary>
		public static void LogEvent(string logname, int eventType, string message)
		{
			EventLog evlog = new EventLog(logname);
			evlog.Source = logname;
				
			evlog.WriteEntry(  message ,eventTypes[eventType] );

			// Close the EventLog
			evlog.Close();
		}

		/// <summary>
		/// Unlike the overload above, this one registers the source through GetEventSource before
		/// writing with the same type codes.
		/// </summary>
		public static void LogEvent(string logname, string source, int eventType, string message)
		{		
			EventLog evlog = GetEventSource(logname,source );
			evlog.WriteEntry(message, eventTypes[eventType] );
			evlog.Close();
		}

		/// <summary>
		/// The order of this array defines the eventType codes taken by both LogEvent overloads.
		/// </summary>
		public static EventLogEntryType[] eventTypes = {EventLogEntryType.Information, EventLogEntryType.Error, EventLogEntryType.Warning };

		public void DeleteEventEntry()
		{
		}

		public ICollection GetAllEvents(string logname)
		{
			return null;
		}

		public ICollection SearchEvent( string logname, string source)
		{
			return null;
		}
		/// <summary>
		/// Clear all entries from the event log.
		/// </summary>
		/// <param name="logname"></param>
		public static void EmptyLog(string logname)
		{
			try
			{
				// calling this method with no source(or ""), clears the entire log
				EventLog evlog = new EventLog();
				evlog.Log = logname;
				evlog.Clear();
			}
			catch(Exception e)
			{
				throw e;
			}
		}

	}
}
namespace LanmeFen.Backend
{
	/// <summary>
	/// SetLastError lets callers read the Win32 error through Marshal.GetLastWin32Error after a
	/// failed call. CharSet.Auto selects the wide-character entry points on NT-based Windows.
	/// </summary>
	public class Win32API
	{
		/// <summary>
		/// Returns a raw handle that the caller must test for an invalid value and close.
		/// </summary>
		[DllImport("kernel32.dll",SetLastError=true,CharSet=CharSet.Auto)]
		public static extern IntPtr CreateFile(	String lpFileName,
																uint dwDesiredAccess,
																uint dwShareMode,
																[In, MarshalAs(UnmanagedType.CustomMarshaler,MarshalType="Microsoft.Win32.Security.SecurityAttributesMarshaler")]
            SecurityAttributes lpSecurityAttributes,
                                                        uint dwCreationDisposition,
                                                        uint dwFlagsAndAttributes,
                                                        IntPtr hTemplateFile
                                                        );

        [DllImport("kernel32.dll",SetLastError=true,CharSet=CharSet.Auto)]
		public static extern bool CreateDirectory(String lpPathName,[In, MarshalAs(UnmanagedType.CustomMarshaler,MarshalType="Microsoft.Win32.Security.SecurityAttributesMarshaler")]
            SecurityAttributes lpSecurityAttributes );
	}
}
namespace LanmeFen.Backend
{
	using System.IO;

	public class DiskMonitoring
	{

		/// <summary>
		/// Root folder to measure. The constructors below decide whether it ends with a backslash,
		/// which the two-argument GetDirectorySize relies on when it appends an org name.
		/// </summary>
		private string pathToMonitor;

		/// <summary>
		/// Reads the install path from the local machine registry and appends a backslash. On any
		/// exception it falls back to a fixed path under Program Files that already ends with one.
		/// </summary>
		public DiskMonitoring()
		{
			try
			{
				// read registry for installation path

				pathToMonitor = RegistryManager.GetValue( Registry.LocalMachine,
				"SOFTWARE\\Minonex\\Minonex Unify", "InstallPath" )  ; 
				pathToMonitor = pathToMonitor + "\\";
			}
			catch 
			{
				// set default path
                pathToMonitor = @"c:\Program Files\Minonex\WVH\";
			}
		}

		/// <summary>
		/// The path is kept as given, so it needs a trailing backslash before org names are
		/// appended to it.
		/// </summary>
		public DiskMonitoring(string orgHomePath)
		{
			pathToMonitor = orgHomePath;
		}


		/// <summary>
		/// This method return the size of files and folder within the specfied folder passed
		/// as parameter to the constructor or set path property to FileSystemInfo
		/// </summary>
		/// <param name="fsInfo"></param>
		/// <returns></returns>
		public long GetDirectorySize(System.IO.FileSystemInfo fsInfo )
		{
			// When fsInfo is null, the monitored root is measured.
			string path = pathToMonitor;
			if(fsInfo != null )
			{
				path = fsInfo.FullName;
			}
			// A missing directory throws here, while errors during the walk below return -1.
			if(!Directory.Exists(path))
				throw( new Exception("Specified directory \"" + path + "\" doesnot exists."));
			
            try
            {
                System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(path);
                System.IO.FileSystemInfo[] notebooks = info.GetFileSystemInfos();
                long total = 0;
                foreach (System.IO.FileSystemInfo notebook in notebooks)
                {
                    // Checks the Directory attribute: files add their Length, and folders are
                    // measured by a recursive call.
                    if ((notebook.Attributes & System.IO.FileAttributes.Directory) == 0)
                    {
                        total += ((System.IO.FileInfo)notebook).Length; 
                    }
                    else
                    {
                        // Skips the System Volume Information folder, which ordinary accounts
                        // normally cannot read.
                        if (notebook.Name != "System Volume Information")
                            total += GetDirectorySize(notebook);
                    }
                }
                return total;
            }
            catch (Exception)
            {
                // Any exception while listing or sizing at this level yields -1 instead of a
                // partial total.
                return -1;
            }
		}

		/// <summary>
		/// For old type hosted server to fetch the size from 
		/// remote location, over the network.
		/// </summary>
		/// <param name="server"></param>
		/// <param name="orgName"></param>
		/// <returns></returns>
		public long GetDirectorySize( string server , string  orgName )
		{
			// An empty org name returns -1 without touching the disk.
			if(orgName == "")
				return -1;
			string path;
			// Local case. A root of C:\Hosting\ with org "org1" gives C:\Hosting\org1.
			if(server == "")
			{
				path = pathToMonitor + orgName;
			}
			else
			{
                // Remote case, built as a path through the drive's admin share. Server "srv1",
                // root C:\Hosting\ and org "org1" give \\srv1\C:\Hosting\org1, which the Replace
                // turns into \\srv1\C$\Hosting\org1.
                path = @"\\" + server + "\\" + pathToMonitor + orgName;
                path = path.Replace(':', '$');
			}
			// If the built path does not exist, the one-argument overload throws rather than
			// returning -1.
			return GetDirectorySize(new System.IO.DirectoryInfo(path));
		}
	}
}
