// Stand-in for the COM+ Admin interop assembly (namespace COMAdmin: what tlbimp makes from
// %windir%\system32\com\comadmin.dll), which no registry serves: the COM+ catalog as a plain store of its
// applications and the Windows services they run as, the store's comadmin.xml (<comadmin><application
// name="MinonexProvisionEngine" RunForever="True"><service name="..." starttype="..." errorcontrol="..."
// runas="LocalSystem" /></application></comadmin>). Only what the tree calls, as the PE installer's
// RegisterPEComponentServiceInstaller uses it: the catalog (GetCollection("Applications"),
// CreateServiceForApplication, DeleteServiceForApplication), a collection (Populate, SaveChanges,
// enumeration) and an object (Name, set_Value). Applications come into the catalog by registering an
// assembly (RegistrationHelper, System.EnterpriseServices: not stood in). As COM+ does, a service for an
// application that is not in the catalog, a second service for one, removing a service it has not, and a
// collection other than Applications are refused (COMException with the catalog's error).
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;
using Minonex.Stubs;

namespace COMAdmin
{
	/// <summary>The COM+ catalog (ICOMAdminCatalog): the collections of applications and components.</summary>
	public interface ICOMAdminCatalog
	{
		object GetCollection(string bstrCollName);
	}

	/// <summary>The COM+ 1.5 catalog (ICOMAdminCatalog2): running an application as a Windows service.</summary>
	public interface ICOMAdminCatalog2 : ICOMAdminCatalog
	{
		void CreateServiceForApplication(string bstrApplicationIDOrName, string bstrServiceName, string bstrStartType,
			string bstrErrorControl, string bstrDependencies, string bstrRunAs, string bstrPassword, bool bDesktopOk);

		void DeleteServiceForApplication(string bstrApplicationIDOrName);
	}

	/// <summary>The catalog's coclass interface.</summary>
	public interface COMAdminCatalog : ICOMAdminCatalog2
	{
	}

	/// <summary>A collection of the catalog (ICatalogCollection), such as "Applications".</summary>
	public interface COMAdminCatalogCollection : IEnumerable
	{
		void Populate();

		int SaveChanges();
	}

	/// <summary>An item of a catalog collection (ICatalogObject), such as one application.</summary>
	public interface COMAdminCatalogObject
	{
		object Name { get; }

		void set_Value(string bstrPropName, object pval);
	}

	/// <summary>The catalog (CLSID_COMAdminCatalog) of this machine.</summary>
	public class COMAdminCatalogClass : COMAdminCatalog
	{
		private const int COMADMIN_E_OBJECT_DOES_NOT_EXIST = unchecked((int) 0x80110809);
		private const int COMADMIN_E_OBJECTEXISTS = unchecked((int) 0x801100D0);

		public object GetCollection(string bstrCollName)
		{
			if (bstrCollName != "Applications")
				throw new COMException("The catalog has no collection " + bstrCollName + ".", COMADMIN_E_OBJECT_DOES_NOT_EXIST);
			return new Applications();
		}

		/// <summary>Makes the application run as the Windows service of that name and account.</summary>
		public void CreateServiceForApplication(string bstrApplicationIDOrName, string bstrServiceName, string bstrStartType,
			string bstrErrorControl, string bstrDependencies, string bstrRunAs, string bstrPassword, bool bDesktopOk)
		{
			HostStore.Update("comadmin", "comadmin", delegate(XmlDocument doc)
			{
				XmlElement application = Application(doc, bstrApplicationIDOrName);
				if (application.SelectSingleNode("service") != null)
					throw new COMException("The application " + bstrApplicationIDOrName + " runs as a service already.", COMADMIN_E_OBJECTEXISTS);
				XmlElement service = doc.CreateElement("service");
				service.SetAttribute("name", bstrServiceName);
				service.SetAttribute("starttype", bstrStartType);
				service.SetAttribute("errorcontrol", bstrErrorControl);
				service.SetAttribute("runas", bstrRunAs);
				application.AppendChild(service);
			});
		}

		public void DeleteServiceForApplication(string bstrApplicationIDOrName)
		{
			HostStore.Update("comadmin", "comadmin", delegate(XmlDocument doc)
			{
				XmlElement application = Application(doc, bstrApplicationIDOrName);
				XmlNode service = application.SelectSingleNode("service");
				if (service == null)
					throw new COMException("The application " + bstrApplicationIDOrName + " runs as no service.", COMADMIN_E_OBJECT_DOES_NOT_EXIST);
				application.RemoveChild(service);
			});
		}

		/// <summary>The catalog's application of that name (without case), or the error when there is none.</summary>
		internal static XmlElement Application(XmlDocument doc, string name)
		{
			foreach (XmlElement application in doc.DocumentElement.SelectNodes("application"))
			{
				if (string.Compare(application.GetAttribute("name"), name, true) == 0)
					return application;
			}
			throw new COMException("The catalog has no application " + name + ".", COMADMIN_E_OBJECT_DOES_NOT_EXIST);
		}
	}

	/// <summary>The Applications collection: read by Populate, its objects' changed values written by SaveChanges.</summary>
	internal class Applications : COMAdminCatalogCollection
	{
		private ArrayList m_items = new ArrayList();

		public void Populate()
		{
			m_items.Clear();
			foreach (XmlElement application in HostStore.Read("comadmin", "comadmin").DocumentElement.SelectNodes("application"))
			{
				m_items.Add(new Item(application.GetAttribute("name")));
			}
		}

		public int SaveChanges()
		{
			int changed = 0;
			HostStore.Update("comadmin", "comadmin", delegate(XmlDocument doc)
			{
				foreach (Item item in m_items)
				{
					XmlElement application = COMAdminCatalogClass.Application(doc, (string) item.Name);
					foreach (DictionaryEntry value in item.Changes)
					{
						application.SetAttribute((string) value.Key, Convert.ToString(value.Value));
					}
					if (item.Changes.Count > 0)
						changed++;
					item.Changes.Clear();
				}
			});
			return changed;
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		internal class Item : COMAdminCatalogObject
		{
			private string m_name;
			public Hashtable Changes = new Hashtable();

			public Item(string name)
			{
				m_name = name;
			}

			public object Name
			{
				get { return m_name; }
			}

			public void set_Value(string bstrPropName, object pval)
			{
				Changes[bstrPropName] = pval;
			}
		}
	}
}
