/*
 * Builds the form for adding a parked domain. When the form is in Add mode, OnInit adds two
 * mandatory rows: a host drop-down filled from the list given to the constructor, and an FQDN row.
 * LoadForm seeds starting values, and GetData returns whatever the form currently holds.
 */
namespace Minonex.Services.w3svc
{
	using System;
    using System.Web.UI.WebControls;
	using System.Collections;

    using LanmeFen;
    using LanmeFen.UI.FormTable;
	using LanmeFen.WVH;
    using Minonex.WVH;

	internal class ParkedDomainForm: LanmeFen.UI.FormTable.FormTable
	{

		private ArrayList m_pdhlist;

		public ParkedDomainForm(ArrayList pdhlist)
		{
			m_pdhlist=pdhlist;
		}
		protected override void OnInit(System.EventArgs e)
		{

			// Rows are built only in Add mode, so in any other mode this form has no rows. The
			// list must already be set, because it is read here.
			if ( Mode == FormTableMode.Add ) 
			{
			    DropDownListRow PDL = new DropDownListRow("pdhname","Host",FormTableFlags.Mandatory);
			    int i = 0;
			    for ( i = 0; i < m_pdhlist.Count; i++) {
			    	// Each entry is cast to String, so a non-string element throws
			    	// InvalidCastException while the form initializes.
			    	PDL.AddItem((String)m_pdhlist[i]);
			    }
			    PDL.EditStyle = FormTableRowStyle.Show;
				Rows.Add(PDL);
                FQDNRow FQDN = new FQDNRow("name",@_("MSGID_WVH_1B8C70B0"),FormTableFlags.Mandatory);
                FQDN.EditStyle = FormTableRowStyle.Show;
                Rows.Add(FQDN);	
				}
		}

		public void LoadForm()
		{
			SortedList Props = new SortedList();
			Props.Add("phdname", "Select the host");
			Props.Add("host", "");
			SetFormProperties(Props);
		}

		public IDictionary GetData()
		{
			return GetFormProperties();
		}
	}
}
