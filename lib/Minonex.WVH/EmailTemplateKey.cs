/*
 * Identifies an e-mail template row by its number, and names the same column and table as
 * EmailTemplateData.
 */
using System;

namespace Minonex.WVH
{
	[Serializable]
	public class EmailTemplateKey : Key
	{
		public const string PRIMARY_KEY = "EmailTemplateID";
		public const string TABLE_NAME = "Minonex_WVH_Configuration.dbo.EmailTemplate";

		public EmailTemplateKey()
		{
		}

		public EmailTemplateKey(int id) : base(id)
		{
		}

		/// <summary>
		/// Built from another key of any type.
		/// </summary>
		public EmailTemplateKey(Key key) : base(key)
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
