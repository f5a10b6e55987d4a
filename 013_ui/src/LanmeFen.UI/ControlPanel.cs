/*
 * Builds a table-based control panel whose rows hold clickable icons. ControlPanel.AddItemRow
 * appends ControlPanelRow instances, and each row's AddItem overloads wrap a ControlPanelIcon in a
 * 70-pixel cell. At pre-render the panel pads every visible ControlPanelRow with one trailing
 * filler cell, so all rows span the same width, and gives the title row that same span. An icon
 * renders as a plain link to NavigationUrl when no Command handler is attached. Otherwise it
 * renders as a postback link whose argument is CommandName, and that argument comes back through
 * RaisePostBackEvent to the handler.
 */
using System;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI {
	public class ControlPanel : MinonexTable
	{
		public string Title
		{
			get { return TitleRow.Text; }
			set { TitleRow.Text = value; }
		}

		protected override void OnPreRender(EventArgs e)
		{
			// columnSpan ends as the largest cell count among visible ControlPanelRow rows, and
			// rows of any other type are ignored.
			int columnSpan=0;
			foreach(TableRow row in this.Rows)
			{
				if(row.Visible && (row is ControlPanelRow) && row.Cells.Count>columnSpan)
				{
					columnSpan=row.Cells.Count;
				}
			}
			// One extra column makes sure every padded row, even the widest, gets a filler cell
			// spanning at least 1. Example: rows with 3 and 1 cells give columnSpan 4, so their
			// filler cells span 1 and 3.
			columnSpan++;

			foreach(TableRow row in this.Rows)
			{
				if(row.Visible && (row is ControlPanelRow))
				{
					TableCell c = new TableCell();
					// The filler span is measured before the filler is added, so each row's cells
					// plus filler reach exactly columnSpan columns.
					c.ColumnSpan = columnSpan - row.Cells.Count;
					c.CssClass="tableContent-middleColumn-cpanel";
					row.Cells.Add(c);
				}
			}
			
			// The title row spans the full padded width, including the extra column.
			TitleRow.ColumnSpan=columnSpan;

			base.OnPreRender(e);
		}

		/// <summary>
		/// A row added after OnPreRender has run gets no filler cell and is not counted in the
		/// span.
		/// </summary>
		public ControlPanelRow AddItemRow()
		{
			ControlPanelRow row = new ControlPanelRow();
			this.Rows.Add(row);

			return row;
		}
	}

	public class ControlPanelRow : TableRow
	{
		public ControlPanelRow()
		{
			EnableViewState=true;
		}

		/// <summary>
		/// The title is kept in view state, and null reads back as empty, so unset and empty both
		/// mean no subhead row.
		/// </summary>
		public string Title
		{
			get
			{
				string title=ViewState["Title"] as string;
				if(title!=null) return title;
				return String.Empty;
			}
			set { ViewState["Title"]=value; }
		}

		/// <summary>
		/// Render the Title of this row if it exists
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if(!this.Visible) return;

			// The subhead is written as its own tr ahead of this row's tr, and its colspan is
			// Cells.Count taken at render time, so it counts the filler cell added in OnPreRender.
			if(this.Title!=String.Empty)
			{
				string attributeValue = this.Enabled?"controlPanel-subhead":"controlPanel-subhead-disabled";
				writer.AddAttribute(HtmlTextWriterAttribute.Class,attributeValue,false);
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				writer.AddAttribute(HtmlTextWriterAttribute.Colspan,Cells.Count.ToString(),false);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.Write(HtmlUtil.Encode(Title));
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			base.Render (writer);
		}

		/// <summary>
		/// Add ControlPanel Item
		/// </summary>
		public ControlPanelIcon AddItem(ControlPanelIcon cpicon)
		{
			TableCell c = new TableCell();
			c.Width = Unit.Pixel(70);
			c.VerticalAlign = VerticalAlign.Top;
			c.HorizontalAlign = HorizontalAlign.Center;
			// Only the first cell added to a row gets the left-column class, and every later cell
			// gets the middle-column class.
			c.CssClass=this.Cells.Count==0?"tableContent-leftColumn-cpanel":"tableContent-middleColumn-cpanel";
			c.Controls.Add(cpicon);
			Cells.Add(c);
			return cpicon;
		}

		/// <summary>
		/// Add ControlPanel Item with navigational link
		/// </summary>
		/// <param name="text">Link Text</param>
		/// <param name="image">Link Image</param>
		/// <param name="url">Navigational Link</param>
		public ControlPanelIcon AddItem(string text, string image, string url)
		{
			ControlPanelIcon cpicon = new ControlPanelIcon();
			cpicon.Text = text;
			cpicon.Image = image;
			cpicon.NavigationUrl = url;
			return AddItem(cpicon);
		}

		/// <summary>
		/// Add ControlPanel Item with Post Back
		/// </summary>
		/// <param name="text">Link Text</param>
		/// <param name="image">Link Image</param>
		/// <param name="commandName">Command Name</param>
		/// <param name="eh">PostBack Event handler</param>
		public ControlPanelIcon AddItem(string text, string image, string commandName, CommandEventHandler eh)
		{
			// The empty URL is never shown, because attaching a handler next makes Render build a
			// postback link instead.
			ControlPanelIcon cpicon = AddItem(text,image,"");
			cpicon.Command += eh;
			cpicon.CommandName = commandName;
			return cpicon;
		}
	}
	
	/// <summary>
	/// ControlPanel Icon
	/// </summary>
	public class ControlPanelIcon : WebControl, IPostBackEventHandler
	{
		public ControlPanelIcon()
		{
			EnableViewState=true;
		}

		public string Text
		{
			get
			{
				string val = ViewState["Text"] as string;
				return (val==null)?String.Empty:val;
			}
			set
			{ ViewState["Text"]=value; }
		}

		public string Image
		{
			get
			{
				string val = ViewState["Image"] as string;
				return (val==null)?String.Empty:val;
			}
			set
			{ ViewState["Image"]=value; }
		}

		public string NavigationUrl
		{
			get
			{
				string val = ViewState["NavigationUrl"] as string;
				return (val==null)?String.Empty:val;
			}
			set
			{ ViewState["NavigationUrl"]=value; }
		}

		public string Target
		{
			get
			{
				string val = ViewState["Target"] as string;
				return (val==null)?String.Empty:val;
			}
			set
			{ ViewState["Target"]=value; }
		}
		
		/// <summary>
		/// This object is the key that stores Command handlers in the control's Events list.
		/// </summary>
		private static readonly object EventCommand = new object();

		public event CommandEventHandler Command
		{
			add { Events.AddHandler(EventCommand, value); }
			remove { Events.RemoveHandler(EventCommand, value); }
		}

		public string CommandName
		{
			get
			{
				string val = ViewState["CommandName"] as string;
				return (val==null)?String.Empty:val;
			}
			set
			{ ViewState["CommandName"]=value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if(!this.Visible) return;

			string href="";

			// The link target depends on whether any Command handler is registered, not on whether
			// NavigationUrl is set.
			if(this.Events[EventCommand] == null)
			{
				href=this.NavigationUrl;
			}
			else
			{
				href=this.Page.ClientScript.GetPostBackClientHyperlink(this,CommandName);
			}

			// A disabled icon gets no anchor, so its image and label render unlinked, and the end
			// tag at the bottom is skipped under the same condition to keep tags balanced.
			if(this.Enabled)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Href,href,false);
				if(this.Target!=String.Empty) writer.AddAttribute(HtmlTextWriterAttribute.Target,this.Target,false);

				writer.RenderBeginTag(HtmlTextWriterTag.A);
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Style,"border:none;",false);
			writer.AddAttribute(HtmlTextWriterAttribute.Src,this.Image,false);
			
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();

			writer.AddAttribute(HtmlTextWriterAttribute.Class,"text-iconLabel",false);
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.Write(HtmlUtil.Encode(Text));
			writer.RenderEndTag();

			if(this.Enabled) writer.RenderEndTag();
		}

		protected virtual void OnCommand(CommandEventArgs e)
		{
			CommandEventHandler commandHandler = (CommandEventHandler)Events[EventCommand];

			if(commandHandler != null) commandHandler(this,e);
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			// The postback argument, which is the CommandName used when the link was rendered,
			// becomes the command name of the event args, and the command argument is null.
			OnCommand(new CommandEventArgs(eventArgument,null));
		}
	}
}
