/*
 * Lists the wizard's services as checkboxes and leads into per-service configuration pages.
 * PrepareForm builds the checkbox rows, LoadPageData fills them from wizard data under the
 * "servicesData" key or from defaults, and NextPage asks the wizard which service page comes next.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Web.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.IPControl;
using LanmeFen.UI.Wizard;
using Minonex.WVH;

namespace Minonex.CP.common.widgets.plans
{
	public abstract class OLDBaseSelectServicesPage : SingleFormTableWizardPage
	{
		protected const string __datakey = "servicesData";
		private Type _nextPage;

		public OLDBaseSelectServicesPage( ServiceSelectionWizard wizard ) : base( wizard, __datakey )
		{
			this._nextPage = null;

			Title = _( "MSGID_708" );
			Description = _( "MSGID_488" );

			// Back is offered except on the wizard's first page.
			this.Navigation = 
					( wizard.CurrentPageNumber == 1 ? WizardNavigation._Undefined : WizardNavigation.CanBack )
					| WizardNavigation.CanNext
					| WizardNavigation.CanFinish;
		}

		public ServiceSelectionWizard Wizard
		{
			get { return (ServiceSelectionWizard)base.Wizard; }
		}

		public override Type NextPage
		{
			get	
			{
				// Resolved once per instance: the first read resets the wizard's service-page
				// sequence and caches its first page, so later reads return the cached page
				// without calling the wizard again.
				if ( this._nextPage == null )
				{
					this.Wizard.ResetServicePages();
					this._nextPage = this.Wizard.NextServicePage();
				}
				return this._nextPage;
			}
		}


		protected override void LoadPageData(IDictionary data)
		{
			// Cast drservice
			IDictionary drs=null;

			// if the data from the client is there
			if ( null != data[ DataKey ] )
			{
				// A stored value that is not an IDictionary becomes null here and is replaced by
				// defaults like a missing one.
				drs=data[DataKey] as IDictionary;
			}
				

			// if the drserviceselections is empty,
			if ( null == drs )
			{
				// create a new drserviceselections
				drs = new ListDictionary();
				// set the default data
				this.SetDefaultPageData( drs );
			}
			

			Form.SetFormProperties( drs );
		}

		protected override void PrepareForm(FormTable form)
		{
			ComponentBundle[] svcs = Wizard.Services;

			form.Title = _( "MSGID_939" );


			if ( 0 == svcs.Length )
			{
				form.Rows.Add( new TitleRow( _( "MSGID_499" ) ) );
			}
			else
			{
				foreach ( ComponentBundle bundle in svcs )
				{
					string label = String.Format( _("MSGID_696"), 
						ServiceDisplayName( bundle ),
						ServiceVersion( bundle ) );
					// For example, service ID 7 gives the key "serviceID7".
					string key = String.Format( "serviceID{0}", bundle.ServiceID.ID );

					CheckBoxRow row = new CheckBoxRow(key, label);
					form.Rows.Add( row );
				}
			}
		}

		protected virtual string ServiceDisplayName( ComponentBundle serviceInfo )
		{
			ConfigData data = serviceInfo.Data;

			// Read by reflection from a public field of that name on the runtime type of Data.
			FieldInfo field = data.GetType().GetField( "ServiceDisplayName" );
			string name = field.GetValue( data ) as string;
			return _( name );
		}

		protected virtual string ServiceVersion( ComponentBundle serviceInfo )
		{
			ConfigData data = serviceInfo.Data;

			FieldInfo field = data.GetType().GetField( "ServiceVersion" );
			return field.GetValue( data ) as string;
		}
	}
}
