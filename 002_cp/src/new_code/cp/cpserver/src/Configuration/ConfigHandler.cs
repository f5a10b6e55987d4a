/*
 * Configuration section handler that merges the attributes of every menu child element into one
 * flat Hashtable. It skips any menu whose project attribute differs from Globals.ProjectName, and
 * always merges menus that have no project attribute.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Xml;
using System.Resources;

namespace Minonex.CP.Configuration
{
	public class PageFormatConfigHandler : IConfigurationSectionHandler 
	{
		public object Create(object parent, object configContext, XmlNode section)
		{
			Hashtable htMain = new Hashtable();
			
			XmlElement root = (XmlElement) section;
			XmlNodeList menuList = root.SelectNodes("menu");
							
			foreach(XmlNode node in menuList)
			{
				Hashtable htMenu = new Hashtable();
				foreach(XmlAttribute attrib in node.Attributes)
				{
					htMenu[attrib.Name] = attrib.Value.ToString();
				} // foreach_attrib

				if(htMenu.Contains("project"))
				{
					string curProject = (string)htMenu["project"];
					if (curProject != Minonex.CP.Lib.Globals.ProjectName)
					{
						continue;
					}
				} // if_contains				

				IDictionaryEnumerator hten = htMenu.GetEnumerator();
				while(hten.MoveNext())
				{
					// Add throws ArgumentException on a key that is already present. So two merged
					// menus that share an attribute name make the section fail to load, for
					// example when both carry a matching project attribute.
					htMain.Add(hten.Key, hten.Value);
				} // while_hten.movenext
			} // foreach_node

			return htMain;
		} // Create()
	} // class PageFormatConfigHandler
} // namespace
