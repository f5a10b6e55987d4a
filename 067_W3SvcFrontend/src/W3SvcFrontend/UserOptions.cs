namespace Minonex.Services.w3svc
{	
	using System.Web;
	using System.Web.UI;
	using System.Collections;
	using System.Web.UI.WebControls;
	using Minonex.WVH;
	using Minonex.WVH.ServiceFrontendPlugin;
	using LanmeFen.UI;
	using LanmeFen.UI.FormTable;
	using LanmeFen.WVH;	

	/// <summary>
	/// This class is a ServiceFrontendPlugin for Web Service component.
	/// </summary>
	public class UserOptions : ServiceComponentForm
	{				
		public UserOptions(Modes mode) : base(mode)
		{
		}

		public override string ServiceComponentName
		{
			get { return CommonDefinitions.LongName; }
		}

		public override ServiceComponentID ServiceComponentID
		{
			get { return new ServiceComponentID(CommonDefinitions.ComponentName, CommonDefinitions.ComponentVersion); }
		}

		/// <summary>
		/// Called when the add form is to be loaded
		/// </summary>
		protected override void PrepareAddForm()
		{
			FormTable formTable = PrepareFormTable();
			formTable.Mode = FormTableMode.Add;
			Controls.Add(formTable);
		}

		/// <summary>
		/// Called when the edit form is to be loaded
		/// </summary>
		protected override void PrepareEditForm()
		{
			FormTable formTable = PrepareFormTable();
			formTable.Mode = FormTableMode.Edit;
			Controls.Add(formTable);
		}

		/// <summary>
		/// Called when the list of all items (along with commands)
		/// </summary>
		protected override void PrepareOverviewForm()
		{
			FormTable formTable = PrepareFormTable();
			formTable.Mode = FormTableMode.Overview;
			Controls.Add(formTable);
		}

		/// <summary>
		/// Prepares a form table with all the rows
		/// </summary>
		private FormTable PrepareFormTable()
		{
			FormTable f = new FormTable();
			f.HasButtons = false;

			return f;
		}

		/// <summary>
		/// Gets the data in the form as a dictionary
		/// </summary>
		protected override System.Collections.IDictionary GetData()
		{
			FormTable f = (FormTable) Controls[0];
			return f.GetFormProperties();
		}

		/// <summary>
		/// Loads data into the form
		/// </summary>
		protected override void SetData(System.Collections.IDictionary prop)
		{
			FormTable f = (FormTable) Controls[0];
			f.SetFormProperties(prop);
		}

		/// <summary>
		/// Loads default data that will be displayed on the user interface.
		/// </summary>
		/// <returns>IDictionary with default data</returns>
		public override System.Collections.IDictionary LoadDefaultData()
		{
			Hashtable ht = new Hashtable();
			return ht;
		}
	}
}
