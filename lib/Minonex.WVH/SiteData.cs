/*
 * Adds nothing to OUData; each constructor passes its dictionary, data reader or XML node straight
 * to the base, so a site is read as an organization.
 */
using System;
using System.Collections;
using System.Data;
using LanmeFen.WVH;

namespace Minonex.WVH
{
	/// <summary>
	/// A site's organization.
	/// </summary>
	[Serializable]
	public class SiteData : OUData
	{

		public SiteData()
		{
		}

		public SiteData(IDictionary dict) : base(dict)
		{
		}

		public SiteData(IDataReader rdr) : base(rdr)
		{
		}

		public SiteData(EXMLNode root) : base(root)
		{
		}
	}
}
