// Part of the stand-in for the provisioning engine: settings, branding and e-mail templates. The engine kept
// them in the OUConfig and EmailTemplate tables, one row per organization; an organization that has no row of
// its own uses the one of the nearest organization above it (the ISP's rows were seeded at installation).
using System;
using System.Collections;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.WVH;

namespace Minonex.ProvEngine.WWP
{
	/// <summary>
	/// A branding file of an organization (OUConfig row of category "Branding"): its
	/// config {"value": the file name, "enable": the format flag it was uploaded with}
	/// and its contents.
	/// </summary>
	public class BrandingFile
	{
		public EDictionary Config;
		public byte[] Contents;
	}

	public partial class EngineCalls
	{
		/// <summary>E-mail templates of a provider (ISP or reseller), about the resellers and sites it makes.</summary>
		public const int PROVIDER_TEMPLATE = 1;
		/// <summary>E-mail templates of a site, about its users.</summary>
		public const int SITE_TEMPLATE = 2;

		private static string ConfigKey(string name, string category)
		{
			return name + "/" + category;
		}

		// ---- settings ----

		/// <summary>
		/// The caller's organization's settings of that name: its own, else those of the
		/// nearest organization above it, else the global ones; null if there are none.
		/// </summary>
		public EDictionary GetOUConfig(string name, string category)
		{
			string key = ConfigKey(name, category);
			for (OURecord ou = caller.OU; ou != null; ou = ou.Parent)
			{
				if (ou.Config.ContainsKey(key))
					return (EDictionary) ou.Config[key];
			}
			EDictionary global = (EDictionary) store.GlobalConfig[key];
			return global != null ? global : new EDictionary();
		}

		public void SetOUConfig(string name, string category, EDictionary data)
		{
			RequireAdmin();
			caller.OU.Config[ConfigKey(name, category)] = data;
		}

		public EDictionary GetGlobalConfig(string name, string category)
		{
			return (EDictionary) store.GlobalConfig[ConfigKey(name, category)];
		}

		public void SetGlobalConfig(string name, string category, EDictionary data)
		{
			RequireIsp();
			store.GlobalConfig[ConfigKey(name, category)] = data;
		}

		// ---- branding ----

		/// <summary>The branding file of that type that applies to the caller: its organization's own or the nearest above; null where none.</summary>
		private BrandingFile Applying(string filetype)
		{
			for (OURecord ou = caller.OU; ou != null; ou = ou.Parent)
			{
				BrandingFile file = (BrandingFile) ou.Blobs[filetype];
				if (file != null)
					return file;
			}
			return null;
		}

		private BrandingFile Branding(string filetype)
		{
			BrandingFile file = Applying(filetype);
			if (file == null)
				throw new DBNoMatchException();
			return file;
		}

		/// <summary>The file's configuration; where none applies, one whose value (the file's name) is empty.</summary>
		public EDictionary DownloadBrandingConfig(string filetype)
		{
			BrandingFile file = Applying(filetype);
			if (file != null)
				return file.Config;
			EDictionary none = new EDictionary();
			none["value"] = "";
			return none;
		}

		public byte[] DownloadBrandingBlob(string filetype)
		{
			return Branding(filetype).Contents;
		}

		/// <summary>The same as DownloadBrandingConfig (no caller in the tree tells them apart).</summary>
		public EDictionary ReadBrandingConfig(string filetype)
		{
			return DownloadBrandingConfig(filetype);
		}

		/// <summary>The same as DownloadBrandingBlob (no caller in the tree tells them apart).</summary>
		public byte[] ReadBrandingBlob(string filetype)
		{
			return Branding(filetype).Contents;
		}

		/// <summary>Gives the caller's organization its own file of that type (e.g. "UserCss", "ResellerLogo").</summary>
		public void UploadBrandingBlob(string filename, Int32 enable, string filetype, byte[] contents)
		{
			RequireAdmin();
			BrandingFile file = new BrandingFile();
			file.Config = new EDictionary();
			file.Config["value"] = filename;
			file.Config["enable"] = enable;
			file.Contents = contents;
			caller.OU.Blobs[filetype] = file;
		}

		/// <summary>Drops the organization's own file of that type: the one above it applies again.</summary>
		public void DeleteBrandingBlob(string filetype)
		{
			RequireAdmin();
			caller.OU.Blobs.Remove(filetype);
		}

		// ---- e-mail templates ----

		/// <summary>
		/// The templates the caller's organization uses, in the order of the ISP's set:
		/// for each, its own copy or the one of the nearest organization above it.
		/// </summary>
		private ArrayList EmailTemplates()
		{
			int type = caller.OU.Type == OURecord.SITE ? SITE_TEMPLATE : PROVIDER_TEMPLATE;
			ArrayList templates = new ArrayList();
			foreach (EmailTemplateData root in store.Isp.EmailTemplates)
			{
				if (root.Type != type)
					continue;
				for (OURecord ou = caller.OU; ou != null; ou = ou.Parent)
				{
					EmailTemplateData own = OwnTemplate(ou, root.Name);
					if (own != null)
					{
						templates.Add(own);
						break;
					}
				}
			}
			return templates;
		}

		private static EmailTemplateData OwnTemplate(OURecord ou, string name)
		{
			foreach (EmailTemplateData template in ou.EmailTemplates)
			{
				if (template.Name == name)
					return template;
			}
			return null;
		}

		public EmailTemplateList GetEmailTemplates(SearchObject search)
		{
			RequireAdmin();
			Query query = Query.Run(EmailTemplates(), search, null);
			EmailTemplateList list = new EmailTemplateList();
			list.entries = (EmailTemplateData[]) query.Page.ToArray(typeof(EmailTemplateData));
			list.totalCount = query.Total;
			return list;
		}

		/// <summary>
		/// Changes one of the templates the caller uses. A template of an organization
		/// above is first copied to the caller's organization, which then uses its copy.
		/// </summary>
		public void SetEmailTemplateData(int templateID, string fromAddress, string subject, string data)
		{
			RequireAdmin();
			EmailTemplateData template = null;
			foreach (EmailTemplateData candidate in EmailTemplates())
			{
				if (candidate.EmailTemplateID.ID == templateID)
					template = candidate;
			}
			if (template == null)
				throw new DBNoMatchException();
			if (!caller.OU.EmailTemplates.Contains(template))
			{
				EmailTemplateData copy = new EmailTemplateData();
				copy.EmailTemplateID = new EmailTemplateKey(store.NextId());
				copy.OUID = caller.OU.Data.OUID;
				copy.Name = template.Name;
				copy.DisplayName = template.DisplayName;
				copy.Description = template.Description;
				copy.Type = template.Type;
				caller.OU.EmailTemplates.Add(copy);
				template = copy;
			}
			template.FromAddress = fromAddress;
			template.Subject = subject;
			template.Data = data;
		}
	}
}
