/*
 * Maps rows of the IgniteType table to objects: IgniteTypeKey identifies a row and IgniteTypeData
 * holds its columns as public fields. The key reads the data class's static fields, so both report
 * one primary key and table name. Data objects start empty or from a dictionary, data reader or
 * EXMLNode, filled by the base constructors.
 */
using System;
using System.Data;
using System.Collections;
using LanmeFen.WVH;

namespace Minonex.Services.Ignite
{
	[ Serializable()]
	public class IgniteTypeKey : Minonex.WVH.Key
	{
		public IgniteTypeKey() : base()
        {
        }

		public IgniteTypeKey(int id) : base(id)
        {
        }
		
		public IgniteTypeKey(Minonex.WVH.Key key) : base(key)
        {
        }

		override public string getPrimaryKey()
		{
			return IgniteTypeData.PRIMARY_KEY;
		}

		override public string getTableName()
		{
			return IgniteTypeData.TABLE_NAME;
		}
	}
	
	[ Serializable()]
	public class IgniteTypeData : Minonex.WVH.Data
	{
		/// <summary>
		/// These fields are static but not readonly, so assigning one at run time changes what both
		/// classes report.
		/// </summary>
		public static string PRIMARY_KEY = "IgniteID";
		public static string TABLE_NAME = "Minonex_WVH_Configuration.dbo.IgniteType";
	
		public IgniteTypeKey IgniteID;
		public string AspID;
		public string Caption;
		public string Title;
		public string Description;
		public string Category;
		public string AddURL;
		public string ManageURL;
		
		public IgniteTypeData() : base()
		{
		}
		
		public IgniteTypeData(IDictionary dict) : base(dict)
        {
        }
		
		public IgniteTypeData(IDataReader rdr) : base(rdr)
        {
        }
		
		public IgniteTypeData(EXMLNode root) : base(root)
		{
		}

		override public string getPrimaryKey()
		{
			return PRIMARY_KEY;
		}		

		override public string getTableName()
		{
			return TABLE_NAME;
		}
		
		override public string getViewName()
		{
			// No view name is given; callers get null.
			return null;
		}
	}
}
