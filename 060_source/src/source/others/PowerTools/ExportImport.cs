/*
 * Provides three actions that move a tool's files between its live locations and a data folder.
 * ExportTables copies the MySQL database folder out to the data folder, ImportTables copies it
 * back, and CopyToolFiles copies the tool's web files from the data folder into its install
 * location. Each takes its paths from the tool's InstanceData and catches copy failures, logging
 * them as warnings instead of throwing.
 */
using System;
using System.Security;
using System.CodeDom.Compiler;

using Minonex;
using Minonex.WVH;
using LanmeFen.WVH;
using Minonex.Services.MySQL.backend;
using SyteFen;
using LanmeFen.Backend;

namespace Minonex.Services.PowerTools
{
	public class ExportTables : BaseAction
	{
		private string datafolderpath = "";
		public ExportTables(string datafolderpath)
		{			
			this.datafolderpath = datafolderpath;
		}
		
		public override void Execute(PowerTool pt)
		{
				
			string installation_path =  MySQLBackendLib.GetInstallationPath( );
			// This lookup sits outside the try, so a failure here reaches the caller rather than
			// the warning log.
			string dbname =   pt.InstanceData["dbname"].ToString( );
			
			try
			{
				// With installation path C:\mysql and dbname shop this is C:\mysql\data\shop,
				// copied to {datafolderpath}\shop.
				string mysqldatafolderpath	= string.Format( "{0}\\data\\{1}" , installation_path  , dbname );
				string pt_datafolderpath	= string.Format( "{0}\\{1}" , datafolderpath ,dbname);
				MinonexServiceBackend es_backend = new MinonexServiceBackend();
				es_backend.RecursiveDirectoryCopy(mysqldatafolderpath,pt_datafolderpath,null);
				
			}
			catch(Exception ex)
			{
				ActionLog.Warn("Unable to export tables. Error: " ,new string[] {ex.Message});
			}
			// Logged whether or not the copy succeeded.
			ActionLog.Info("End PowerTool export tables",new string[0]);
		}
	}
	
	public class ImportTables : BaseAction
	{		
		string datafolderpath = "";
		public ImportTables(string datafolderpath)
		{			
			this.datafolderpath = datafolderpath;
		}
		
		public override void Execute(PowerTool pt)
		{
				
			string installation_path =  MySQLBackendLib.GetInstallationPath( );
			string dbname =   pt.InstanceData["dbname"].ToString( );
			
			try
			{
				string pt_datafolderpath	= string.Format( "{0}\\{1}" , datafolderpath, dbname);
				string mysqldatafolderpath	= string.Format( "{0}\\data\\{1}" , installation_path  , dbname );
				MinonexServiceBackend es_backend = new MinonexServiceBackend();
				// Source and target are the reverse of ExportTables, so an exported folder lands
				// back at the same data path.
				es_backend.RecursiveDirectoryCopy(pt_datafolderpath,mysqldatafolderpath,null);
				
			}
			catch(Exception ex)
			{
				ActionLog.Warn("Unable to import tables. Error: " ,new string[] {ex.Message});
			}
			ActionLog.Info("End PowerTool import tables",new string[0]);
		}
	}
	
	public class CopyToolFiles : BaseAction
	{
		private string datafolderpath = "";
		public CopyToolFiles(string datafolderpath)
		{			
			this.datafolderpath = datafolderpath;
		}
		
		public override void Execute(PowerTool pt)
		{				
				try
				{
					// The url_path entry names a subfolder of the data folder; the whole tree
					// under it is copied into install_loc.
					string dir = string.Format( "{0}\\{1}" , datafolderpath , pt.InstanceData["url_path"]);
					string target_path = pt.InstanceData["install_loc"].ToString();
				
					MinonexServiceBackend esBackend = new MinonexServiceBackend();
					esBackend.RecursiveDirectoryCopy(dir,target_path,null);
				}
				catch(Exception ex)
				{
					ActionLog.Warn("Unable to import tables. Error: " ,new string[] {ex.Message} );
				}
							
		}
	}
}
