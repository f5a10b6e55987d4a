using System;
using System.Collections;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// A block of facts a user's component plug-in shows the user on their account
	/// summary (how to reach the service, their addresses...): a title and its
	/// lines.
	/// </summary>
	public class EndUserInformation
	{
		public string Title;
		public ArrayList InfoLines;
	}
}
