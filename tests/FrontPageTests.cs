using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using LanmeFen;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.Services.w3svc;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// FrontPage's jobs from README's start: the default catalogue names its four classes, so a site with
	// Web Hosting, the web server and FrontPage gets its IIS site extended (owsadm's stand-in keeps the extended
	// servers in the stand-ins' store), and the pages reach its back end.
	[Collection("Web")]
	public class FrontPagePagesTests
	{
		private WebFixture web;

		public FrontPagePagesTests(WebFixture web)
		{
			this.web = web;
		}

		// The page's link to a path under /admin/ that starts so (and is followed by this), as that path.
		static string Link(Browser page, string start, string after)
		{
			Match m = Regex.Match(page.Page, "href=\"/admin/(" + start + "[^\"]*)\"" + after);
			Assert.True(m.Success, start);
			return HttpUtility.HtmlDecode(m.Groups[1].Value);
		}

		/// <summary>
		/// Adds the site with Web Hosting, the web server and this component, its administrator "adm-" + admin, through
		/// the engine as the ISP administrator; returns the component's key on the site.
		/// </summary>
		internal static VirtualServiceComponentKey AddSite(WebFixture web, string site, string admin, string component)
		{
			web.Engine("admin", "minonex").AddSite(EngineFixture.Site(site, "WebHosting", "w3svc", component), EngineFixture.Admin(admin));
			return Component(web.Engine("admin", "minonex"), site, component);
		}

		/// <summary>The key of the site's Web Hosting component of that name, or null.</summary>
		internal static VirtualServiceComponentKey Component(IProvEngine engine, string site, string name)
		{
			foreach (VirtualServiceComponentData data in engine.GetSiteInfo(new OUKey(site)).Services[0].VirtualServiceComponents)
			{
				if (data.ComponentName == name)
					return data.VirtualServiceComponentID;
			}
			return null;
		}

		/// <summary>Removes the component from the site's Web Hosting (the site keeps the others).</summary>
		internal static void Remove(WebFixture web, string site, string component)
		{
			ProvEngineConn isp = web.Engine("admin", "minonex");
			VirtualServiceInfo hosting = isp.GetSiteInfo(new OUKey(site)).Services[0];
			System.Collections.ArrayList kept = new System.Collections.ArrayList();
			foreach (VirtualServiceComponentData data in hosting.VirtualServiceComponents)
			{
				if (data.ComponentName != component)
					kept.Add(data);
			}
			hosting.VirtualServiceComponents = (VirtualServiceComponentData[]) kept.ToArray(typeof(VirtualServiceComponentData));
			isp.SiteUpdateServices(new OUKey(site), new VirtualServiceInfo[] { hosting });
		}

		// The IIS server that FrontPage extended for the site of this administrator (its admin role), or null.
		XmlElement Server(string admin)
		{
			return (XmlElement) web.Store("frontpage").SelectSingleNode("/frontpage/server[role[@name='admin']/user='" + admin + "']");
		}

		[Fact]
		public void TheIspsGlobalSettingsAreConfiguredAndViewed()
		{
			// (the configure page with no server chosen says so)
			Assert.Contains("Status: Error: The web server is not configured on this server", web.Isp().Get("ispadmin/services/FrontPage/configureFPSE.aspx").Text);
			Browser isp = web.Isp().Get("ispadmin/appliance/service_components.aspx");
			isp.Get(Link(isp, "ispadmin/svc-comp-inst/", ">FrontPage Extensions<"));
			string configure = Link(isp, "ispadmin/services/FrontPage/configureFPSE", "");
			isp.Get(configure);
			Assert.Contains("Configure FrontPage Server Extensions Options Do not use Index Server:", isp.Text);
			isp.Post(configure, isp.Field("NoIndexServer"), "on", isp.Field("ListSystemDSNs"), "on", isp.Button("Save"), "Save");
			Assert.EndsWith("overviewFPSE.aspx", isp.Location);
			isp.Get("ispadmin/services/FrontPage/overviewFPSE.aspx");
			Assert.Contains("FrontPage Server Extensions Settings Do not use Index Server: Restrict Windows account visibility:", isp.Text);
			Assert.Contains("NoIndexServer\" src=\"/admin/images/check.gif\"", isp.Page);
			Assert.Contains("RestrictWindowsAccountVisibility\" src=\"/admin/images/notchecked.gif\"", isp.Page);
			Assert.Contains("ListSystemDSNs\" src=\"/admin/images/check.gif\"", isp.Page);
			// the server's class set them as the extensions' server-wide properties
			Assert.Equal("1", ((XmlElement) web.Store("frontpage").SelectSingleNode("/frontpage/property[@name='NoIndexServer']")).GetAttribute("value"));
		}

		// A site added with FrontPage: its IIS site extended, the site's administrator its administrator, the site's
		// anonymous user in the site's FrontPage group; deleting the site uninstalls the extensions.
		[Fact]
		public void ASiteAddedWithFrontPageHasItsIisSiteExtendedUntilItIsDeleted()
		{
			AddSite(web, "fpon.fp.test", "fpon", "frontpage");
			XmlElement server = Server("adm-fpon");
			Assert.Equal("PUBLISH", server.GetAttribute("permissions"));
			string index = server.GetAttribute("name").Substring("/LM/W3SVC/".Length);
			Assert.Equal("1", web.Store("accounts").SelectNodes("/accounts/group[@name='anonfp_" + index + "']/member").Count.ToString());
			web.Engine("admin", "minonex").DeleteSite(new OUKey("fpon.fp.test"), true);
			Assert.Null(Server("adm-fpon"));
			Assert.Null(web.Store("accounts").SelectSingleNode("/accounts/group[@name='anonfp_" + index + "']"));
		}

		// The site administrator's configure page saves the settings into the site's web; the overview reads them
		// back, its status the extensions' check.
		[Fact]
		public void ASitesFrontPageIsConfiguredAndViewed()
		{
			AddSite(web, "fpcf.fp.test", "fpcf", "frontpage");
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-fpcf&password=pw").Get("siteadmin/shortcuts.aspx");
			string overview = Link(admin, "siteadmin/services/FrontPage/overviewFPSE", "");
			string configure = Link(admin, "siteadmin/services/FrontPage/configureFPSE", "");
			admin.Get(configure);
			admin.Post(configure, admin.Field("MailReplyTo"), "reply@fpcf.fp.test", admin.Field("SMTPHost"), "mail.fpcf.fp.test",
				admin.Button("Save"), "Save");
			Assert.EndsWith("overviewFPSE.aspx", admin.Location);
			Assert.Equal("reply@fpcf.fp.test", ((XmlElement) Server("adm-fpcf").SelectSingleNode("property[@name='MailReplyTo']")).GetAttribute("value"));
			admin.Get(overview);
			Assert.Contains("Extensions Status: Installed Settings Enable Authoring: Require SSL for Authoring:", admin.Text);
			Assert.Contains("Mail Reply-To Address: reply@fpcf.fp.test Mail Sender Address: SMTP Mail Server: mail.fpcf.fp.test", admin.Text);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("fpcf.fp.test"), true);
		}

		// A site user given the web server and FrontPage authoring: the web server's user makes the user's folder in the
		// site's web (<home>\inetpub\wwwroot\<user>), FrontPage's makes it a subweb of the site's web, the user its
		// administrator and an author of the site's web; deleting the user merges the subweb back into the site's web.
		[Fact]
		public void AUserGivenFrontPageAuthoringHasASubwebUntilDeleted()
		{
			AddSite(web, "fpu.fp.test", "fpu", "frontpage");
			UserInfo info = EngineFixture.User("fpu-ann", "WebHosting", "w3svc", "frontpage");
			info.Services[0].Components[1].config["ContentUploader"] = true;
			ProvEngineConn admin = web.Engine("adm-fpu", "pw");
			admin.AddUser(info);
			XmlElement subweb = (XmlElement) Server("adm-fpu").SelectSingleNode("web[@name='fpu-ann']");
			Assert.Equal("PUBLISH", subweb.GetAttribute("permissions"));
			Assert.Equal("fpu-ann", subweb.SelectSingleNode("role[@name='admin']/user").InnerText);
			Assert.Equal("fpu-ann", Server("adm-fpu").SelectSingleNode("role[@name='author']/user").InnerText);
			string group = "/accounts/group[@name='anonfp_" + Server("adm-fpu").GetAttribute("name").Substring("/LM/W3SVC/".Length) + "']/member";
			Assert.Equal(2, web.Store("accounts").SelectNodes(group).Count);
			admin.DeleteUser(new UserKey("fpu-ann"), false);
			Assert.Null(Server("adm-fpu").SelectSingleNode("web"));
			// (and is no longer an author of the site's web, nor in the group of its anonymous users)
			Assert.Null(Server("adm-fpu").SelectSingleNode("role[@name='author']/user"));
			Assert.Equal(1, web.Store("accounts").SelectNodes(group).Count);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("fpu.fp.test"), true);
		}

		// A subdomain of a site with FrontPage, its folder in the site's web there, is a subweb of the site's web.
		[Fact]
		public void ASubdomainIsASubwebOfTheSitesWeb()
		{
			AddSite(web, "fpsd.fp.test", "fpsd", "frontpage");
			ProvEngineConn admin = web.Engine("adm-fpsd", "pw");
			VirtualServiceComponentKey w3svc = Component(admin, "fpsd.fp.test", "w3svc");
			// the subdomain's folder (the subdomain's home: the site's web folder's blog), made as the site's content
			string index = Server("adm-fpsd").GetAttribute("name").Substring("/LM/W3SVC/".Length);
			string root = web.Store("metabase").SelectSingleNode("//key[@name='W3SVC']/key[@name='" + index + "']/key[@name='ROOT']/property[@name='path']/string").InnerText;
			System.IO.Directory.CreateDirectory(root.Replace('\\', '/') + "/blog");
			SubDomainInfo sub = new SubDomainInfo();
			sub.Name = "blog";
			admin.InvokeSvcMethodOnSite(w3svc, "CreateSubDomain", EDictionary.Class2EDictionary(sub));
			Assert.Equal("PUBLISH", ((XmlElement) Server("adm-fpsd").SelectSingleNode("web[@name='blog']")).GetAttribute("permissions"));
			web.Engine("admin", "minonex").DeleteSite(new OUKey("fpsd.fp.test"), true);
		}

		// Removing FrontPage from a site uninstalls the extensions from its IIS site; the site stays.
		[Fact]
		public void RemovingFrontPageFromASite()
		{
			AddSite(web, "fpoff.fp.test", "fpoff", "frontpage");
			Remove(web, "fpoff.fp.test", "frontpage");
			Assert.Null(Server("adm-fpoff"));
			ProvEngineConn isp = web.Engine("admin", "minonex");
			Assert.Equal(2, isp.GetSiteInfo(new OUKey("fpoff.fp.test")).Services[0].VirtualServiceComponents.Length);
			isp.DeleteSite(new OUKey("fpoff.fp.test"), true);
		}
	}
}
