/*
 * Builds a web Table that lists the placeholder variables for one kind of email template, each
 * next to a localized description. GetValuesTable maps the template type to one of six pairs of
 * parallel string arrays and passes that pair to CreateValuesTable. CreateValuesTable renders a
 * title row and then one striped row per variable. The description arrays are instance fields
 * filled through _ while the object is constructed. Because the constructor is private, that
 * happens once, when the static INSTANCE field is initialized.
 */
using System.Web.UI.WebControls;
using System.Web.UI;
using Minonex.WVH;
using LanmeFen.UI.I18N;

using LanmeFen.UI;
using LanmeFen.UI.Form;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;


namespace Minonex.CP.email_templates
{
	/// <summary>
	/// EmailTemplateHelper is a singleton class. An instance is obtained from the static field :
	/// EmailTemplateHelper.INSTANCE
	/// </summary>
	public class EmailTemplateHelper
	{


        public enum EmailTemplateType
        {
            None,
            Add_Reseller_Template,
            Delete_Reseller_Template,
            Add_Organization_Template,
            Delete_Organization_Template,
            Add_User_Template,
            Delete_User_Template
        }

		private EmailTemplateHelper() {
			
		}
		/// <summary>
		/// A helper method that handles  GetLocalizedMessage
		/// </summary>
		public static string _(string str) 
		{            
			return GlobalStrings.GetString(str);
		}

		public Table GetValuesTable(EmailTemplateType e_type)
		{
			
			// Each case passes a variable array with its matching description array.
			// Add_Organization_Template uses the res arrays and Add_User_Template uses the org
			// arrays.
			switch(e_type)
			{	
				case EmailTemplateType.Add_Organization_Template :				  
					return CreateValuesTable(resvariables, resvalues);				    
												
				case EmailTemplateType.Add_Reseller_Template :							
					return CreateValuesTable(_ispvariables, _ispvalues);				    
												
				case EmailTemplateType.Delete_Reseller_Template :				
					return CreateValuesTable(_delete_reseller_vars, _delete_reseller_values);				    
												
				case EmailTemplateType.Delete_Organization_Template :				
					return CreateValuesTable(_delete_org_vars, _delete_org_values);				    
												
				case EmailTemplateType.Add_User_Template :				
					return CreateValuesTable(orgvariables, orgvalues);				    
												
				case EmailTemplateType.Delete_User_Template:				 
					return CreateValuesTable(_delete_user_vars, _delete_user_values);                    
						
				// None, or any other value, returns a bare Table with no title row or styling
				// rather than null, so a caller can add it to a page without checking.
				default:
					{
						Table t = new Table();
						return t;
					}

			}

			
		}
		#region Added For Comments (BT# 5176)
		/// <summary>
		/// The arrays in each pair are read by a shared index, so the Nth variable is described by
		/// the Nth value. Every pair here has matching lengths of 5, 6, 2, 2, 5 and 2.
		/// </summary>
		private string[] resvariables = { "$CPServers", "$MyOrg", "$NewSiteName", "$Login", "$Password"};										                                   
		
		private string[] _ispvariables = {"$CPServers", "$MyOrg", "$NewResellerName", "$NewSiteName", "$Login", "$Password"};                                        

		private string[] _ispvalues = {@_("MSGID_341"), @_("MSGID_588"), @_("MSGID_1123"), @_("MSGID_254"), @_("MSGID_151"), @_("MSGID_479")};

		private string[] resvalues = {@_("MSGID_341"), @_("MSGID_588"), @_("MSGID_254"), @_("MSGID_283A1970"),  @_("MSGID_11545AE6")};

		
		

		private string[] _delete_reseller_vars = {"$ResellerName", "$MyOrg"};		
		
		private string[] _delete_reseller_values = {@_("MSGID_23099155"), @_("MSGID_12F77343")};

		
		

		private string[] _delete_org_vars = { "$OrgName", "$MyOrg" };		
		
		private string[] _delete_org_values = { @_("MSGID_2EFB90BD"), @_("MSGID_12F77343")};

		

		private string[] orgvariables = { "$CPServers", "$MyOrg", "$NewUserName", "$Login", "$Password"};

		private string[] orgvalues = { @_("MSGID_341"), @_("MSGID_419"), @_("MSGID_169"), @_("MSGID_432"), @_("MSGID_519") };

		
		
		
		
		private string[] _delete_user_vars = { "$UserName", "$MyOrg" };		
		
		private string[] _delete_user_values = { @_("MSGID_2C37C29E"), @_("MSGID_12F77343")};
		#endregion
		
		
		/// <summary>
		/// Row 0 holds a single title cell. Each later row holds variables[i] in a cell 20% wide
		/// and values[i] beside it. values needs at least as many entries as variables, or the loop
		/// throws IndexOutOfRangeException.
		/// </summary>
		private Table CreateValuesTable(string[] variables, string[] values)
		{
			
			Table t = new Table();		
            t.CssClass = "fliplist";
            t.Width = Unit.Percentage(100);            
            t.BorderWidth = Unit.Pixel(1); //added to picksup the border
            t.CellPadding = 3;
            t.CellSpacing = 0;

            TableRow r = new TableRow();
            r.BorderStyle = BorderStyle.Solid;
            t.Rows.Add(r);

            TableCell c = new TableCell();
            c.CssClass = "title";
            c.Text = @_("MSGID_797");
            r.Cells.Add(c);

			for(int i=0; i < variables.Length; i++)
			{
				r = new TableRow();

                // The alternating classes stripe the rows: i = 0 gets divider-a, i = 1 gets
                // divider-b, and i = 2 gets divider-a again.
                if (i % 2 == 0)
                    r.CssClass = "tableContent-rowDivider-a";
                else
                    r.CssClass = "tableContent-rowDivider-b";
								
				t.Rows.Add(r);

				c = new TableCell();
				c.Text = variables[i];
                c.Width = Unit.Percentage(20);
				r.Cells.Add(c);
			

				c = new TableCell();
				c.Text = values[i];
				r.Cells.Add(c);				
		
			}

		

			return t;
		}

		/// <summary>
		/// an instance of the EmailTemplateHelper class
		/// </summary>
		public static readonly EmailTemplateHelper INSTANCE = new EmailTemplateHelper();
	
		
       
    }
}
