using System;
using System.Collections;
using System.IO;
using LanmeFen.DataBase;
using LanmeFen.WVH;
using Minonex.Services.msftpsvc;
using Minonex.Services.msftpsvc.Backend;
using Minonex.WVH;
using Minonex.WVH.ServiceBackendPlugin;
using Minonex.WVH.ServicePlugin;
using Xunit;

namespace Minonex.Tests
{
	// The FTP plug-in's back end (issue 21): the site's and the user's plug-ins as the engine's framework
	// creates and wires them, with the site's hosting (WebHosting's exports) given by the test. Their own
	// rules come first; the real work is the IIS FTP metabase and Windows accounts and ACLs, reached through
	// msftpBackendServer, where each call fails with the platform's error.
	public class FtpBackendTests
	{
		// The users the engine lists for the site.
		static VirtualServiceComponentUserData[] s_Users = new VirtualServiceComponentUserData[0];

		// What WebHosting's virtual service exports to the site's components, and the engine's user list.
		public class Hosting
		{
			public string Home;
			public bool IpBased;

			[Export]
			public string homedir { get { return Home; } }

			[Export]
			public bool IsIpbased { get { return IpBased; } }

			[Export]
			public string ip { get { return "127.0.0.1"; } }

			[Export]
			public bool GlobalChangeIPNotification { get { return false; } }

			[Export]
			public VirtualServiceComponentUserData[] ListGlobalVirtualServiceComponentUserData(SearchObject search, ServiceComponentKey component)
			{
				return s_Users;
			}
		}

		static msftpVirtualServiceComponent FtpSite(EDictionary config, bool ipBased)
		{
			PluginWiring wiring = new PluginWiring();
			Hosting hosting = new Hosting();
			hosting.Home = Path.Combine(Path.GetTempPath(), "ftp.site.test");
			hosting.IpBased = ipBased;
			wiring.AddExporter("WebHosting", hosting);
			wiring.AddExporter("ConfigManager", hosting);
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = "msftpsvc";
			data.ServerName = "localhost";
			data.OUID = new OUKey(21);
			data.config = config;
			SiteData site = new SiteData();
			site.Name = "ftp.site.test";
			site.ShortName = "ftp";
			site.OUID = new OUKey(21);
			site.AdminUserName = "adm-ftp";
			msftpVirtualServiceComponent ftp = (msftpVirtualServiceComponent) wiring.Create("msftpsvc", typeof(msftpVirtualServiceComponent), data, null, site);
			wiring.Wire(ftp);
			return ftp;
		}

		// A site's FTP is provisioned on the server as the site's anonymous Windows account, a new IIS FTP site and
		// its folders; the port of the default FTP site (21) is only for an IP-based site.
		[Fact]
		public void ProvisionRefusesPort21ForANameBasedSiteAndElseFailsAtTheWindowsAccount()
		{
			EDictionary config = new EDictionary();
			config["FtpPort"] = 21;
			Assert.Throws<FTPOrgProvisionInvalidPortException>(() => FtpSite(config, false).Provision());

			config["FtpPort"] = 0;
			FTPOrgProvisionException failed = Assert.Throws<FTPOrgProvisionException>(() => FtpSite(config, false).Provision());
			Assert.Equal("Unable to create anonymous user for the ftp site", failed.ExcDetails.Args[0]);
			Assert.Equal("uploaders#21", config["UploaderGrpName"]);
		}

		// A virtual directory's content folder must lie inside the site's folder and its name have at most 255
		// characters; the list, a directory's path and the log schedule are read and written in the IIS metabase.
		[Fact]
		public void AVirtualDirectoryOutsideTheSiteIsRefusedAndTheMetabaseJobsFail()
		{
			EDictionary config = new EDictionary();
			config["Index"] = 3;
			msftpVirtualServiceComponent ftp = FtpSite(config, true);
			Exception outside = Assert.Throws<ArgumentException>(() => ftp.CreateVirtualDirectory(VirtualDir("pub", "../../etc")));
			Assert.Contains("within the site folder", outside.Message);
			Hashtable longName = new Hashtable();
			longName["Name"] = new string('d', 256);
			Assert.Contains("255 characters", Assert.Throws<Exception>(() => new msftpBackendServer().CreateVirtualDirectory(longName)).Message);

			Assert.Equal("System.UriFormatException", Metabase(() => ftp.ListVirtualDirectory("")).GetType().FullName);
			Assert.Equal("System.UriFormatException", Metabase(() => ftp.GetVirtualDirectoryPath("", "pub")).GetType().FullName);
			Assert.Equal("System.UriFormatException", Metabase(() => ftp.GetLogSchedule(3)).GetType().FullName);
			Assert.Equal("System.NotImplementedException", Metabase(() => ftp.SetLogSchedule(3, 1, 20)).GetType().FullName);
		}

		// What the call threw, from the metabase's DirectoryEntry.
		static Exception Metabase(Action call)
		{
			Exception failed = Assert.ThrowsAny<Exception>(call);
			Assert.Contains("System.DirectoryServices.DirectoryEntry", failed.StackTrace);
			return failed;
		}

		// The site's users' disk usage: each FTP user's home directory, in bytes.
		[Fact]
		public void TheUsersDiskUsageIsWhatTheirHomesHold()
		{
			string home = Path.Combine(Path.GetTempPath(), "ftp-user-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(home, "docs"));
			File.WriteAllBytes(Path.Combine(home, "a.txt"), new byte[300]);
			File.WriteAllBytes(Path.Combine(home, "docs/b.txt"), new byte[700]);
			try
			{
				VirtualServiceComponentUserData user = new VirtualServiceComponentUserData();
				user.UserName = "ann";
				user.config = new EDictionary();
				user.config["homedir"] = home;
				s_Users = new VirtualServiceComponentUserData[] { user };
				EDictionary usage = FtpSite(new EDictionary(), true).GetUserDiskUsage();
				Assert.Equal(1, usage.Count);
				Assert.Equal(1000L, usage["ann"]);
			}
			finally
			{
				s_Users = new VirtualServiceComponentUserData[0];
				Directory.Delete(home, true);
			}
		}

		// A user's FTP is a virtual directory of the site's FTP site, made in the metabase; the site's user
		// count only grows when it is made.
		[Fact]
		public void AUsersProvisionFailsAtTheMetabaseAndTheSiteCountsNoUser()
		{
			EDictionary siteConfig = new EDictionary();
			siteConfig["Index"] = 3;
			siteConfig["CurrentUsersCount"] = 0L;
			msftpVirtualServiceComponent ftp = FtpSite(siteConfig, true);
			PluginWiring wiring = new PluginWiring();
			Hosting hosting = new Hosting();
			hosting.Home = Path.Combine(Path.GetTempPath(), "ftp.site.test");
			wiring.AddExporter("WebHosting", hosting);
			VirtualServiceComponentUserData data = new VirtualServiceComponentUserData();
			data.ComponentName = "msftpsvc";
			data.ServerName = "localhost";
			data.SiteName = "ftp.site.test";
			data.config = new EDictionary();
			UserData user = new UserData();
			user.UserName = "ann";
			object ftpUser = wiring.Create("msftpsvc", typeof(msftpVirtualServiceComponent).Assembly.GetType("Minonex.Services.msftpsvc.Backend.msftpVirtualServiceComponentUser"),
				data, ftp, null, null, user);
			wiring.Wire(ftpUser);
			FtpUserProvisionException failed = Assert.Throws<FtpUserProvisionException>(() => ((VirtualServiceComponentUser) ftpUser).Provision());
			Assert.Equal("ann", failed.ExcDetails.Args[1]);
			Assert.Equal(0L, Convert.ToInt64(siteConfig["CurrentUsersCount"]));
		}

		static EDictionary VirtualDir(string name, string homedir)
		{
			VirtualDirectoryInfo info = new VirtualDirectoryInfo();
			info.ParentPath = "";
			info.Name = name;
			info.HomeDir = homedir;
			info.IISPermRead = true;
			return new EDictionary(info.ToHashtable());
		}
	}
}
