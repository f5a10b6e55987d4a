/*
 * Registers an MSDE service component with the hosting frontend and renders an organization page
 * that lists its databases. CommonDefinitions holds the component name, version and ID, and both
 * plugin classes report that ID as PluginID. The overview page gets its backend through
 * MSDEsvcOrgAdminPage.VSCBackend. It binds a Fliplist to MSDEDBListData, which calls ListDatabases
 * and turns the returned name-to-user Hashtable into a two-column DataView.
 */
namespace Minonex.Services.MSDE
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Data;

	using Minonex.CP.siteadmin;
	using LanmeFen.UI;
	using LanmeFen.UI.Fliplist;
	using Minonex.WVH.ServiceFrontendPlugin;

	/// <summary>
	/// Forwards each call by name through Invoke; the casts expect a string and a Hashtable back
	/// and throw InvalidCastException on any other non-null type.
	/// </summary>
	public class MSDESvcVSCBackend : VirtualServiceComponentBackendWrapper {
		/// <summary>
		/// Left null by this class; the VSCBackend getter below throws while it stays null.
		/// </summary>
		public MSDEVSCConfig Config = null;

		public string GetLogFileURL()
		{
			return (string) Invoke("GetViewLogURL", new object[] {});
		}

		public Hashtable ListDatabases() {
			object[] args = new object[] {};
			return (Hashtable) Invoke("ListDatabases", args);
		}
	}

	public class CommonDefinitions
	{
		/// <summary>
		/// Takes a message ID and returns the localized text from the global string table.
		/// </summary>
		public static string _(string str)
		{
			return LanmeFen.UI.I18N.GlobalStrings.GetString(str);
		}

		public static string ComponentName
		{
			get
			{
				return "msde";
			}
		}

		public static string ComponentVersion
		{
			get
			{
				return "1.5.0";
			}
		}

		public static string LongName
		{
			get
			{
				return _("MSGID_WVH_1D993D8");
			}
		}

		/// <summary>
		/// Builds a new ID from name and version on each access, so both plugin classes identify
		/// the same component and version.
		/// </summary>
		public static WVH.ServiceComponentID ServiceComponentID
		{
			get
			{
				return new WVH.ServiceComponentID(ComponentName,
					ComponentVersion);
			}
		}

		public static string GUID
		{
			get
			{
				return "{4974F11D-3139-407B-B45A-CD074D85477F}";
			}
		}
	}

	public class MSDEsvcOrgAdminPage : VirtualServiceComponentOrgAdminPage
	{
		private MSDESvcVSCBackend _VSCBackend;

		protected virtual MSDESvcVSCBackend VSCBackend
		{
			get {
				// Creates one backend per page instance and reuses it on later accesses.
				if (_VSCBackend == null)
					_VSCBackend = new MSDESvcVSCBackend();
				// Checked on every access, not only on creation, so callers get a localized error
				// until Config is assigned.
				if (_VSCBackend.Config == null)
					throw new Exception(_("MSGID_WVH_1A2B00D6"));
				return _VSCBackend;
			}
		}
	}

	public class MSDEComponentInstance : WVH.ServiceFrontendPlugin.ServiceComponentInstance
	{
		#region Constructor
		public MSDEComponentInstance() : base()
		{
		}
		#endregion

		#region Required Members
		public override WVH.ServiceComponentID PluginID
		{
			get
			{
				return CommonDefinitions.ServiceComponentID;
			}
		}
		#endregion

		#region Optional Items
		public override string Icon
		{
			get
			{
				return "msde.gif";
			}
		}

		public override string OverviewPage
		{
			get
			{
				return null;
			}
		}

		public override string EditPage
		{
			get
			{
				return null;
			}
		}
		#endregion
	}

	public class MSDEVirtualServiceComponent : WVH.ServiceFrontendPlugin.VirtualServiceComponent
	{
		public MSDEVSCConfig Config = null;
		#region Constructor
		public MSDEVirtualServiceComponent()
		{
		}
		#endregion

		#region Required Members

		public override WVH.ServiceComponentID PluginID
		{
			get { return CommonDefinitions.ServiceComponentID; }
		}

		public override ServiceComponentForm CreateForm()
		{
			return null;
		}

		public override ServiceComponentForm EditForm()
		{
			return null;
		}

		public override ServiceComponentForm OverviewForm()
		{
			return null;
		}
		#endregion

		#region Optional Members
		public override string EditPage
		{
			get
			{
				return null;
			}
		}
		public override string OverviewPage
		{
			get
			{
				return "overviewMSDE.aspx";
			}
		}
		public override ShortcutLink[] Shortcuts
		{
			get
			{
				ArrayList shortcuts = new ArrayList();
				// The only shortcut opens the overview page with the "_top" target.
				shortcuts.Add(new ShortcutLink(_("MSGID_WVH_13E478CA"),"overviewMSDE.aspx","_top"));
				return ((ShortcutLink[])shortcuts.ToArray(typeof(ShortcutLink)));
			}
		}
		public override string Icon
		{
			get
			{
				return "msde.gif";
			}
		}

		public override QuotaObject[] QuotaObjects
		{
			get
			{
				// Declares exactly one quota object, built from two GUID strings and the value
				// 1000.
				QuotaObject[] quotas = new QuotaObject[1];
				quotas[0] = new QuotaObject( "A053B184-325C-4f0b-9F45-0A3E095667CE",
					"0D25F841-D9F1-43EF-B0E3-B2B2C2466B55",
					1000d );
				return quotas;
			}
		}
		#endregion
	}

	/// <summary>
	/// List the databases of the organization 
	///  
	/// </summary>

	public class MSDEOverview : MSDEsvcOrgAdminPage
	{
		//-------------------------------------------------------------------------
		// Function  : RenderForm
		//
		// Description
		// - add controls to the overview page of the service
		//-------------------------------------------------------------------------
		public override void RenderForm()
		{
			Html h = new Html();
			MSDEDBList dbList = new MSDEDBList();
			// Reading VSCBackend here means a missing Config throws before anything is added to
			// the page.
			MSDEDBListData dbListData  = new MSDEDBListData(VSCBackend);
			dbList.DataSource = dbListData;
			h+=dbList;
			SetHtml(h);
		}

		internal class MSDEDBList:Fliplist
		{
			protected override void OnInit(EventArgs e)
			{
				base.OnInit (e);
				ID = "dbList";
				Title = _("MSGID_WVH_202FE060");
				ShowAlwaysAllItems = true;
				// Column keys "dbname" and "adminuser" must match the DataTable column names built
				// in GetData, or the cells stay empty.
				AddColumn("dbname",_("MSGID_WVH_1251358B"),true,false,false);
				AddColumn("adminuser",_("MSGID_WVH_7188B70"),true,false,false);
			}
		}

		internal class MSDEDBListData:LanmeFen.DataSource
		{
			MSDESvcVSCBackend _backend;
			public MSDEDBListData(MSDESvcVSCBackend backend)
			{
				_backend = backend;
			}
			protected override DataView GetData()
			{
				Hashtable listing = _backend.ListDatabases();

				// A null result becomes an empty table, so the list shows zero rows instead of
				// failing.
				if (listing == null) {
					listing = new Hashtable();
				}

				DataTable data = new DataTable("Fliplist Data Table");
				data.Columns.Add(new DataColumn("dbname",typeof(string)));
				data.Columns.Add(new DataColumn("adminuser",typeof(string)));

				// Each key is a database name and its value the admin user; for example
				// {"sales":"sa"} yields one row with dbname "sales" and adminuser "sa". Hashtable
				// order is unspecified, so row order is not fixed, and a non-string key throws on
				// the cast.
				foreach(string dbName in (IEnumerable)(listing.Keys)) {
					DataRow row = data.NewRow();
					row["dbname"] = dbName;
					row["adminuser"] = listing[dbName];
					data.Rows.Add(row);
				}

				return data.DefaultView;
			}
		}
	}
}
