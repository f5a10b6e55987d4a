using System;
using Minonex.WVH;
using System.Collections;
using Minonex.CP.siteadmin;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.I18N;
using Minonex.WVH.ServiceFrontendPlugin;


namespace Minonex.Services.Webalizer
{
	/// <summary>
	/// Summary description for AdvancedWebalizerComponent.
	/// </summary>
	public class AdvancedWebalizerComponent : ServiceComponentForm
	{
		public ContextObject.Operation InvocationContext;
		public AdvancedWebalizerComponent(ServiceComponentForm.Modes mode, ContextObject.Operation InvocationContext) : base(mode)
		{
			this.InvocationContext=InvocationContext;
			
		}
		// This method returns the service component name that will appear on the web page
		// It's usually in the form of ComponentName + component Version
		public override string ServiceComponentName
		{ 
			get 
			{ 
				return _( CommonDefinitions.LongName + ":" + 
					CommonDefinitions.ComponentVersion.ToString() );
			}
		}


		// Required
		public override ServiceComponentID ServiceComponentID
		{ 
			get 
			{ 
				return CommonDefinitions.ServiceComponentID; 
			}
		}


		// Default Data - This is used by the Backend component to populate all UI objects
		public override IDictionary LoadDefaultData()
		{
			return new Hashtable();
		}
    
		
		protected override void PrepareAddForm()
		{ 
			FormTable page=PrepareFormTable();
						
			page.Mode=FormTableMode.Add;
			Controls.Add (page);
					

		}

		protected override void PrepareEditForm()
		{ 
			FormTable page=PrepareFormTable();
			
			page.Mode=FormTableMode.Edit;					
			Controls.Add (page);

		}

		protected override void PrepareOverviewForm()
		{ 
			FormTable page=PrepareFormTable();
			
			page.Mode=FormTableMode.Overview;				
			Controls.Add (page);

		}


		//Let's be boringly the same as Default data  
		protected override IDictionary GetData()
		{
			return new Hashtable();
		}
		protected override void SetData(IDictionary prop)
		{
		}
		

		/// <summary>
		/// Gets a form table for all modes
		/// </summary>
		private FormTable PrepareFormTable()
		{
			FormTable page=new FormTable();
					
			page.HasButtons=false;
			
			return page;
		}

	}
}
