/*
 * Renders a two-list picker as a three-column table. The left list holds items not chosen and the
 * right list holds chosen ones; the middle Add/Remove buttons, or a double-click, move items
 * between them in the browser. CreateChildControls builds the rows and child controls. OnPreRender
 * fills both lists from SourceArray and TargetArray and, when Edittable, registers the client
 * scripts that move options. After every move the scripts write each list's values, comma-joined,
 * into a paired hidden field, which GetSourceArray and GetTargetArray split back into arrays.
 * Optional Save/Cancel or OK buttons raise the Command event.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LanmeFen.UI.I18N;

namespace LanmeFen.UI.ListSelection
{
	/// <summary>
	/// Three column control that presents source <list_1> and target <list_2> list boxes which allow editting of
	/// items in the target list. This control presents the Add and Del buttons, as well as the hidden list boxes
	/// necessary for moving values from list_1 <-> list_2.
	/// </summary>
	public class ListSelection : WebControl, INamingContainer, LanmeFen.UI.I18N.IGlobalization, IHelp
	{
		/// <summary>
		/// Holds every row built by CreateChildControls and RenderButtons; it is the only control
		/// added to this control's Controls.
		/// </summary>
		private Table OuterTable = null;
		/// <summary>
		/// Left and right lists; their items come from SourceArray and TargetArray respectively.
		/// </summary>
		private HtmlSelect SourceList = null;
		private HtmlSelect TargetList = null;
		/// <summary>
		/// Hidden fields that the client script fills with a comma-joined copy of each list's
		/// values: InGroupList mirrors TargetList and NotInGroupList mirrors SourceList.
		/// </summary>
		private HtmlInputHidden InGroupList = null;
		private HtmlInputHidden NotInGroupList = null;
		/// <summary>
		/// When HasButtons is false RenderButtons adds no row; when Edittable is false the middle
		/// column stays empty, no client script is registered and only an OK button is offered.
		/// </summary>
		public bool HasButtons = true;
		public bool Edittable = true;

		/// <summary>
		/// Initial items for each list, each entry used as both text and value; read in
		/// OnPreRender, so they must be set before that stage. Null gives an empty list.
		/// </summary>
		public string[] SourceArray = null;
		public string[] TargetArray = null;

		/// <summary>
		/// A title row is added only when Title is neither null nor empty.
		/// </summary>
		public string Title = null;
		public bool HeaderRow = true;
		public string SourceHeader;
		public string TargetHeader;

		private IContextHelp m_HelpUrl;

		/// <summary>Context Help</summary>
		public IContextHelp Help
		{
			get
			{
				return m_HelpUrl;
			}
			set
			{
				m_HelpUrl = value;
			}
		}

		/// <summary>
		/// Returns the third cell of the title row; it stays empty when no Help is set, so the row
		/// still has three columns.
		/// </summary>
		protected virtual TableCell RenderHelp()
		{
			TableCell cell = new TableCell();

			if( this.Help != null )
			{
				cell.Attributes.Add("align", "right");
				cell.Controls.Add( this.Help.getAnchor() );
			}
			return cell;
		}

		/// <summary>
		/// Raised with command name save, cancel or ok and an empty argument when the matching
		/// server button is clicked.
		/// </summary>
		public event CommandEventHandler Command;

		public ListSelection() : base()
		{
			OuterTable = new Table();
			OuterTable.CssClass = "FormTable";
			OuterTable.CellSpacing = 1;

			SourceList = new HtmlSelect();
			TargetList = new HtmlSelect();
			InGroupList = new HtmlInputHidden();
			NotInGroupList = new HtmlInputHidden();

			// Default column captions come from localized strings through _; callers may overwrite
			// them before CreateChildControls uses them.
			SourceHeader = _("MSGID_1058");
			TargetHeader = _("MSGID_697");
		}

		/// <summary>
		/// Forwards to Command subscribers; the null check keeps a click with no subscriber from
		/// throwing.
		/// </summary>
		protected virtual void OnCommand(CommandEventArgs e)
		{
			if( Command != null )
			{
				Command(this, e);
			}
		}

		protected virtual void OnSaveButton(Object sender, EventArgs e)
		{
			CommandEventArgs args = new CommandEventArgs("save", "");
			OnCommand(args);
		}

		protected virtual void OnCancelButton(Object sender, EventArgs e)
		{
			CommandEventArgs args = new CommandEventArgs("cancel", "");
			OnCommand(args);
		}

		protected virtual void OnOKButton(Object sender, EventArgs e)
		{
			CommandEventArgs args = new CommandEventArgs("ok", "");
			OnCommand(args);
		}

		/// <summary>
		/// Adds a final row spanning all three columns: Save and Cancel when Edittable, otherwise a
		/// single OK. Each button's Click handler turns the click into a Command event. Called last
		/// in CreateChildControls so the row sits below the lists.
		/// </summary>
		protected virtual void RenderButtons()
		{
			if( HasButtons )
			{
				TableRow row = new TableRow();
				row.CssClass = "SubTitle";
				TableCell cell = new TableCell();
				
				if( Edittable )
				{
					Button button = new Button();
					button.Text = "Save";
					button.Width = 100;
					button.Click += new EventHandler(this.OnSaveButton);
					cell.Controls.Add(button);

					Button button2 = new Button();
					button2.Text = "Cancel";
					button2.Width = 100;
					button2.Click += new EventHandler(this.OnCancelButton);
					cell.Controls.Add(button2);

					cell.HorizontalAlign = HorizontalAlign.Center;
					cell.ColumnSpan = 3;
					row.Cells.Add(cell);
					OuterTable.Rows.Add(row);
				}
				else
				{
					Button button = new Button();
					button.Text = "OK";
					button.Width = 100;
					button.Click += new EventHandler(this.OnOKButton);
					cell.Controls.Add(button);
					cell.HorizontalAlign = HorizontalAlign.Center;
					cell.ColumnSpan = 3;
					row.Cells.Add(cell);
					OuterTable.Rows.Add(row);
				}
			}
		}

		/// <summary>
		/// Builds the id the scripts pass to getElementById by replacing every colon in the
		/// control's UniqueID with an underscore, e.g. "a:b:InGroup" becomes "a_b_InGroup".
		/// </summary>
		private string GetUniqueID(Control ctrl)
		{
			StringBuilder strBuffer = new StringBuilder( ctrl.UniqueID );
			strBuffer.Replace( System.Convert.ToChar( ":" ), System.Convert.ToChar( "_" ) );
			string id = strBuffer.ToString();

			return id;
		}
			
		/// <summary>
		/// Appends one option per array entry, sets the list's display attributes, and returns the
		/// list's client id for the generated scripts.
		/// </summary>
		private string InitializeList(HtmlSelect list, string[] array)
		{
			if( array != null )
			{
				for(int i=0; i< array.Length; i++ )
				{				
					list.Items.Add(new ListItem(array[i], array[i]));
				}
			}

			string name = GetUniqueID(list);

			// size 10 shows ten rows at a time.
			list.Attributes["size"] = "10";
			list.Attributes["style"] = "HEIGHT: 166; WIDTH: 320";
			list.Attributes["language"] = "JavaScript";
			list.Attributes["runat"] = "server";

			return name;
		}

		/// <summary>
		/// Turns a hidden field's value back into an array. The client script ends every value with
		/// a comma, so one trailing comma is dropped first: "a,b," becomes "a,b" and then
		/// {"a","b"}. An empty value yields a one-element array holding an empty string.
		/// </summary>
		private string[] InitializeArray(HtmlInputHidden hidden)
		{
			string data = hidden.Value;
			if( data.EndsWith(",") )
			{
				data = data.Substring(0, data.Length-1);
			}
			string[] arrData = data.Split(',');
			return arrData;
		}

		/// <summary>
		/// Items left in the left list, as last written by the client script.
		/// </summary>
		public string[] GetSourceArray()
		{
			return InitializeArray(NotInGroupList);
		}

		/// <summary>
		/// Items in the right list, as last written by the client script.
		/// </summary>
		public string[] GetTargetArray()
		{
			return InitializeArray(InGroupList);
		}

		/// <summary>
		/// Fills both lists and, only when Edittable, wires the double-click and focus handlers and
		/// registers the scripts. Names are resolved here, after CreateChildControls has given the
		/// child controls their IDs.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			string SourceArrayName = InitializeList(SourceList, SourceArray);
			string TargetArrayName = InitializeList(TargetList, TargetArray);
			string SourceHiddenName = GetUniqueID(NotInGroupList);
			string TargetHiddenName = GetUniqueID(InGroupList);

			if( Edittable )
			{
				// Double-clicking an item does the same as Add or Remove; focusing one list clears
				// the other's selection through Select_lostfocus, so a move acts only on the list
				// in use.
				SourceList.Attributes["onDblClick"] = "AddToList" + this.ClientID + "();";
				SourceList.Attributes["onfocus"] = "Select_lostfocus(document.getElementById(\"" + TargetArrayName + "\"))";
				TargetList.Attributes["onDblClick"] = "RemoveFromList" + this.ClientID + "();";
				TargetList.Attributes["onfocus"] = "Select_lostfocus(document.getElementById(\"" + SourceArrayName + "\"))";

				// Clear removes every option whose value is empty: it finds the first one, shifts
				// later options up by one, shortens the list by one and calls itself again. For
				// [a, "", c] it shifts c up to get [a, c, c], trims to [a, c], then stops because
				// ln stays undefined and undefined < length is false.
				StringBuilder strBuffer = new StringBuilder();

				strBuffer.Append("\n<script language=JavaScript>\n");
				strBuffer.Append( "<!--\n" );
				strBuffer.Append( "	function Clear(box) {\n" );
				strBuffer.Append( "		for(var i=0; i<box.options.length; i++) {\n" );
				strBuffer.Append( "			if(box.options[i].value == \"\") {\n" );
				strBuffer.Append( "				for(var j=i; j<box.options.length-1; j++) {\n" );
				strBuffer.Append( "					box.options[j].value = box.options[j+1].value;\n" );
				strBuffer.Append( "					box.options[j].text = box.options[j+1].text;\n" );
				strBuffer.Append( "				}\n" );
				strBuffer.Append( "				var ln = i;\n" );
				strBuffer.Append( "				break;\n" );
				strBuffer.Append( "			}\n" );
				strBuffer.Append( "		}\n" );
				strBuffer.Append( "		if( ln < box.options.length) {\n" );
				strBuffer.Append( "			box.options.length -= 1;\n" );
				strBuffer.Append( "			Clear(box);\n" );
				strBuffer.Append( "		}\n" );
				strBuffer.Append( "		return;\n" );
				strBuffer.Append( "	}\n" );
				strBuffer.Append( "// -->\n" );
				strBuffer.Append( "</script>\n" );
				// Clear and Select_lostfocus use fixed keys and carry their own script tags, so
				// each is emitted once per page however many instances exist; the functions below
				// put ClientID in name and key so each instance gets its own.
				this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Clear", strBuffer.ToString());

				strBuffer = new StringBuilder();
				// InitHiddenValues writes each list's values into its hidden field, each value
				// followed by a comma, e.g. options x and y give "x,y,".
				strBuffer.Append( "	function InitHiddenValues" + this.ClientID + "() {\n" );
				strBuffer.Append( "		var str = \"\";\n" );
				strBuffer.Append( "		for(var i=0; i < document.getElementById(\"" + SourceArrayName + "\").options.length; i++) {\n" );
				strBuffer.Append( "			str = str.concat(document.getElementById(\"" + SourceArrayName + "\").options[i].value);\n" );
				strBuffer.Append( "			str = str.concat(\",\");\n" );
				strBuffer.Append( "		}\n" );
				strBuffer.Append( "		document.getElementById(\"" + SourceHiddenName + "\").value = str;\n" );
				strBuffer.Append( "		str = \"\";\n" );
				strBuffer.Append( "		for(var i=0; i < document.getElementById(\"" + TargetArrayName + "\").options.length; i++) {\n" );
				strBuffer.Append( "			str = str.concat(document.getElementById(\"" + TargetArrayName + "\").options[i].value);\n" );
				strBuffer.Append( "			str = str.concat(\",\");\n" );
				strBuffer.Append( "		}\n" );
				strBuffer.Append( "		document.getElementById(\"" + TargetHiddenName + "\").value = str;\n" );
				strBuffer.Append( "		return;\n" );
				strBuffer.Append( "	}\n" );
				this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "InitHiddenValues" + this.ClientID, strBuffer.ToString(), true);
				// The startup call fills the hidden fields once on load, so they match the lists
				// even if the user moves nothing.
				this.Page.ClientScript.RegisterStartupScript(this.GetType(), "InitHiddenValues" + this.ClientID, "InitHiddenValues" + this.ClientID + "();\n", true);

				strBuffer = new StringBuilder();
				// AddToList copies each selected, non-empty option into the target list, blanks
				// the original so Clear removes it, then clears the selection and refreshes the
				// hidden fields. RemoveFromList does the same in the other direction.
				strBuffer.Append( "	function AddToList" + this.ClientID + "() {\n" );
				strBuffer.Append( "		for(var i=0; i < document.getElementById(\"" + SourceArrayName + "\").options.length; i++) {\n" );
				strBuffer.Append( "			if(document.getElementById(\"" + SourceArrayName + "\").options[i].selected && document.getElementById(\"" + SourceArrayName + "\").options[i].value != \"\") {\n" );
				strBuffer.Append( "				var no = new Option();\n" );
				strBuffer.Append( "				no.value = document.getElementById(\"" + SourceArrayName + "\").options[i].value;\n" );
				strBuffer.Append( "				no.text = document.getElementById(\"" + SourceArrayName + "\").options[i].text;\n" );
				strBuffer.Append( "				document.getElementById(\"" + TargetArrayName + "\").options[document.getElementById(\"" + TargetArrayName + "\").options.length] = no;\n" );
				strBuffer.Append( "				document.getElementById(\"" + SourceArrayName + "\").options[i].value = \"\";\n" );
				strBuffer.Append( "				document.getElementById(\"" + SourceArrayName + "\").options[i].text = \"\";\n" );
				strBuffer.Append( "				Clear(document.getElementById(\"" + SourceArrayName + "\"));\n" );
				strBuffer.Append( "			}\n" );
				strBuffer.Append( "		}\n" );
				strBuffer.Append( "		document.getElementById(\"" + SourceArrayName + "\").selectedIndex = -1;\n" );
				strBuffer.Append( "		InitHiddenValues" + this.ClientID + "();\n" );
				strBuffer.Append( "		return;\n" );
				strBuffer.Append( "	}\n" );
				this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "AddToList" + this.ClientID, strBuffer.ToString(), true);

				strBuffer = new StringBuilder();
				strBuffer.Append( "	function RemoveFromList" + this.ClientID + "() {\n" );
				strBuffer.Append( "		for(var i=0; i < document.getElementById(\"" + TargetArrayName + "\").options.length; i++) {\n" );
				strBuffer.Append( "			if(document.getElementById(\"" + TargetArrayName + "\").options[i].selected && document.getElementById(\"" + TargetArrayName + "\").options[i].value != \"\") {\n" );
				strBuffer.Append( "				var no = new Option();\n" );
				strBuffer.Append( "				no.value = document.getElementById(\"" + TargetArrayName + "\").options[i].value;\n" );
				strBuffer.Append( "				no.text = document.getElementById(\"" + TargetArrayName + "\").options[i].text;\n" );
				strBuffer.Append( "				document.getElementById(\"" + SourceArrayName + "\").options[document.getElementById(\"" + SourceArrayName + "\").options.length] = no;\n" );
				strBuffer.Append( "				document.getElementById(\"" + TargetArrayName + "\").options[i].value = \"\";\n" );
				strBuffer.Append( "				document.getElementById(\"" + TargetArrayName + "\").options[i].text = \"\";\n" );
				strBuffer.Append( "				Clear(document.getElementById(\"" + TargetArrayName + "\"));\n" );
				strBuffer.Append( "			}\n" );
				strBuffer.Append( "		}\n" );
				strBuffer.Append( "		document.getElementById(\"" + TargetArrayName + "\").selectedIndex = -1;\n" );
				strBuffer.Append( "		InitHiddenValues" + this.ClientID + "();\n" );
				strBuffer.Append( "		return;\n" );
				strBuffer.Append( "	}\n" );
				this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "RemoveFromList" + this.ClientID, strBuffer.ToString(), true);

				strBuffer = new StringBuilder();
				strBuffer.Append("\n<script language=JavaScript>\n");
				strBuffer.Append( "<!--\n" );
				strBuffer.Append( "	function Select_lostfocus(lst) {\n" );
				strBuffer.Append( "		lst.selectedIndex = -1; \n" );
				strBuffer.Append( "		return; \n" );
				strBuffer.Append( "	}\n" );		
				strBuffer.Append( "// -->\n" );
				strBuffer.Append( "</script>\n" );
				this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Select_lostfocus", strBuffer.ToString());

			}
		}

		/// <summary>
		/// Builds the table in order: optional title row, optional header row, the row holding both
		/// lists with their hidden fields, then the button row; each row spans three columns.
		/// </summary>
		protected override void CreateChildControls()
		{
			base.CreateChildControls ();

			if( this.Title != null && Title.Equals("") == false )
			{
				TableRow row_0 = new TableRow();
				TableCell cell_0 = new TableCell();
				row_0.CssClass = "Title";
				cell_0.Controls.Add(new LiteralControl(Title));
				cell_0.HorizontalAlign = HorizontalAlign.Left;
				// Two columns for the title plus the help cell from RenderHelp match the three
				// columns of the list row.
				cell_0.ColumnSpan = 2;

				row_0.Cells.Add( cell_0 );
				row_0.Cells.Add( RenderHelp() );

				OuterTable.Rows.Add(row_0);
			}

			if( HeaderRow )
			{
				TableRow row = new TableRow();
				row.CssClass = "SubTitle";
				TableCell cell = new TableCell();
				cell.ColumnSpan = 3;
				row.Cells.Add(cell);
				OuterTable.Rows.Add(row);

				// Captions go into a nested table with the same 40/20/40 widths as the list row so
				// they line up over each list.
				Table header = new Table();
				header.CellPadding = 0;
				header.CellSpacing = 0;
				TableRow hrow = new TableRow();
				hrow.CssClass = "SubTitle";
				TableCell hcell = new TableCell();
				hcell.Controls.Add( new LiteralControl(SourceHeader) );
				hcell.HorizontalAlign = HorizontalAlign.Center;
				hcell.Width = Unit.Percentage(40);
				hrow.Cells.Add( hcell );

				hcell = new TableCell();
				hcell.Width = Unit.Percentage(20);
				hrow.Cells.Add( hcell );

				hcell = new TableCell();
				hcell.Controls.Add( new LiteralControl(TargetHeader) );
				hcell.HorizontalAlign = HorizontalAlign.Center;
				hcell.Width = Unit.Percentage(40);
				hrow.Cells.Add( hcell );

				header.Rows.Add(hrow);

				cell.Controls.Add(header);
			}

			TableRow row_1 = new TableRow();
			TableCell cell_1 = new TableCell();
			// These IDs are fixed but sit inside this naming container, so several instances on
			// one page still get distinct client ids.
			SourceList.ID = "NotInGroup";
			cell_1.Controls.Add(SourceList);
			cell_1.Width = Unit.Percentage(40);
			cell_1.HorizontalAlign = HorizontalAlign.Center;
			row_1.Cells.Add(cell_1);
			NotInGroupList.ID = "NotInGroupHidden";
			// Reset to empty here; the startup script refills it from the list contents in the
			// browser.
			NotInGroupList.Value = "";
			NotInGroupList.Attributes["runat"] = "server";
			cell_1.Controls.Add( NotInGroupList );

			if( Edittable )
			{
				TableCell cell_2 = new TableCell();
				// Clicking these calls the per-instance script functions registered in
				// OnPreRender.
				HtmlInputButton button1 = new HtmlInputButton();
				button1.Attributes["value"] = "Add ->";
				button1.Attributes["onClick"] = "AddToList" + this.ClientID + "()";
				button1.Attributes["Style"] = "WIDTH: 100";
				button1.Attributes["runat"] = "server";
				button1.ID = "Add";
				cell_2.Controls.Add(button1);
				cell_2.Controls.Add(new LiteralControl("<br>"));

				HtmlInputButton button2 = new HtmlInputButton();
				button2.Attributes["value"] = "<- Remove";
				button2.Attributes["onClick"] = "RemoveFromList" + this.ClientID + "()";
				button2.Attributes["Style"] = "WIDTH: 100";
				button2.Attributes["runat"] = "server";
				button2.ID = "Remove";
				cell_2.Controls.Add(button2);
				cell_2.VerticalAlign = VerticalAlign.Middle;

				cell_2.Width = Unit.Percentage(20);
				row_1.Cells.Add(cell_2);
				cell_2.HorizontalAlign = HorizontalAlign.Center;
			}
			else
			{
				// Empty middle cell keeps the three-column layout when editing is off.
				TableCell cell_2 = new TableCell();
				cell_2.Width = Unit.Percentage(20);
				row_1.Cells.Add(cell_2);
			}

			TableCell cell_3 = new TableCell();
			TargetList.ID = "InGroup";
			cell_3.Controls.Add(TargetList);
			cell_3.Width = Unit.Percentage(40);
			cell_3.HorizontalAlign = HorizontalAlign.Center;
			row_1.Cells.Add(cell_3);
			InGroupList.ID = "InGroupHidden";
			InGroupList.Value = "";
			InGroupList.Attributes["runat"] = "server";
			cell_3.Controls.Add(InGroupList);
			

			OuterTable.Rows.Add(row_1);

			RenderButtons();

			this.Controls.Add(OuterTable);
		}

		/// <summary>
		/// Looks up a localized string by message id through GlobalStrings.
		/// </summary>
		public string _(string str)
		{
			return GlobalStrings.GetString(str);
		}
	}
}
