/*
 * An e-mail template row, filled and stored through Data's reflection over its public fields.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// An e-mail template of an organization.
	/// </summary>
	[Serializable]
	public class EmailTemplateData : Data
	{
		public const string PRIMARY_KEY = "EmailTemplateID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.EmailTemplate";

		/// <summary>
		/// Named like PRIMARY_KEY, so set() puts its ID in the WHERE clause, and an insert leaves
		/// the column out when the field is null or its ID is the int 0.
		/// </summary>
		public EmailTemplateKey EmailTemplateID;
		public OUKey OUID;
		public string Name;
		public string DisplayName;
		public string Description;
		public int Type;
		public string Subject;
		public string FromAddress;
		public string Data;

		public EmailTemplateData()
		{
		}

		public EmailTemplateData(IDictionary dict) : base(dict)
		{
		}

		public EmailTemplateData(IDataReader rdr) : base(rdr)
		{
		}

		public EmailTemplateData(EXMLNode root) : base(root)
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
	}
}
