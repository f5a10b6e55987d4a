/*
 * Defines the database records and XML model for power tools. Each key class reads its table name
 * and primary-key column from the matching data class, and a generic Data base does the
 * persistence. PowerToolXMLData builds a descriptor from XML taken from a file, a stream, a text
 * reader or the XML text in an instance record's Data field. The descriptor holds a key,
 * descriptive strings, upgrade keys and options. Each option element becomes a PowerToolOption
 * stored by name in a PowerToolOptionCollection.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using System.IO;

using Minonex;
using Minonex.WVH;
using Minonex.WVH.ServicePlugin;
using LanmeFen.WVH;
using LanmeFen.Backend;
using Microsoft.Win32;

namespace Minonex.Services.PowerTools
{
    [QuotaGroup("A053B184-325C-4f0b-9F45-0A3E095667CE")]
    [InstanceQuota(GUIDs.Instance)]
    public interface PowerToolsVSCConfig : Minonex.WVH.ServicePlugin.IPluginConfig
    {
        [ParentModifiable]
        int[] PowerToolList
        {
            get;
            set;
        }
    }


    [Serializable]
    public class PowerToolKey2 : Key
    {
        public PowerToolKey2() : base()
        {
        }     

        public PowerToolKey2(int id) : base(id)
        {
        }   

        public PowerToolKey2(Key key) : base(key)
        {
        }      	
    

        /// <summary>
        /// Returns the constants from PowerToolData, so the key and its record always name the same
        /// table and primary-key column. Those are public static fields that are not readonly, so
        /// reassigning one changes both classes.
        /// </summary>
        public override string getPrimaryKey()
        {
            return PowerToolData.PRIMARY_KEY;
        }

        public override string getTableName()
        {
            return PowerToolData.TABLE_NAME;
        }

    }

    [Serializable]
    public class PowerToolData : Data
    {
        /// <summary>
        /// These three key fields carry no ViewAttribute, unlike the fields below; getViewName
        /// supplies VIEW_NAME alongside TABLE_NAME.
        /// </summary>
        public PowerToolKey2 PTID;
        public PowerToolTypeKey TypeID;
        public OUKey OUID;
    
        [ViewAttribute] public string Name;
        [ViewAttribute] public string Version;
        [ViewAttribute] public string DisplayName;
        [ViewAttribute] public string Description;
        [ViewAttribute] public string IconMimeType;
        [ViewAttribute] public string URL;
        [ViewAttribute] public bool Status;
        [ViewAttribute] public int InstanceCount;

        public static string PRIMARY_KEY = "PTID";
        public static string TABLE_NAME = "Minonex_WVH_Configuration.dbo.PowerTool";
        public static string VIEW_NAME = "Minonex_WVH_Configuration.dbo.PowerToolView";

        public PowerToolData() : base()
        {
        }

        public PowerToolData(IDictionary dict) : base(dict)
        {
        }

        public PowerToolData(IDataReader rdr) : base(rdr)
        {
        }

        public PowerToolData(EXMLNode root) : base(root)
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
            return VIEW_NAME;
        }
    }


    [Serializable]
    public class PowerToolInstanceKey : Key
    {
        public PowerToolInstanceKey() : base()
        {
        }     

        public PowerToolInstanceKey(int id) : base(id)
        {
        }   

        public PowerToolInstanceKey(Key key) : base(key)
        {
        }      	
    

        public override string getPrimaryKey()
        {
            // Same pairing as PowerToolKey2: it reads PowerToolInstanceData's static primary-key
            // and table fields.
            return PowerToolInstanceData.PRIMARY_KEY;
        }

        public override string getTableName()
        {
            return PowerToolInstanceData.TABLE_NAME;
        }
    }


    [Serializable]
    public class PowerToolInstanceData : Data
    {
        public PowerToolInstanceKey InstanceID;
        public PowerToolTypeKey TypeID;
        public OUKey OUID;

        /// <summary>
        /// OUName, InstanceDescription and InstanceData carry no ViewAttribute, unlike the block
        /// that follows.
        /// </summary>
        public string OUName;
        public string InstanceDescription;
        public string InstanceData;

        [ViewAttribute] public string Name;
        [ViewAttribute] public string Version;
        [ViewAttribute] public string DisplayName;
        [ViewAttribute] public string Description;
        [ViewAttribute] public string IconMimeType;
        [ViewAttribute] public string URL;
        [ViewAttribute] public bool Status;
		/// <summary>
		/// Holds the XML text that PowerToolXMLData(PowerToolInstanceData) parses; a null value
		/// makes that constructor's StringReader throw ArgumentNullException.
		/// </summary>
		[ViewAttribute] public string Data;

        public static string PRIMARY_KEY = "InstanceID";
        public static string TABLE_NAME = "Minonex_WVH_Configuration.dbo.PowerToolInstance";
        public static string VIEW_NAME = "Minonex_WVH_Configuration.dbo.PowerToolInstanceView";

        public PowerToolInstanceData() : base()
        {
        }

        public PowerToolInstanceData(IDictionary dict) : base(dict)
        {
        }

        public PowerToolInstanceData(IDataReader rdr) : base(rdr)
        {
        }

        public PowerToolInstanceData(EXMLNode root) : base(root)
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
            return VIEW_NAME;
        }
    
		/// <summary>
		/// Copies every field into a new Hashtable under the names shown, boxing Status. Each name
		/// appears once, so Add never meets a duplicate.
		/// </summary>
		public Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			ht.Add("PowerToolInstanceKey",InstanceID);
			ht.Add("PowerToolTypeKey",TypeID);
			ht.Add("OUKey",OUID);
			ht.Add("OUName",OUName);
			ht.Add("InstanceDescription",InstanceDescription);
			ht.Add("InstanceData",InstanceData);
			ht.Add("Name",Name);
			ht.Add("Version",Version);
			ht.Add("DisplayName",DisplayName);
			ht.Add("Description",Description);
			ht.Add("IconMimeType",IconMimeType);
			ht.Add("URL",URL);
			ht.Add("Status",Status);
			ht.Add("Data",Data);
    					
			return ht;
		}
    
		/// <summary>
		/// Reads each entry with a direct cast, so an absent string or key entry becomes null. The
		/// table must hold a bool under Status: a missing entry fails on unboxing, and a wrongly
		/// typed entry throws InvalidCastException.
		/// </summary>
		public PowerToolInstanceData(Hashtable ht)
		{
			this.InstanceID		= (PowerToolInstanceKey)ht["InstanceID"];
			this.TypeID			= (PowerToolTypeKey)ht["PowerToolTypeKey"];
			this.OUID			= (OUKey)ht["OUKey"];
			this.OUName			= (string)ht["OUName"];
			this.InstanceDescription	= (string)ht["InstanceDescription"];
			this.InstanceData	= (string)ht["InstanceData"];
			this.Name			= (string)ht["Name"];
			this.Version		= (string)ht["Version"];
			this.DisplayName	= (string)ht["DisplayName"];
			this.Description	= (string)ht["Description"];
			this.IconMimeType   = (string)ht["IconMimeType"];
			this.URL			= (string)ht["URL"];
			this.Status			= (bool)ht["Status"];
			this.Data			= (string)ht["Data"];
		}
    }



	[Serializable]
	public class PowerToolXMLData
	{
		/// <summary>
		/// PowerToolKey is a value type, since LoadXml assigns fields on an unassigned local. Key
		/// therefore starts with default fields and is copied by value.
		/// </summary>
		public	 PowerToolKey Key;
		public string Name, Description, Type, Url;
		public PowerToolKey[] Upgrades;
		public PowerToolOptionCollection Options;
		/// <summary>
		/// Set only by the filename constructor, to the directory that holds the descriptor file;
		/// null otherwise.
		/// </summary>
		public string LocalPath;

		public PowerToolXMLData()
		{
			// Starting with an empty array and collection means a descriptor without upgrades or
			// options leaves them empty rather than null.
			Upgrades = new PowerToolKey[0];
			Options = new PowerToolOptionCollection();
		}
		public PowerToolXMLData(PowerToolXMLData p) : this()
		{
			Key = p.Key;
			Name = p.Name;
			Description = p.Description;
			Type = p.Type;
			Url = p.Url;
			// The array clone copies the value-type keys. The collection clone holds the same
			// PowerToolOption objects, so editing an option changes both descriptors.
			Upgrades = (PowerToolKey[])p.Upgrades.Clone();
			Options = (PowerToolOptionCollection)p.Options.Clone();
		}
		public PowerToolXMLData(string filename) : this()
		{
			XmlTextReader p = new XmlTextReader(filename);
			// Null resolvers on both reader and document stop DTDs and external entities from
			// being fetched during parsing.
			p.XmlResolver = null;
			try {
				XmlDocument d = new XmlDocument();
				d.XmlResolver = null;
				d.Load(p);
				LoadXml(d);
				LocalPath = Path.GetDirectoryName(filename);
			}finally{
				p.Close();
			}
		}

		public PowerToolXMLData(Stream inStream) : this()
		{
			LoadXml(inStream);
		}

		public PowerToolXMLData(TextReader reader) : this()
		{
			LoadXml(reader);
		}

		public PowerToolXMLData(PowerToolInstanceData ptidata) : this()
		{
			// Parses the XML text stored in the instance record's Data field.
			StringReader p = new StringReader(ptidata.Data);
			LoadXml(p);
		}
		
		public void LoadXml(TextReader reader) 
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(reader);
			LoadXml(doc);
		}

		public void LoadXml(Stream inStream)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(inStream);
			LoadXml(doc);
		}

		/// <summary>
		/// Throws unless there is a dsp root with a dspDescription child; any missing child element
		/// reads as an empty string. Upgrades is replaced only when an upgrades element exists.
		/// Options are appended to the current collection, so a second call adds to it, and two
		/// options with the same name make Add throw ArgumentException.
		/// </summary>
		public void LoadXml(XmlDocument doc)
		{
			XmlNode n = doc.SelectSingleNode("/dsp/dspDescription");
			if (n == null)
				throw new Exception("No dspDescription found.");

			// Get the key
			Key.ShortName = GetSingleXMLString(n, "shortname");
			Key.Version = GetSingleXMLString(n, "version");
			Key.DAPIVersion = GetSingleXMLString(n, "dapiversion");
			Key.DAPIRelease = GetSingleXMLString(n, "dapirelease");

			Name = GetSingleXMLString(n, "longname");
			Description = GetSingleXMLString(n, "shortDescription");
			Type = GetSingleXMLString(n, "type");
			Url = GetSingleXMLString(n, "url");

			// Parse out the upgrades if applicable
			XmlNode uNode = n.SelectSingleNode("upgrades");
			if (uNode != null)
			{
				XmlNodeList list = uNode.SelectNodes("oldversion");
				// Sized to the number of oldversion elements, so an empty upgrades element yields
				// a zero-length array.
				Upgrades = new PowerToolKey[list.Count];

				for (int i = 0; i < list.Count; ++i)
				{
					XmlNode u = list.Item(i);
					PowerToolKey oldkey;
					oldkey.ShortName = GetSingleXMLString(u, "shortname");
					oldkey.Version = GetSingleXMLString(u, "version");
					oldkey.DAPIVersion = GetSingleXMLString(u, "dapiversion");
					oldkey.DAPIRelease = GetSingleXMLString(u, "dapirelease");
					Upgrades[i] = oldkey;
				}
			}

			// Parse out the options.
			XmlNodeList opt = n.SelectNodes("option");
			for (int i = 0; i < opt.Count; ++i)
			{
				XmlNode option = opt.Item(i);
				Options.Add(new PowerToolOption(option));
			}
		}

		/// <summary>
		/// Returns the InnerText of the first matching child, flattening any nested markup to text;
		/// an absent child gives "".
		/// </summary>
		private static string GetSingleXMLString(XmlNode root, string tagname)
		{
			XmlNode n = root.SelectSingleNode(tagname);
			if (n == null)
				return "";
			return n.InnerText;
		}
	}

	[Serializable]
	public enum PowerToolOptionType {None, Boolean, ExclusiveSelect, MultiSelect, SingleInput, MultiInput, Label, Readonly = SingleInput}
	[Serializable]
	public class PowerToolOption
	{
		public string Name;
		public bool Install, Reconfigure, Upgrade, InSummary, Hidden, ReadOnly, Localize, InSchema;
		public string Required;
		public string Title, HelpMsg;
		public PowerToolOptionType Type;
		public IDictionary Properties;

		/// <summary>
		/// Returns null when the key is absent or the value is not a string, as for the bool
		/// password entry. Read that entry with GetBoolProperty, which fails when the key is
		/// absent.
		/// </summary>
		public string this[string key] { get { return Properties[key] as string; }}
		public bool GetBoolProperty(string key){ return (bool)Properties[key]; }

		public string Value
		{
			// Only SingleInput options have a value, taken from the parsed default element; every
			// other type, including None, gives "".
			get {
				switch (Type){
					case PowerToolOptionType.SingleInput:{
						return this["default"];
					}
					default :{
						return "";
					}
				}
			}
		}

		public PowerToolOption() { 
			Name = "";
			Title = "";
			HelpMsg = "";
			Type = PowerToolOptionType.None;
			Properties = new Hashtable();
		}

		public PowerToolOption(XmlNode option): this() { 
			Parse(option); 
		}

		public PowerToolOption(PowerToolOption p) : this() {
			Name	= p.Name;
			Install = p.Install;
			Reconfigure = p.Reconfigure;
			Upgrade = p.Upgrade;
			InSummary = p.InSummary;
			Hidden = p.Hidden;
			ReadOnly = p.ReadOnly;
			Localize = p.Localize;
			InSchema = p.InSchema;
			Required = p.Required;
			Title = p.Title;
			HelpMsg = p.HelpMsg;
			Type = p.Type;
			// Copies the entries into a new Hashtable, so adding or replacing entries on the copy
			// leaves the source untouched.
			Properties = new Hashtable(p.Properties);
		}

		/// <summary>
		/// Flag defaults differ: install, upgrade and localize default to true, the rest to false.
		/// Name and Required default to "".
		/// </summary>
		public void Parse(XmlNode option)
		{ 
			Name = GetXmlAttributeStringValue(option, "name");
			Install      = GetXmlAttributeBoolValue(option, "install", true);
			Reconfigure  = GetXmlAttributeBoolValue(option, "reconfigure", false);
			Upgrade      = GetXmlAttributeBoolValue(option, "upgrade", true);
			InSummary    = GetXmlAttributeBoolValue(option, "insummary", false);
			Hidden       = GetXmlAttributeBoolValue(option, "hidden", false);
			ReadOnly     = GetXmlAttributeBoolValue(option, "readonly", false);
			Localize     = GetXmlAttributeBoolValue(option, "localize", true);
			InSchema	 = GetXmlAttributeBoolValue(option, "inschema", false);
			Required     = GetXmlAttributeStringValue(option, "required");

			Title		 = GetXmlElementStringValue(option, "title");
			HelpMsg		 = GetXmlElementStringValue(option, "helpmsg");

			// Type stays None unless a SingleInput child is present; no other option kind is
			// parsed.
			ParseSingleInput(option);
		}

		public bool ParseSingleInput(XmlNode option)
		{
			// With no SingleInput child, returns false and leaves Type and Properties unchanged.
			// Otherwise it fills five properties, password as a bool and the rest as strings.
			XmlNode input = option.SelectSingleNode("SingleInput");
			if (input == null)
				return false;

			Type = PowerToolOptionType.SingleInput;
			Properties["password"]		= GetXmlAttributeBoolValue(input, "password", false);
			Properties["prefix"]		= GetXmlElementStringValue(input, "prefix");
			Properties["suffix"]		= GetXmlElementStringValue(input, "suffix");
			Properties["default"]		= GetXmlElementStringValue(input, "default");
			Properties["currentValue"]	= GetXmlElementStringValue(input, "currentValue"); 

			return true;
		}


		public static string GetXmlAttributeStringValue(XmlNode node, string attrname)
		{
			XmlAttribute attr = node.Attributes[attrname];
			if (attr == null)
				return "";
			return attr.Value;
		}
		public static bool GetXmlAttributeBoolValue(XmlNode node, string attrname, bool defaultValue)
		{
			XmlAttribute attr = node.Attributes[attrname];
			if (attr == null)
				return defaultValue;
			// Only the exact text "1" is true; "true", "yes" or " 1" give false. The default
			// applies only when the attribute is absent.
			return (attr.Value == "1");
		}

		private static string GetXmlElementStringValue(XmlNode root, string tagname)
		{
			XmlNode n = root.SelectSingleNode(tagname);
			if (n == null)
				return "";
			return n.InnerText;
		}
	}

	[Serializable]
	public class PowerToolOptionCollection : System.Collections.Specialized.ListDictionary, ICloneable
	{
		public void Add(PowerToolOption option)
		{
			base.Add(option.Name, option);
		}

		public PowerToolOption this[string key]
		{
			get {
				// Returns null for a missing name.
				return base[key] as PowerToolOption;
			}
		}

		/// <summary>
		/// Exposes the key/value pairs that the hiding GetEnumerator no longer yields.
		/// </summary>
		public IDictionaryEnumerator GetDictionaryEnumerator()
		{
			return base.GetEnumerator();
		}

		/// <summary>
		/// Hides the base enumerator, so foreach over this type yields PowerToolOption values
		/// instead of DictionaryEntry pairs; Clone relies on that. Through an IDictionary or
		/// ListDictionary reference, the base enumerator is still used.
		/// </summary>
		public new IEnumerator GetEnumerator()
		{
			return Values.GetEnumerator();
		}

		public virtual object Clone()
		{
			// Shallow: the new collection holds the same option objects, not copies.
			PowerToolOptionCollection p = new PowerToolOptionCollection();
			foreach(PowerToolOption option in this)
				p.Add(option);
			return p;
		}
	}
}
