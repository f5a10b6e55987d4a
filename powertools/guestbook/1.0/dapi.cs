// The script of the Guestbook Power Tool (its DAPI: Minonex.Services.PowerTools.IDAPIInterface), which PTManager
// compiles from the tool's archive folder and runs for a site: install, reconfigure, remove, export and import an
// instance with the library's actions (in order, the done ones rolled back on an error), and the instance's
// settings that the install page starts from.
using System;
using System.Collections;
using Minonex.WVH;
using Minonex.Services.MySQL.backend;
using Minonex.Services.PowerTools;

public class GuestbookScript : PowerTool, IDAPIInterface
{
	public GuestbookScript(SiteInfo site, PowerToolXMLData data) : base(site, data)
	{
	}

	public GuestbookScript(SiteInfo site, PowerToolXMLData data, IDictionary instanceData) : base(site, data, instanceData)
	{
	}

	/// <summary>The guestbook's settings file (config.php) written from the instance's settings.</summary>
	private IAction Configure()
	{
		Hashtable settings = new Hashtable();
		settings["db_name"] = InstanceData["dbname"];
		settings["db_user"] = dbuser;
		settings["db_pass"] = InstanceData["dbpass"];
		settings["title"] = InstanceData["title"];
		return new UpdateConfFile("config.php", "php", settings);
	}

	public void Install()
	{
		ActionCollection actions = new ActionCollection();
		actions += new UnpackArchive();
		actions += new CreateToolDB();
		actions += new UpdateDB("CREATE TABLE entries (id int AUTO_INCREMENT PRIMARY KEY, name varchar(64), message text, posted timestamp DEFAULT CURRENT_TIMESTAMP) ENGINE=MyISAM\"");
		actions += Configure();
		ExecuteActions(actions, ActionType.INSTALL, true);
	}

	public void Reconfigure()
	{
		ActionCollection actions = new ActionCollection();
		actions += Configure();
		ExecuteActions(actions, ActionType.EDIT, false);
	}

	public void Upgrade()
	{
		throw new NotSupportedException("Guestbook 1.0 upgrades no earlier version.");
	}

	public void Remove()
	{
		ActionCollection actions = new ActionCollection();
		actions += new RemoveDB();
		actions += new RemoveToolFiles();
		ExecuteActions(actions, ActionType.REMOVE, false);
	}

	public void Export(string datafolderpath)
	{
		ActionCollection actions = new ActionCollection();
		actions += new ExportTables(datafolderpath);
		ExecuteActions(actions, ActionType.EXPORT, false);
	}

	public void Import(string datafolderpath)
	{
		ActionCollection actions = new ActionCollection();
		actions += new ImportTables(datafolderpath);
		actions += new CopyToolFiles(datafolderpath);
		ExecuteActions(actions, ActionType.IMPORT, false);
	}

	public IDictionary GetInstanceConfiguration()
	{
		return DSPFillInstance(new string[] { "dbname" });
	}
}

/// <summary>
/// The instance's database with the site's MySQL user, made with the password given (this installation has no MySQL
/// service that makes the user beforehand, as CreateDB expects), its folder linked into the site's mysql folder.
/// </summary>
public class CreateToolDB : CreateDB
{
	public override void Execute(PowerTool pt)
	{
		string dbName = pt.InstanceData["dbname"].ToString();
		string folder = string.Format(@"{0}\mysql\{1}", pt.Homedir, dbName);
		MySQLBackendLib.StrictCreateDB(dbName, pt.dbuser, pt.InstanceData["dbpass"].ToString(), folder);
		State["DataBaseCreated"] = true;
	}
}
