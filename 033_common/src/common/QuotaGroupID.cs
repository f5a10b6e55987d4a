/*
 * Holds the web-hosting group GUID that two config interfaces pass to QuotaGroup, so it must stay
 * a compile-time constant.
 */
using System;
namespace Minonex.Services.FrontPage
{
	public class QuotaGroupID
	{
		public const String WebHosting = "A053B184-325C-4f0b-9F45-0A3E095667CE";
	}
}
