/*
 * Wraps the Microsoft IE WebControls tree and fills it by reflection from an array of arbitrary
 * objects. Each object becomes a node, and a TreeViewTemplate keyed by the object's runtime type
 * names the public field that supplies the node text. Each non-empty array field recurses into
 * child nodes, optionally under an extra captioned grouping node. Every node's index maps back to
 * its source object, so a selection postback can be resolved with GetSelectedResourceInfo. That
 * postback is re-raised as a Command event carrying the old and new indices. DataSource and
 * templates must be set before child controls are created.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;

using LanmeFen.UI.I18N;

namespace LanmeFen.UI.TreeView
{
	/// <summary>
	/// TreeView class
	/// </summary>
	public class TreeView : System.Web.UI.WebControls.WebControl, 
		System.Web.UI.INamingContainer, IGlobalization
	{
		private object[] datasource;
		private Microsoft.Web.UI.WebControls.TreeView treeview;
		private TreeViewTemplate template;
		/// <summary>
		/// Maps the index strings returned by GetNodeIndex to the data objects. It is filled only
		/// while ConstructTree runs.
		/// </summary>
		private Hashtable IndexToObject;

		public event CommandEventHandler Command;
		
		/// <summary>
		/// TreeView Constructor.
		/// </summary>
		public TreeView()
		{
			treeview = new Microsoft.Web.UI.WebControls.TreeView();
			template = new TreeViewTemplate();
			IndexToObject = new Hashtable();
		}
		/// <summary>
		/// DataSource property.
		/// </summary>
		public object[] DataSource
		{
			get
			{
				return datasource;
			}
			set
			{
				datasource = value;
			}
		}
		/// <summary>
		/// Template property.
		/// </summary>
		public TreeViewTemplate Template
		{
			get
			{
				return template;
			}
			set
			{
				template = value;
			}
		}
		/// <summary>
		/// OnSelectedIndexChanged method.
		/// </summary>
		public void OnSelectedIndexChanged(Object sender, Microsoft.Web.UI.WebControls.TreeViewSelectEventArgs e)
		{
			// OldNode and NewNode are node index strings, the same kind of key that IndexToObject
			// uses.
			CommandEventArgs args = new CommandEventArgs(e);
			args.CommandName = "index";
			args.OldIndex = e.OldNode;
			args.NewIndex = e.NewNode;
			OnCommand(args);
		}
		/// <summary>
		/// OnCommand method.
		/// </summary>
		private void OnCommand(CommandEventArgs e)
		{
			// The sender passed to handlers is the inner tree control, not this wrapper.
			if (Command != null)
				Command(treeview, e);
		}
		/// <summary>
		/// GetSelectedResourceInfo method.
		/// </summary>
		public object GetSelectedResourceInfo(string index)
		{
			// An index that was never recorded during ConstructTree gives null, because a
			// Hashtable lookup returns null for a missing key.
			return IndexToObject[index];
		}
		/// <summary>
		/// ConstructTree method.
		/// </summary>
		private void ConstructTree(object[] root, Microsoft.Web.UI.WebControls.TreeNodeCollection nodes)
		{
			for (int j = 0; j < root.Length; j++)
			{
				object so = root[j];

				Type t = so.GetType();
				FieldInfo[] fields = t.GetFields();

				Microsoft.Web.UI.WebControls.TreeNode treenode
					= new Microsoft.Web.UI.WebControls.TreeNode();
				nodes.Add(treenode);

				IndexToObject[treenode.GetNodeIndex()] = so;

				// There is one counter per template slot, reset for each object. For example, if
				// an object has two array fields of a type whose template has DisplayName
				// {"A","B"}, the first group node gets "A" and the second gets "B".
				int[] count = new int[template.TemplateCount];
				for (int k = 0; k < template.TemplateCount; k++)
				{
					count[k] = 0;
				}

				foreach (FieldInfo ci in fields)
				{
					Type ct = ci.FieldType;

					TreeNodeTemplate tnt;
					// The template is looked up by the object's runtime type. The field whose name
					// equals the template's Name supplies the node text, and that field must hold
					// a string or the cast throws.
					tnt = template.GetTreeNodeTemplate(t);
					if (tnt != null && ci.Name.Equals(tnt.Name)) {
						treenode.Text = (string)ci.GetValue(so);
						if (tnt.ImageUrl != null)
							treenode.ImageUrl = tnt.ImageUrl;
/* en: the administrator node is expanded */
						if (treenode.Text.Equals("Administrator"))
							treenode.Expanded = true;
					}
					// Only array fields with at least one element produce children. The cast to
					// object[] needs an array of a reference type, because arrays of value types
					// such as int[] don't convert to object[].
					if (ct.IsArray
						&& ci.GetValue(so) != null
						&& ((object[])ci.GetValue(so)).Length != 0
						)
					{
						// For array fields the template is keyed by the array type itself, such as
						// typeof(Item[]), not by the element type.
						tnt = (TreeNodeTemplate)template.GetTreeNodeTemplate(ct);
						Microsoft.Web.UI.WebControls.TreeNodeCollection nextnodes;
						// When Nest and DisplayName are both set, children go under an extra
						// captioned node. Otherwise they attach directly beneath the object's own
						// node.
						if (tnt != null && tnt.Nest && tnt.DisplayName != null)
						{
							Microsoft.Web.UI.WebControls.TreeNode nest
								= new Microsoft.Web.UI.WebControls.TreeNode();
							nest.Text = (tnt.DisplayName[count[tnt.Count]++]);
							if (tnt.ImageUrl != null)
								nest.ImageUrl = tnt.ImageUrl;
							treenode.Nodes.Add(nest);
							nextnodes = nest.Nodes;
						}
						else
						{
							nextnodes = treenode.Nodes;
						}
						object[] so2;
						so2 = (object[])ci.GetValue(so);
						ConstructTree(so2, nextnodes);
					}
				}
			}
		}
		/// <summary>
		/// CreateChildControls method.
		/// </summary>
		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			
			// DataSource must be non-null by this point, or root.Length throws inside
			// ConstructTree.
			ConstructTree(datasource, treeview.Nodes);
			treeview.AutoPostBack = true;
			// With AutoPostBack on, a selection posts back immediately, which raises
			// SelectedIndexChange and then Command.
			treeview.SelectedIndexChange +=
				new Microsoft.Web.UI.WebControls.SelectEventHandler(OnSelectedIndexChanged);
			Controls.Add(treeview);
		}

		/// <summary>
		/// Looks up the localized string for the given key through GlobalStrings.
		/// </summary>
		public string _(string str)
		{
			return GlobalStrings.GetString(str);
		}
	}
	/// <summary>
	/// TreeViewTemplate class
	/// </summary>
	public class TreeViewTemplate
	{
		private Hashtable template;
		private int count;

		/// <summary>
		/// TreeViewTemplate constructor.
		/// </summary>
		public TreeViewTemplate()
		{
			template = new Hashtable();
			count = 0;
		}
		/// <summary>
		/// AddTreeNodeTempalte method.
		/// </summary>
		public void AddTreeNodeTemplate(
			Type type, bool nest, string[] displayname, string imageurl)
		{
			// The new template takes the current count as its slot in ConstructTree's counter
			// array. For example, three adds give slots 0, 1 and 2 and a TemplateCount of 3.
			TreeNodeTemplate tnt = new TreeNodeTemplate(type,
				nest, displayname, imageurl, count);
			AddTreeNodeTemplate(tnt);
		}
		/// <summary>
		/// AddTreeNodeTemplate method.
		/// </summary>
		public void AddTreeNodeTemplate(Type type, string name, string imageurl)
		{
			TreeNodeTemplate tnt = new TreeNodeTemplate(type, name, imageurl);
			AddTreeNodeTemplate(tnt);
		}
		/// <summary>
		/// AddTreeNodeTemplate method.
		/// </summary>
		public void AddTreeNodeTemplate(TreeNodeTemplate treenodetemplate)
		{
			// The table is keyed by Type, so a second template for the same type replaces the
			// first, though count still rises.
			template[treenodetemplate.Type] = treenodetemplate;
			count++;
		}
		/// <summary>
		/// GetTreeNodeTemplate method.
		/// </summary>
		public TreeNodeTemplate GetTreeNodeTemplate(Type type)
		{
			return (TreeNodeTemplate)template[type];
		}
		/// <summary>
		/// TreeNodeCount property.
		/// </summary>
		public int TemplateCount
		{
			get
			{
				return count;
			}
		}
	}
	/// <summary>
	/// TreeNodeTemplate class
	/// </summary>
	public class TreeNodeTemplate
	{
		private string[] displayname;
		private bool nest;
		private Type type;
		private string name;
		private string imageurl;

		/// <summary>
		/// Slot index into the per-object counter array. Only the nesting constructor sets it;
		/// otherwise it stays 0.
		/// </summary>
		private int count;

		/// <summary>
		/// TreeNodeTemplate constructor.
		/// </summary>
		public TreeNodeTemplate(Type type, bool nest, string[] displayname, string imageurl, int count)
		{
			this.type = type;
			this.nest = nest;
			this.displayname = displayname;
			this.imageurl = imageurl;
			this.count = count;
		}
		/// <summary>
		/// TreeNodeTemplate constructor.
		/// </summary>
		public TreeNodeTemplate(Type type, string name, string imageurl)
		{
			this.type = type;
			this.name = name;
			this.imageurl = imageurl;
		}
		/// <summary>
		/// DisplayName property.
		/// </summary>
		public string[] DisplayName
		{
			get
			{
				return displayname;
			}
			set
			{
				displayname = value;
			}
		}
		/// <summary>
		/// Count property.
		/// </summary>
		public int Count
		{
			get
			{
				return count;
			}
			set
			{
				count = value;
			}
		}
		/// <summary>
		/// Nest property.
		/// </summary>
		public bool Nest
		{
			get
			{
				return nest;
			}
			set
			{
				nest = value;
			}
		}
		/// <summary>
		/// Type property.
		/// </summary>
		public Type Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		/// <summary>
		/// Name property.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		/// <summary>
		/// ImageUrl property.
		/// </summary>
		public string ImageUrl
		{
		get
		{
			return imageurl;
		}
		set
		{
			imageurl = value;
		}
	}
	}
}
