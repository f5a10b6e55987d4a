using System;
using LanmeFen.WVH;
using Minonex.PEConnection;
using Minonex.WVH;
using Xunit;

namespace Minonex.Tests
{
	// Service plug-ins run by the engine for a site, on this machine as README's start sets it up (its registry
	// seeded, so the plug-ins reach their servers in-process).
	[Collection("Web")]
	public class PluginServicesTests
	{
		private WebFixture web;

		public PluginServicesTests(WebFixture web)
		{
			this.web = web;
		}

		VirtualServiceComponentKey AddSite(string name, string component)
		{
			VirtualServiceComponentData data = new VirtualServiceComponentData();
			data.ComponentName = component;
			return web.AddSite(name, name, data);
		}

		static EDictionary SqlDataSource(string name)
		{
			EDictionary dsn = new EDictionary();
			dsn["DataSourceName"] = name;
			dsn["Driver"] = "SQL";
			dsn["SQLServer"] = "localhost";
			dsn["DefaultDatabase"] = name;
			return dsn;
		}

		// ODBC's server writes the data source under HKLM\SOFTWARE\ODBC, after looking up the SQL Server driver's
		// DLL in ODBCINST.INI: no ODBC driver is installed here, so the add fails there and lists nothing
		[Fact]
		public void AnOdbcDataSourceRunsUpToTheDriverLookupWhichThisHostLacks()
		{
			ProvEngineConn admin = web.Engine("admin", "minonex");
			VirtualServiceComponentKey odbc = AddSite("odbc.plugin.test", "odbc");
			SDPException failed = Assert.Throws<SDPException>(() => admin.InvokeSvcMethodOnSite(odbc, "AddODBCDataSource", SqlDataSource("sales")));
			Assert.Equal("Minonex.WVH.CatchAllODBCException", failed.ExcDetails.Type);
			Assert.Equal(0, ((EDictionary) admin.InvokeSvcMethodOnSite(odbc, "GetAllDataSource")).Count);
		}

		// the site administrator's ODBC pages: the data sources list, its add page refusing an empty name, and an
		// add that reaches the back end, whose failure here (see above) the page shows
		[Fact]
		public void TheOdbcAddPageRefusesAnEmptyNameAndShowsTheBackEndsFailure()
		{
			VirtualServiceComponentKey odbc = AddSite("odbcpage.plugin.test", "odbc");
			Browser admin = new Browser(web.Base).Get("login/testlogin.aspx?user=adm-odbcpage.plugin.test&password=pw");
			Assert.Contains("Add SQL Server Data Source Add Access Data Source", admin.Get("siteadmin/services/ODBC/list.aspx?vscid=" + odbc.ID).Text);
			const string ADD = "siteadmin/services/ODBC/add.aspx?type=sql";
			admin.Get(ADD).Submit(ADD, "Add", admin.Field("DataSourceName"), "", admin.Field("Server"), "localhost", admin.Field("Database"), "sales");
			Assert.Contains("Data Source Name is required.", admin.Text);
			admin.Get(ADD).Submit(ADD, "Add", admin.Field("DataSourceName"), "sales", admin.Field("Server"), "localhost", admin.Field("Database"), "sales");
			Assert.Contains("Could not add the data source:", admin.Text);
			Assert.Equal(0, ((EDictionary) web.Engine("admin", "minonex").InvokeSvcMethodOnSite(odbc, "GetAllDataSource")).Count);
			web.Engine("admin", "minonex").DeleteSite(new OUKey("odbcpage.plugin.test"), true);
		}
	}
}
