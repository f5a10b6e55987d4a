/*
 * Builds a form of checkboxes, one per power tool returned by the service component's
 * GetPowerToolDataList call, and converts between the checkbox states and a dictionary holding the
 * selected tool type ids. The three-argument constructor loads the tool list. Each Prepare*Form
 * method builds the same table from that list and changes only its mode. GetData and SetData then
 * read and write that table as the first child control. Checkbox ids have the form
 * "powertool_<type id>", and both directions of the conversion depend on that prefix. Data moves
 * under the single key "PowerToolList" as an int array.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Minonex.WVH;
using Minonex.CP;
using Minonex.CP.Lib;
using Minonex.Configuration;
using LanmeFen.UI.Fliplist;
using LanmeFen.UI.FormTable;
using LanmeFen.DataBase;
using Minonex.Services;
using Minonex.Services.PowerTools.WVH;
using Minonex.Services.PowerTools.Frontend.Interfaces;
using Minonex.Services.PowerTools.Frontend.OrgAdmin;
using Minonex.WVH.ServiceFrontendPlugin;
using Minonex.WVH.ServiceFrontendPlugin.ControlPanel;
using Operation = Minonex.WVH.ServiceFrontendPlugin.ContextObject.Operation;

namespace Minonex.Services.PowerTools.Frontend
{
	public class AdvancedPowerToolsComponent : ServiceComponentForm
	{
		public Operation InvocationContext;
		/// <summary>
		/// Tool types offered as checkboxes. PrepareFormTable, SetData and LoadDefaultData all
		/// iterate it, and only the three-argument constructor fills it.
		/// </summary>
		private PowerToolData[] toolList;

		public AdvancedPowerToolsComponent(Modes mode, Operation InvocationContext) : base(mode)
		{
			this.InvocationContext = InvocationContext;
		}
		
		public AdvancedPowerToolsComponent(Modes mode, Operation InvocationContext, ServiceComponentKey scKey) : this(mode, InvocationContext)
		{
			this.InvocationContext = InvocationContext;
			// Calls the service method by name on the given component, so the list holds the tool
			// types that component reports when the form is constructed.
			toolList = (PowerToolData[])ConnectionManager.CurrentProvEngine().InvokeSvcMethodOnServiceComponent(scKey, "GetPowerToolDataList", new object[] {});
		}

		public override String ServiceComponentName{
			get {
				return "Not used";
			}
		}
		
		public override ServiceComponentID ServiceComponentID {
			get {
				return null;
			}
		}

		protected override void PrepareAddForm()
		{
			FormTable options = PrepareFormTable();
			options.Mode = FormTableMode.ADD;
			Controls.Add(options);
		}

		protected override void PrepareEditForm()
		{
			FormTable options = PrepareFormTable();
			options.Mode = FormTableMode.EDIT;
			Controls.Add(options);
		}

		protected override void PrepareOverviewForm()
		{
			FormTable options = PrepareFormTable();
			options.Mode = FormTableMode.READ_ONLY;
			Controls.Add(options);
		}

		private FormTable PrepareFormTable ()
		{
			FormTable options = new FormTable();
			options.HasButtons = false;
			
			// The row id encodes the tool type id: type id 12 gives "powertool_12", which GetData
			// parses and SetData builds again.
			foreach (PowerToolData data in toolList) {
				options.Rows.Add( new CheckBoxRow( "powertool_"+((PowerToolTypeKey)data.TypeID).ID.ToString(),
					data.DisplayName ));
			}
			return options;
		}

		protected override IDictionary GetData()
		{
			// Relies on the FormTable being the first child control, as each Prepare*Form method
			// adds it.
			FormTable formTable = (FormTable) Controls[0];

			ArrayList ptList = new ArrayList();
			IDictionary idic = formTable.GetFormProperties();
			foreach(DictionaryEntry de in idic)
			{
				string key = de.Key as string;
				if(key.StartsWith("powertool_"))
				{
					bool value = (bool)de.Value;
					if(value)
					{
						// Skips the 10-character "powertool_" prefix, so "powertool_12" gives 12.
						// Only checked boxes reach this point.
						int pt_id = int.Parse(key.Substring(10));
						ptList.Add(pt_id);
					}
				} 
			}

			Hashtable result = new Hashtable();
			// Stored as int[] because SetData casts the value under this key back to int[].
			result["PowerToolList"] = ptList.ToArray(typeof(int));
			return result;
		}

		protected override void SetData(IDictionary prop)
		{
			FormTable formTable = (FormTable) Controls[0];
			Hashtable data = new Hashtable();
			// Every known tool gets an explicit false, so only ids found in PowerToolList end up
			// checked.
			foreach( PowerToolData pt in toolList )
			{
				data[ "powertool_" + ((PowerToolTypeKey)pt.TypeID).ID.ToString() ] = false;
			}
			// A null prop or a missing PowerToolList leaves all boxes unchecked.
			if(prop != null)
			{
				object pt_list = prop["PowerToolList"];
				if(pt_list != null)
				{
					int[] pt_array = (int[])pt_list;
					foreach( int pt_id in pt_array )
					{
						data[ "powertool_" + pt_id.ToString() ] = true;
					}
				}
			}
			formTable.SetFormProperties(data);
		}
		
		public override IDictionary LoadDefaultData()
		{
			ArrayList pt_list = new ArrayList();
			// New entries default to every tool selected; in the other modes the default list is
			// empty.
			if(Mode == Modes.ADD)
			{
				foreach(PowerToolData toolData in toolList)
				{
					pt_list.Add(((PowerToolTypeKey)toolData.TypeID).ID);
				}
			}
			Hashtable result = new Hashtable();
			result["PowerToolList"] = pt_list.ToArray(typeof(int));
			return result;
		}
	}
}
