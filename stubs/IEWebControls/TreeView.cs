// Stand-in for the Internet Explorer WebControls TreeView (Microsoft.Web.UI.WebControls), which no registry
// serves. Only the members that the control panel calls: a server-side tree of nodes addressed by their
// dotted index ("0.2.1"), rendered as nested lists, with expand, collapse and select posted back.
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Web.UI.WebControls
{
	public enum ExpandableValue
	{
		Auto,
		Always,
		CheckOnce
	}

	public class CssCollection
	{
		private string m_Css;

		public CssCollection(string css)
		{
			m_Css = css;
		}

		public override string ToString()
		{
			return m_Css;
		}
	}

	public class TreeViewSelectEventArgs : EventArgs
	{
		public string OldNode;
		public string NewNode;

		public TreeViewSelectEventArgs(string oldNode, string newNode)
		{
			OldNode = oldNode;
			NewNode = newNode;
		}
	}

	public class TreeViewClickEventArgs : EventArgs
	{
		public string Node;

		public TreeViewClickEventArgs(string node)
		{
			Node = node;
		}
	}

	public delegate void SelectEventHandler(object sender, TreeViewSelectEventArgs e);
	public delegate void ClickEventHandler(object sender, TreeViewClickEventArgs e);

	public class TreeNode
	{
		internal TreeNode Parent;
		internal TreeNodeCollection Owner;
		private TreeNodeCollection m_Nodes;

		public string Text = "";
		public string ImageUrl = "";
		public string NodeData = "";
		public bool Expanded;
		public ExpandableValue Expandable = ExpandableValue.Auto;

		public TreeNode()
		{
			m_Nodes = new TreeNodeCollection(this);
		}

		public TreeNodeCollection Nodes
		{
			get { return m_Nodes; }
		}

		/// <summary>The dotted index of the node in its tree: "0", "0.1", "2.0.3".</summary>
		public string GetNodeIndex()
		{
			int i = Owner == null ? 0 : Owner.IndexOf(this);
			return Parent == null ? i.ToString() : Parent.GetNodeIndex() + "." + i;
		}
	}

	public class TreeNodeCollection : CollectionBase
	{
		private TreeNode m_Parent;

		public TreeNodeCollection() {}

		internal TreeNodeCollection(TreeNode parent)
		{
			m_Parent = parent;
		}

		public TreeNode this[int index]
		{
			get { return (TreeNode) List[index]; }
		}

		public void Add(TreeNode node)
		{
			node.Parent = m_Parent;
			node.Owner = this;
			List.Add(node);
		}

		public int IndexOf(TreeNode node)
		{
			return List.IndexOf(node);
		}
	}

	public class TreeView : WebControl, IPostBackEventHandler
	{
		/// <summary>
		/// Nodes are held in a plain field, not in view state as in the IE control, so the page
		/// must rebuild the tree on each request before RaisePostBackEvent resolves a posted index.
		/// </summary>
		private TreeNodeCollection m_Nodes = new TreeNodeCollection();
		/// <summary>
		/// Selection lives only in this field and changes only through a posted-back "select:"
		/// argument; SelectedNodeIndex has no setter here, unlike the IE control, where code can
		/// set it.
		/// </summary>
		private string m_SelectedNodeIndex = "0";

		public bool AutoPostBack;
		public bool AutoSelect;
		public CssCollection DefaultStyle;
		/// <summary>
		/// HoverStyle is never read in this stub, whereas the IE control applies it to the node
		/// under the mouse.
		/// </summary>
		public CssCollection HoverStyle;
		public CssCollection SelectedStyle;

		public event SelectEventHandler SelectedIndexChange;
		public event ClickEventHandler Expand;
		public event ClickEventHandler Collapse;

		public TreeNodeCollection Nodes
		{
			get { return m_Nodes; }
		}

		public string SelectedNodeIndex
		{
			get { return m_SelectedNodeIndex; }
		}

		public TreeNode GetNodeFromIndex(string index)
		{
			TreeNodeCollection nodes = m_Nodes;
			TreeNode node = null;
			foreach (string part in index.Split('.'))
			{
				node = nodes[int.Parse(part)];
				nodes = node.Nodes;
			}
			return node;
		}

		/// <summary>Arguments are "select:i", "expand:i" or "collapse:i".</summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			int colon = eventArgument.IndexOf(':');
			string verb = eventArgument.Substring(0, colon);
			string index = eventArgument.Substring(colon + 1);
			TreeNode node = GetNodeFromIndex(index);
			if (verb == "select")
			{
				string old = m_SelectedNodeIndex;
				m_SelectedNodeIndex = index;
				if (SelectedIndexChange != null)
					SelectedIndexChange(this, new TreeViewSelectEventArgs(old, index));
			}
			else if (verb == "expand")
			{
				node.Expanded = true;
				if (Expand != null)
					Expand(this, new TreeViewClickEventArgs(index));
			}
			else if (verb == "collapse")
			{
				node.Expanded = false;
				if (Collapse != null)
					Collapse(this, new TreeViewClickEventArgs(index));
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			if (DefaultStyle != null)
				writer.AddAttribute(HtmlTextWriterAttribute.Class, DefaultStyle.ToString());
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			RenderNodes(writer, m_Nodes);
			writer.RenderEndTag();
		}

		private void RenderNodes(HtmlTextWriter writer, TreeNodeCollection nodes)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach (TreeNode node in nodes)
			{
				string index = node.GetNodeIndex();
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				bool hasChildren = node.Nodes.Count > 0 || node.Expandable == ExpandableValue.Always
					|| (node.Expandable == ExpandableValue.CheckOnce && !node.Expanded);
				if (hasChildren && Page != null)
				{
					string verb = node.Expanded ? "collapse:" : "expand:";
					writer.AddAttribute(HtmlTextWriterAttribute.Href,
						Page.ClientScript.GetPostBackClientHyperlink(this, verb + index));
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write(node.Expanded ? "-" : "+");
					writer.RenderEndTag();
					writer.Write(" ");
				}
				if (node.ImageUrl != null && node.ImageUrl != "")
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Src, node.ImageUrl);
					writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
					writer.RenderBeginTag(HtmlTextWriterTag.Img);
					writer.RenderEndTag();
				}
				if (index == m_SelectedNodeIndex && SelectedStyle != null)
					writer.AddAttribute(HtmlTextWriterAttribute.Class, SelectedStyle.ToString());
				if (AutoPostBack && Page != null)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Href,
						Page.ClientScript.GetPostBackClientHyperlink(this, "select:" + index));
					writer.RenderBeginTag(HtmlTextWriterTag.A);
				}
				else
				{
					writer.RenderBeginTag(HtmlTextWriterTag.Span);
				}
				writer.Write(node.Text); // as the IE control did: a node's Text is HTML (the action log tree marks its levels in <b>)
				writer.RenderEndTag();
				if (node.Expanded && node.Nodes.Count > 0)
					RenderNodes(writer, node.Nodes);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}
}
