/*
 * Maps a power tool type row onto the shared key/data layer. PowerToolTypeKey and
 * PowerToolTypeData return the same static primary key column and table name, so a key built from
 * an id addresses the table the data object loads from. The data class only declares column fields
 * and passes each source (dictionary, data reader, XML node) to the base constructor, which is
 * expected to fill them. PowerToolImage pairs raw bytes with their MIME type.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;

using Minonex;
using Minonex.WVH;
using LanmeFen.WVH;
using LanmeFen.Backend;
using Microsoft.Win32;

namespace Minonex.Services.PowerTools
{
	[Serializable]
    public class PowerToolImage
    {
		public string MimeType;
		public byte[] Data;
    }

	[Serializable]
    public class PowerToolTypeKey : Key
    {
        public PowerToolTypeKey() : base()
        {
        }     

        public PowerToolTypeKey(int id) : base(id)
        {
        }   

        public PowerToolTypeKey(Key key) : base(key)
        {
        }      	

        public override string getPrimaryKey()
        {
            // Reads the constant from PowerToolTypeData, so key and row always agree on the key
            // column.
            return PowerToolTypeData.PRIMARY_KEY;
        }

        public override string getTableName()
        {
            return PowerToolTypeData.TABLE_NAME;
        }

    }

	[Serializable]
    public class PowerToolTypeData : Data
    {
        public PowerToolTypeKey TypeID;

		public string Name;
		public string Version;
		public string DisplayName;
		public string Description;
		public string IconMimeType;
		public string URL;
		public bool Status;

        public static string PRIMARY_KEY = "TypeID";
        public static string TABLE_NAME = "Minonex_WVH_Configuration.dbo.PowerToolType";

        public PowerToolTypeData() : base()
        {
        }

        public PowerToolTypeData(IDictionary dict) : base(dict)
        {
        }

        public PowerToolTypeData(IDataReader rdr) : base(rdr)
        {
        }

        public PowerToolTypeData(EXMLNode root) : base(root)
        {
        }

        public override string getPrimaryKey()
        {
            return PRIMARY_KEY;
        }

        public override string getTableName()
        {
            return TABLE_NAME;
        }

        public override string getViewName()
        {
            // Null here means this type names no view, only the table above.
            return null;
        }
    }
}
