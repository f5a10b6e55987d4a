using System;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;

namespace Minonex.Services.ODBC
{	
	public class QuotaGroupID
	{
		public const string WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";
    };

	
	[Serializable]
	public class ODBCDataSource
	{
		public string DataSourceName;
		public string Driver;
		public ODBCDataSource()
		{
		}
		public ODBCDataSource(string odbcstr)
		{
			string[] parts = odbcstr.Split(new char[]{','}, 2);
			DataSourceName = parts[0];
			Driver = parts[1];
		}
		public override string ToString()
		{
			return string.Format("{0},{1}", DataSourceName, Driver);
		}
		public ODBCDataSource(string DataSourceName, string Driver)
		{
			this.DataSourceName = DataSourceName;
			this.Driver = Driver;
		}
    };

	[Serializable]
	public class SQLServerDataSource : ODBCDataSource
	{
		public string Desc;
		public string SQLServer;
		public string DefaultDatabase;
		public string LastUser;
		public string SiteIUserName;
	};

	[Serializable]
	public class AccessDataSource: ODBCDataSource
	{		
		public string Desc;
		public string FileName;
		public bool CreateNewDatabase;
		public int PageTimeout;
		public int MaxBufferSize;
		public bool Exclusive;
		public bool ReadOnly;
		public string Login;
		public string Password;
		public int NumThreads;
		public int MaxScanRows;
		public bool ImplicitCommitSync;
		public bool UserCommitSync;
	}

	public struct GUIDs
	{
		// instance guid used for saving odbc data source names.
		public const string Instance = "D6AEAD90-4496-45cb-8063-3B132287C98F";	
		public const string NumSQLDSNs = "2D91BE29-CCCE-47CD-A620-09BDABCE8884";
		public const string NumAccessDSNs = "382D5AB6-1B40-4BC4-9DB6-7426927BDA89";
	};

	
	[QuotaGroup(QuotaGroupID.WebHosting)]
	[InstanceQuota(GUIDs.Instance)]
	public interface odbcVSCConfig: IPluginConfig
	{
		/// <summary>
		/// No. of SQL DSNs allowed to configure at a time through control panel.
		/// </summary>
		[Quota(GUIDs.NumSQLDSNs)]
		[Default(5)]
		[ParentModifiable]
		[MinLimit("CurrentSQLDSNCount")]
		int TotalSQLDSNCount
		{	
			get;set;
		}

		/// <summary>
		/// No. of Access DSNs allowed to configure at a time through control panel.
		/// </summary>
		[Quota(GUIDs.NumAccessDSNs)]
		[Default(5)]
		[ParentModifiable]
		[MinLimit("CurrentAccessDSNCount")]
		int TotalAccessDSNCount
		{	
			get;set;
		}

		/// <summary>
		/// Current SQL DSN count
		/// </summary>
		[SystemGenerated]
		int CurrentSQLDSNCount
		{	
			get;set;
		}

		/// <summary>
		/// Current Access DSN count
		/// </summary>
		[SystemGenerated]
		int CurrentAccessDSNCount
		{	
			get;set;
		}

		/// <summary>
		/// stores the DSNList..System generated!!
		/// </summary>
		[SystemGenerated]
		[Default("")]
		string DSNList
		{	
			get;set;
		}
		
	};
};
