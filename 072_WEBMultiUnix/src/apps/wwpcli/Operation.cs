/*
 * Parses command-line flags into shared static settings and per-instance fields, loads the chosen
 * XML through EXMLParser, then runs an overridable per-object step, in that order, from
 * PerformOperation. Failures in the XML and object steps are logged through LocalLog, which stays
 * silent in quiet mode, and then rethrown. Subclasses override PerformOperationOnObject and read
 * the parsed tree via XMLData and GetPropertyValue. They can obtain a handler through
 * ObjectInstance, which picks its class from the selected object type.
 */
#region using
using System;
using System.IO;
using LanmeFen.WVH;
using System.Collections;
using System.Reflection;
#endregion

namespace Minonex.WinPro.CLI
{
	/// <summary>
	/// Base class in which all commandline operation parser and generalized functions are defined.
	/// </summary>
	public class Operation
	{
		/// <summary>
		/// These three are static, so every Operation instance shares them and LocalLog can read
		/// QuietMode without an instance.
		/// </summary>
		private static string m_username;
		private static string m_userpass;
		private static bool m_quietmode;
		private	ObjectType m_objecttype;
		private	string m_xmlfile;	
		private bool m_isxmlfile;
		
		/// <summary>
		/// Parsed XML tree; it stays null until ParseXML runs.
		/// </summary>
		private EXMLNode root;
		public Operation()
		{
			// QuietMode is static, so each construction resets it to false until a later -q sets
			// it again.
			QuietMode = false;
		}
		
		public virtual void PerformOperation(string[] args)
		{
			// The command line must be parsed first because ParseXML reads XMLFileName; a
			// UsageException from here propagates without being logged.
			ParseCommandline(args);
			try
			{
				ParseXML();
			}
			catch(Exception e)
			{
				LocalLog.Log (string.Format("An error was encountered while parsing the xml. Error : {0}",e.Message));
				throw;
			}

			try
			{
				PerformOperationOnObject();
			}
			catch(MissingPropertyException)
			{
				LocalLog.Log (string.Format("An error was encountered while reading property "));
				throw;
			}
			catch(Exception e)
			{
                string err = "" ;
                // Both the stack trace and the message are logged.
                err = e.StackTrace.ToString() + " Message: " + e.Message.ToString() ;
				LocalLog.Log (string.Format("An error was encountered while performing the operation. Error : {0}",err));
				throw;
			}
		}
		
		protected virtual void ParseCommandline (string[] args)
		{
				// Here state -1 means a flag is expected, and states 1 to 5 mean the next argument
				// is the value for -t, -f, -s, -u or -p. For example, with "-t user -u bob", -t
				// sets state 1, "user" selects UserObject and resets the state, then -u sets state
				// 4 and "bob" becomes UserName.
				int state = -1;
				int ext_pos = -1;

				for(int i = 0; i<args.Length; i++)
				{
					if(state == -1)
					{
						switch(args[i].ToLower())
						{
							case "-t":
								state = 1;
								break;
							case "-f":
								XMLInFile = true;
								state = 2;
								break;
							case "-s":
								XMLInFile = false;
								state = 3;
								break;
							case "-u":
								state = 4;
								break;
							case "-p":
								state = 5;
								break;
							// -q takes no value, so state stays -1.
							case "-q":
								QuietMode = true;
								break;
							default:
								throw new UsageException();
						}
					}
					else
					{
						switch(state)
						{
							case 1:
								switch(args[i].ToLower())
								{
									case "org":
										CurrentObjectType = ObjectType.OrganizationObject;
										break;
										
									case "reseller":
										CurrentObjectType = ObjectType.ResObject;
										break;
									case "user":
										CurrentObjectType = ObjectType.UserObject;
										break;
									case "template":
										CurrentObjectType = ObjectType.TemplateObject;
										break;
									default:
										throw new UsageException();
								}
								break;
							case 2:
							{
								ext_pos = -1;
								XMLFileName = args[i];
								// This passes for any name containing "xml" in any position, such
								// as "a.XML" or "xmlnotes.txt".
								ext_pos = XMLFileName.ToLower().LastIndexOf("xml");
								if(ext_pos == -1)
								{
									throw new UsageException();
								}
								break;
							}
							case 3:
							{
								// Inline XML text is written to a new temporary file so that
								// ParseXML can load it by path, as with -f.
								string file_path = System.IO.Path.GetTempFileName();
								StreamWriter sw = new StreamWriter(file_path);
								sw.Write(args[i]);
								sw.Close();
								XMLFileName = file_path;
								break;
							}
							case 4:
								UserName = args[i];
								break;
							case 5:
								UserPass = args[i];
								break;
						}
						state = -1;
					}//else
				}

				// An object type, an XML source and both -u and -p values are required; a trailing
				// flag with no value ends up here.
				if (CurrentObjectType == ObjectType.UnknownObject || XMLFileName == null || 
					UserName == null || UserPass == null)
				{
					throw new UsageException();
				}
		}
		
		protected virtual void ParseXML()
		{
				root = EXMLParser.EXMLParse(XMLFileName);
		}
		
		protected virtual void PerformOperationOnObject()
		{
		}

		public	static	bool	QuietMode
		{
			get
			{
				return m_quietmode;
			}
			set
			{
				m_quietmode = value;
			}
		}
		static	public	string	UserName
		{
			get
			{
				return m_username;
			}
			set
			{
				m_username = value;
			}
		}
		static public string UserPass
		{
			get
			{
				return m_userpass;
			}
			set
			{
				m_userpass = value;
			}
		}
		protected ObjectType CurrentObjectType
		{
			get
			{
				return m_objecttype;
			}
			set
			{
				m_objecttype = value;
			}
		}
		protected bool XMLInFile
		{
			get
			{
				return m_isxmlfile;
			}
			set
			{
				m_isxmlfile = value;
			}
		}
		protected string XMLFileName
		{
			get
			{
				return m_xmlfile;
			}
			set
			{
				m_xmlfile = value;
			}
		}
		protected EXMLNode XMLData
		{
			get
			{
				return root;
			}
			set
			{
				root = value;
			}
		}
		protected IObjectOperations ObjectInstance
		{
			get
			{
				// For example, UserObject becomes "Minonex.WinPro.CLI.UserObject", which is
				// created from the executing assembly. That class must implement
				// IObjectOperations, and each get creates a new instance.
				string obj_name = CurrentObjectType.ToString();
				string assembly_name = (Assembly.GetExecutingAssembly()).ToString();
				obj_name = "Minonex.WinPro.CLI." + obj_name;
				System.Runtime.Remoting.ObjectHandle object_data = Activator.CreateInstance(assembly_name, obj_name);

				return (IObjectOperations)object_data.Unwrap();
			}
		}
		/// <summary>
		/// Returns the Text of the first "property" child whose name attribute equals propertyname
		/// with a case-sensitive match, or null if there is none.
		/// </summary>
		public static string GetPropertyValue(EXMLNode node,string propertyname)
		{
			EXMLNode[] elements = node.GetElements("property");
			foreach(EXMLNode ele in elements)
			{
				if(ele.GetAttribute("name").Equals(propertyname))
				{
					return ele.Text;
				}
			}
		
			return null;
		}

		/// <summary>
		/// Prints each entry as key[value], in Hashtable enumeration order.
		/// </summary>
		public	static	void	writeOutPut(Hashtable ht)
		{
			IDictionaryEnumerator hte = ht.GetEnumerator();
			while(hte.MoveNext()) 
				Console.WriteLine(hte.Key+"["+hte.Value+"]");	
		}
	}
}
