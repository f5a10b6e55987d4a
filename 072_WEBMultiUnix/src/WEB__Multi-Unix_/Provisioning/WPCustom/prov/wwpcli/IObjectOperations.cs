/*
 * Declares the six operations an object handler must offer, each taking an EXMLNode root, and
 * numbers the object kinds.
 */
using LanmeFen.WVH;

namespace Minonex.WinPro.CLI
{
	public interface IObjectOperations
	{
		void Provision(EXMLNode root);
		void Destroy(EXMLNode root);
		void UpdateItems(EXMLNode root);
		void GetInfo(EXMLNode root);
		void Export(EXMLNode root);
		void Import(EXMLNode root);
	}

	public enum ObjectType
	{
		UnknownObject		= 0,
		OrganizationObject	= 1,
		ResObject			= 2,
		UserObject			= 3,
		TemplateObject		= 4,
	}
}
