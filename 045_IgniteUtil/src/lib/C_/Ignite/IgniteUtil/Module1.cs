/*
 * A command-line tool that maintains the rows of one SQL Server table of service types. It can
 * insert rows read from an XML file, delete a row by AspID, print the rows as a text table, or
 * write them back out as XML in the same layout the insert path reads. Main walks the arguments
 * left to right and runs each action as soon as it meets it, so the shared server name must be set
 * before the actions that should use it. Each action opens its own connection with Windows
 * authentication, and only the install path wraps its work in a transaction.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace Minonex.Services.Ignite.IgniteUtil
{
    class IgniteUtil
    {
        /// <summary>
        /// Server used by every action's connection string; it stays "(local)" unless a database
        /// switch replaces it earlier on the command line.
        /// </summary>
        private static string DBServer = "(local)";
        /// <summary>
        /// A three-part table name spliced into each query as text, because SQL parameters can
        /// carry values but not table names.
        /// </summary>
        private static string DBTable = "[Minonex_WVH_Configuration].[dbo].[IgniteType]";
        
        [STAThread]
        static void Main(string[] args)
        {
            // With no arguments the help text is printed and the loop below runs zero times, so
            // the program simply ends.
            if (args.Length == 0)
            {
                ShowHelpMessage();
            }

            try 
            {
                // Actions run in argument order. For example, "-db srv -i a.xml" installs on srv,
                // but "-i a.xml -db srv" installs on (local) and the later switch has no effect.
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "/i":
                        case "-i":
                        case "/install":
                        case "--install":
                            // Advancing i consumes the next argument as this switch's value, so
                            // the loop will not treat that value as a switch.
                            i++;
                            EnsureArgument(args, i);
                            Install(args[i]);
                            break;
                        case "/u":
                        case "-u":
                        case "/uninstall":
                        case "--uninstall":
                            i++;
                            EnsureArgument(args, i);
                            Uninstall(args[i]);
                            break;
                        case "/l":
                        case "-l":
                        case "/list":
                        case "--list":
                            List();
                            break;
                        case "/d":
                        case "-d":
                        case "/dump":
                        case "--dump":
                            Dump();
                            break;
                        case "/?":
                        case "/h":
                        case "-h":
                        case "/help":
                        case "--help":
                            ShowHelpMessage();
                            break;
                        case "/db":
                        case "-db":
                        case "/database":
                        case "--database":
                            i++;
                            EnsureArgument(args, i);
                            // Only changes the server for actions that come after this switch.
                            DBServer = args[i];
                            break;
                        default:
                            // Any unknown token, including a stray extra value, aborts the rest of
                            // the arguments; actions already run are not undone.
                            throw new Exception("Invalid argument");
                    }
                }
            }
                
            catch (Exception ex)
            {
                // Catching here ends the whole argument walk on the first failure and turns it
                // into a message rather than a crash.
                Console.Error.WriteLine("Error running IgniteUtil: {0}", ex.Message);
                Console.Error.WriteLine("");
                Console.Error.WriteLine("Use /help for usage information.");
            }
        }

        private static void Install(string filename)
        {
            string connstr = String.Format("Connect Timeout=30;Data Source={0};Trusted_Connection=Yes", DBServer);

            using(SqlConnection sqlconn = new SqlConnection(connstr))
            {
                sqlconn.Open();
                // One transaction covers every Service element in the file, so a file is installed
                // completely or not at all.
                SqlTransaction transaction = sqlconn.BeginTransaction();
                try 
                {
                    Install(sqlconn, transaction, filename);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // Rolls back every row inserted from this file so far. The rethrow lets Main
                    // print its own error and stop processing further arguments.
                    transaction.Rollback();
                    Console.Error.WriteLine("Failed to install services: {0}", ex.Message);
                    throw;
                }
                sqlconn.Close();
            }
        }

        private static void Install(SqlConnection sqlconn, SqlTransaction transaction, string filename)
        {
            XmlDocument xDoc = new XmlDocument();
            // The file is loaded in full; a missing or malformed file throws here, before any
            // insert is made.
            xDoc.Load(filename);
            
            XmlElement root = xDoc.DocumentElement;

            // Locate all Services
            XmlNodeList nodes = root.SelectNodes("Service");

            // Register each service
            foreach (XmlNode node in nodes)
            {
                // These five elements are required: if one is absent, the indexer returns null and
                // InnerText throws, which rolls back the file's earlier inserts.
                string AspID = node["AspID"].InnerText;
                string Caption = node["Caption"].InnerText;
                string Title = node["Title"].InnerText;
                string Desc = node["Description"].InnerText;
                string Category = node["Category"].InnerText;
                // AddURL and ManageURL are optional, and a missing element becomes null rather
                // than an error.
                string AddUrl = node["AddURL"] == null ? null : node["AddURL"].InnerText;
                string ManageUrl = node["ManageURL"] == null ? null : node["ManageURL"].InnerText;
                // The presence of AddURL alone picks the insert shape. A ManageURL given without
                // an AddURL is ignored, because the five-column insert has no slot for it.
                if (AddUrl == null)
                {
                    AddMinonexIgniteService(sqlconn, transaction,
                        AspID, Caption, Title, Desc, Category);
                }
                else
                {
                    AddThirdPartyService(sqlconn, transaction,
                        AspID, Caption, Title, Desc, Category, AddUrl, ManageUrl);
                }
            }
        }

        private static void AddMinonexIgniteService(SqlConnection sqlconn, SqlTransaction transaction,
            string AspID, string Caption, string Title, string Desc, string Category)
        {
            // Build the Insert query
            string QueryColumns = "[AspID], [Caption], [Title], [Description], [Category]";
            string QueryValues = "@AspID, @Caption, @Title, @Description, @Category";

            // Only the table name is formatted into the text; every value goes in as a parameter.
            string Query = string.Format("INSERT INTO {0} ( {1} ) VALUES ( {2} )", DBTable, QueryColumns, QueryValues);

            SqlCommand mySqlCmd = new SqlCommand(Query, sqlconn, transaction);
            mySqlCmd.Parameters.AddWithValue("@AspID", AspID);
            mySqlCmd.Parameters.AddWithValue("@Caption", Caption);
            mySqlCmd.Parameters.AddWithValue("@Title", Title);
            mySqlCmd.Parameters.AddWithValue("@Description", Desc);
            mySqlCmd.Parameters.AddWithValue("@Category", Category);
            mySqlCmd.ExecuteNonQuery();
            Console.WriteLine(String.Format("Ignite Service type {0} added", AspID));
        }

        private static void AddThirdPartyService(SqlConnection sqlconn, SqlTransaction transaction,
            string AspID, string Caption, string Title, string Desc, string Category, string AddUrl, string ManageUrl)
        {
            // Build the Insert query
            string QueryColumns = "[AspID], [Caption], [Title], [Description], [Category], [AddURL], [ManageURL]";
            string QueryValues = "@AspID, @Caption, @Title, @Description, @Category, @AddURL, @ManageURL";

            string Query = string.Format("INSERT INTO {0} ( {1} ) VALUES ( {2} )", DBTable, QueryColumns, QueryValues);

            SqlCommand mySqlCmd = new SqlCommand(Query, sqlconn, transaction);
            mySqlCmd.Parameters.AddWithValue("@AspID", AspID);
            mySqlCmd.Parameters.AddWithValue("@Caption", Caption);
            mySqlCmd.Parameters.AddWithValue("@Title", Title);
            mySqlCmd.Parameters.AddWithValue("@Description", Desc);
            mySqlCmd.Parameters.AddWithValue("@Category", Category);
            mySqlCmd.Parameters.AddWithValue("@AddURL", AddUrl);
            // SqlClient treats a parameter whose value is null as not supplied, so a missing
            // ManageURL is passed as DBNull.Value to store SQL NULL.
            mySqlCmd.Parameters.AddWithValue("@ManageURL", (object)ManageUrl ?? DBNull.Value);
            mySqlCmd.ExecuteNonQuery();
            Console.WriteLine(String.Format("Service {0} added", Caption));
        }

        private static void Uninstall(string aspid)
        {
            string connstr = String.Format("Connect Timeout=30;Data Source={0};Trusted_Connection=Yes", DBServer);

            using(SqlConnection sqlconn = new SqlConnection(connstr))
            {
                sqlconn.Open();
                // Runs outside any transaction. The deleted message below prints whether or not a
                // row matched, because the affected-row count is not checked.
                string query = string.Format("DELETE FROM {0} WHERE AspID = @AspID", DBTable);
                SqlCommand mySqlCmd = new SqlCommand(query, sqlconn);
                mySqlCmd.Parameters.AddWithValue("@AspID", aspid);
                mySqlCmd.ExecuteNonQuery();
                sqlconn.Close();
            }
            Console.WriteLine(String.Format("Service type {0} deleted", aspid));
        }

        private static void List()
        {
            string connstr = String.Format("Connect Timeout=30;Data Source={0};Trusted_Connection=Yes", DBServer);

            using(SqlConnection sqlconn = new SqlConnection(connstr))
            {
                sqlconn.Open();
                SqlCommand mySqlCmd = new SqlCommand(String.Format("SELECT * FROM {0}", DBTable), sqlconn);
                SqlDataReader dataReader = mySqlCmd.ExecuteReader();
                
                // Left-aligned columns padded to 20, 20, 20 and 15 characters. Longer values are
                // not cut, so they push the following columns to the right.
                string fmt = "{0,-20} {1,-20} {2,-20} {3,-15}";
                string row;
                Console.WriteLine(String.Format(fmt, "AspID", "Caption", "Title", "Category"));
                Console.WriteLine(new string('-', 79));

                while (dataReader.Read())
                {
                    row = String.Format(fmt,
                        dataReader["AspID"],
                        dataReader["Caption"],
                        dataReader["Title"],
                        dataReader["Category"]);
                    Console.WriteLine(row);
                }
                sqlconn.Close();
            }
        }

        private static void Dump()
        {
            // Writes XML straight to standard output so it can be redirected to a file and later
            // fed back to the install switch.
            XmlTextWriter dumpFile = new XmlTextWriter(Console.Out);
            dumpFile.Indentation = 4;
            dumpFile.IndentChar = ' ';
            dumpFile.Formatting = Formatting.Indented;
            try
            {
                string connstr = String.Format("Connect Timeout=30;Data Source={0};Trusted_Connection=Yes", DBServer);

                using(SqlConnection sqlconn = new SqlConnection(connstr))
                {
                    sqlconn.Open();
                    SqlCommand mySqlCmd = new SqlCommand(String.Format("SELECT * FROM {0}", DBTable), sqlconn);
                    SqlDataReader dataReader = mySqlCmd.ExecuteReader();
                    dumpFile.WriteStartElement("IgniteServices");
                    while (dataReader.Read())
                    {
                        dumpFile.WriteStartElement("Service");
                        dumpFile.WriteElementString("AspID", dataReader["AspID"].ToString());
                        dumpFile.WriteElementString("Caption", dataReader["Caption"].ToString());
                        dumpFile.WriteElementString("Title", dataReader["Title"].ToString());
                        dumpFile.WriteElementString("Category", dataReader["Category"].ToString());
                        dumpFile.WriteElementString("Description", dataReader["Description"].ToString());
                        // DBNull.ToString() returns an empty string, so both NULL and empty URLs
                        // are left out. A re-installed dump then takes the five-column insert for
                        // those rows.
                        if (dataReader["AddURL"].ToString() != string.Empty)
                        {
                            dumpFile.WriteElementString("AddURL", dataReader["AddURL"].ToString());
                        }
                        if (dataReader["ManageURL"].ToString() != string.Empty)
                        {
                            dumpFile.WriteElementString("ManageURL", dataReader["ManageURL"].ToString());
                        }
                        dumpFile.WriteEndElement();
                    }
                    dumpFile.WriteEndElement();
                    sqlconn.Close();
                }
            }
            finally
            {
                // In the finally block, so the writer is closed even when the connection or query
                // throws.
                dumpFile.Close();
            }
        }

        private static void EnsureArgument(string[] args, int i)
        {
            // Here i is the index already advanced past the switch. For args {"/i"}, i is 1 and 1
            // >= 1, so this throws and Main reports the missing argument.
            if (i >= args.Length)
            {
        throw new Exception("Missing an argument");
            }
        }

        /// <summary>
        /// Writes to standard output and does not stop processing, so switches after a help switch
        /// still run.
        /// </summary>
        private static void ShowHelpMessage()
        {
            Console.WriteLine("Minonex Corporation Ignite service utility");
            Console.WriteLine("Copyright (c) Minonex Corporation 2004. All rights reserved.");
            Console.WriteLine("");
            Console.WriteLine("Usage: IgniteUtil [/db database] [ /u | /uninstall aspid ] [ /i | /install filename ] [ /list ]");
            Console.WriteLine("");
            Console.WriteLine("/db sets the data base to use. By default it uses \"(local)\"");
            Console.WriteLine("");
            Console.WriteLine("/list lists all currently installed Ignite services.");
            Console.WriteLine("");
            Console.WriteLine("/dump dumps all currently installed Ignite services as xml.");
            Console.WriteLine("");
            Console.WriteLine("/u or /uninstall Uninstalls Ignite service with the aspid given.");
            Console.WriteLine("");
            Console.WriteLine("/i or /install installs all services listed in the given file.");
            Console.WriteLine("");
            Console.WriteLine("The format of the installation file is:");
            Console.WriteLine("");
            Console.WriteLine("<IgniteServices>");
            Console.WriteLine("    <Service>");
            Console.WriteLine("        <AspID>myid</AspID>");
            Console.WriteLine("        <Title>My title</Title>");
            Console.WriteLine("        <Caption>The caption of the service</Caption>");
            Console.WriteLine("        <Description>The description of the service</Description>");
            Console.WriteLine("        <Category>The service it is tied to</Category>");
            Console.WriteLine("        [<AddURL>http://myaddurl/</AddURL>");
            Console.WriteLine("         <ManageUrl>http://mymanageurl/</ManageUrl>]");
            Console.WriteLine("    </Service>");
            Console.WriteLine("    ...");
            Console.WriteLine("</IgniteServices>");
            Console.WriteLine("");
        }
    }
}
