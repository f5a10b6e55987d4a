/*
 * Builds a form table for a sub domain of one site, and moves SubDomainInfo values into and out of
 * it. The site name passed to the constructor is kept and shown after the input box, so the user
 * types only the left-hand label. The home directory row, its load and its read each depend on
 * Globals.IsAppliance. Those three checks must agree so that every key read matches a row that was
 * added. The keys "name", "metaid" and "homedir" link OnInit, LoadForm and GetData.
 */
using System;
using System.Collections;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using CP = Minonex.CP.Lib.Globals;

namespace Minonex.Services.w3svc
{
	////////////////////////////////////////////////////////////////////////////
	//SubDomainInfoForm
	//
	//	purpose: editing / adding - display info on a sub domain

	internal class SubDomainInfoForm : FormTable
	{
		//////////////////////////////////////////////////////////////////////////
		//Constructor

		public SubDomainInfoForm( string siteName ) : base()
		{
			m_SiteName = siteName;
		}

		#region event handlers
		//////////////////////////////////////////////////////////////////////////
		//EventHandlers

		protected override void OnInit(EventArgs e) 
		{	
			TextBoxRow tb = new TextBoxRow("name", _("Sub Domain:"), FormTableFlags.EditModeMandatory);
			tb.EditStyle = FormTableRowStyle.EditMode;
			// Shows the site suffix beside the box: for site "example.com" the user sees
			// ".example.com" after what they type.
			tb.ExtraRightColumnText = String.Format(".{0}",m_SiteName);
			Rows.Add(tb);			

			if(! Globals.IsAppliance)
				Rows.Add(new TextBoxRow("homedir", _("Home Directory:"), FormTableFlags.EditModeMandatory));
		}
		#endregion

		#region public functions
		//////////////////////////////////////////////////////////////////////////
		//LoadForm

		//load new host header into form
		public void LoadForm()
		{
			SortedList props = new SortedList();
			props["name"] = "";
			// metaid has no row in OnInit; it is still placed among the properties next to the
			// visible fields.
			props["metaid"] = "";
			SetFormProperties(props);
		}
		
		//////////////////////////////////////////////////////////////////////////
		//LoadForm

		//load existing host header into form
		public void LoadForm( SubDomainInfo info )
		{					
			SortedList props = new SortedList();
			props["name"] = info.Name;
			props["metaid"] = info.MetaIndex;
			// Same appliance check as in OnInit, so homedir is only set when its row exists.
			if(! Globals.IsAppliance)
				props["homedir"] = info.HomeDir;
			SetFormProperties( props );
		}
		
		//////////////////////////////////////////////////////////////////////////
		//GetData

		public SubDomainInfo GetData()
		{
			IDictionary props = GetFormProperties();
			SubDomainInfo info = new SubDomainInfo();
			info.Name = (string) props["name"];
			info.MetaIndex = (string) props["metaid"];
			if(! Globals.IsAppliance)
				info.HomeDir = (string) props["homedir"];
			return info;
		}
		#endregion

		#region private vars
		/// <summary>
		/// Set once in the constructor and read in OnInit for the suffix text.
		/// </summary>
		private string m_SiteName;
		#endregion
	}//class

}//namespace
