using System;
using System.Collections;
using LanmeFen.UI.I18N;
using LanmeFen.WVH;
using Minonex.CP.Lib;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// What every front-end plug-in shares: the component it serves (PluginID), its
	/// icon, pages and shortcuts, which it names relative to its folder on the
	/// control panel, and the same resolved to addresses for the control panel
	/// (IconURL, OverviewPageURL, EditPageURL, ShortcutURLs). A plug-in's folder is
	/// /&lt;area&gt;/services/&lt;name&gt;/ under the control panel, the name being the part of
	/// its namespace after Minonex.Services (Minonex.Services.DNS: DNS), the area
	/// the one its kind of object is managed in.
	/// </summary>
	public abstract class FrontendPlugin : IPageNavigation
	{
		/// <summary>The service or component the plug-in serves.</summary>
		public abstract ServiceComponentID PluginID { get; }

		/// <summary>The area its objects are managed in: ispadmin, siteadmin or useradmin.</summary>
		internal abstract string Area { get; }

		public virtual string Icon
		{
			get { return null; }
		}

		public virtual ShortcutLink[] Shortcuts
		{
			get { return null; }
		}

		public virtual string OverviewPage
		{
			get { return null; }
		}

		public virtual string EditPage
		{
			get { return null; }
		}

		public virtual ServiceComponentForm CreateForm()
		{
			return null;
		}

		public virtual ServiceComponentForm EditForm()
		{
			return null;
		}

		public virtual ServiceComponentForm OverviewForm()
		{
			return null;
		}

		public string IconURL
		{
			get { return Resolve(Icon, Area); }
		}

		public string OverviewPageURL
		{
			get { return Resolve(OverviewPage, Area); }
		}

		public string EditPageURL
		{
			get { return Resolve(EditPage, Area); }
		}

		public ShortcutLink[] ShortcutURLs
		{
			get { return Resolve(Shortcuts, Area); }
		}

		public string _(string msgid)
		{
			return GlobalStrings.GetString(msgid);
		}

		/// <summary>The name of the plug-in's folder under services/.</summary>
		internal string FolderName
		{
			get
			{
				string ns = GetType().Namespace;
				string prefix = "Minonex.Services.";
				if (ns != null && ns.StartsWith(prefix))
					return ns.Substring(prefix.Length).Split('.')[0];
				return PluginID.Name;
			}
		}

		/// <summary>
		/// A page or image the plug-in names, as an address on the control panel:
		/// names relative to the plug-in's folder in the area are resolved against
		/// it; absolute paths and full URLs stay as they are.
		/// </summary>
		internal string Resolve(string url, string area)
		{
			if (url == null || url.Trim().Length == 0 || url.StartsWith("/") || url.IndexOf("://") >= 0)
				return url;
			Uri folder = new Uri("http://localhost" + Globals.ApplicationPath + "/" + area + "/services/" + FolderName + "/");
			return new Uri(folder, url.Trim()).PathAndQuery;
		}

		/// <summary>
		/// The links resolved as addresses; slots a plug-in leaves empty are no
		/// links and are left out.
		/// </summary>
		internal ShortcutLink[] Resolve(ShortcutLink[] links, string area)
		{
			if (links == null)
				return null;
			ArrayList resolved = new ArrayList();
			foreach (ShortcutLink link in links)
			{
				if (link != null)
					resolved.Add(new ShortcutLink(link.Text, Resolve(link.Image, area), Resolve(link.Url, area), link.Target));
			}
			return (ShortcutLink[]) resolved.ToArray(typeof(ShortcutLink));
		}

		/// <summary>
		/// Fills the config field of that name which the plug-in declares (Config,
		/// VSCConfig) from the data's config; empties it when there is no data.
		/// </summary>
		internal void FillConfig(string fieldName, ConfigData data)
		{
			EDictionary values = null;
			if (data != null)
				values = data.config != null ? new EDictionary(data.config) : new EDictionary();
			ConfigField.Fill(this, fieldName, values);
		}
	}
}
