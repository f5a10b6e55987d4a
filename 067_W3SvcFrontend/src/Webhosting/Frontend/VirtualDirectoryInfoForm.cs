/*
 * Builds a form table for a virtual directory's name and home directory, and keeps a table of
 * directory names that callers may not use. Callers register names with ReserveDirectory, check a
 * candidate with IsReservedDir, and show GetReservedMsg when it matches. All three lower-case the
 * name, so the check ignores case. LoadForm fills the two rows, and mapToVirtualDirectory reads
 * them back into a VirtualDirectoryInfo.
 */
using System;
using System.Collections;
using LanmeFen.UI.FormTable;
using Minonex.CP.Lib;
using CP = Minonex.CP.Lib.Globals;

namespace Minonex.Services.w3svc
{
	////////////////////////////////////////////////////////////////////////////
	//VirtualDirectoryInfoForm
	//
	//	purpose: editing / adding - display info on a virtual directory

	internal class VirtualDirectoryInfoForm : FormTable
	{
		#region Constructor

		//////////////////////////////////////////////////////////////////////////
		//Constructor

		public VirtualDirectoryInfoForm():base()
		{
			// Created in the constructor so names can be reserved before OnInit runs.
			_reservedDirectories=new Hashtable();
		}

		#endregion

		#region public functions

		public void ReserveDirectory(string dir, string purpose)
		{
			// Hashtable.Add throws if the same name is reserved twice, in any casing; a null dir
			// throws at ToLower.
			_reservedDirectories.Add(dir.ToLower(),purpose);
		}

		public bool IsReservedDir(string dir)
		{
			return _reservedDirectories.Contains(dir.ToLower());
		}

		public string GetReservedMsg(string dir)
		{
			dir=dir.ToLower();
			// The message shows the lower-cased name. If the name was never reserved, the purpose
			// slot is null and formats as empty, so call IsReservedDir first.
			return String.Format(_("{0} is reserved by {1}.Choose a different name."),dir,_reservedDirectories[dir]);
		}
		#endregion

		#region event handlers
		//////////////////////////////////////////////////////////////////////////
		//EventHandlers

		protected override void OnInit(EventArgs e) 
		{	
			TextBoxRow tb = new TextBoxRow("name", _("Virtual Directory:"), FormTableFlags.EditModeMandatory);
			tb.EditStyle = FormTableRowStyle.EditMode;
			Rows.Add(tb);			
			
			Rows.Add(new TextBoxRow("homedir", _("Home Directory:"), FormTableFlags.EditModeMandatory));
		}
		#endregion

		#region public functions
		
		//////////////////////////////////////////////////////////////////////////
		//LoadForm

		//load virtual directory into form
		public void LoadForm( string name, string homedir )
		{					
			SortedList props = new SortedList();
			props["name"] = name;			
			props["homedir"] = homedir;						
			SetFormProperties( props );
		}
		
		//////////////////////////////////////////////////////////////////////////
		//GetData

		public VirtualDirectoryInfo mapToVirtualDirectory() 
		{
			IDictionary props = GetFormProperties();
			// Reads the current form values and hands them to the dictionary overload, which
			// callers can also use with properties gathered elsewhere.
			return mapToVirtualDirectory(props);
		}

		public VirtualDirectoryInfo mapToVirtualDirectory(IDictionary prop) {
			VirtualDirectoryInfo info = new VirtualDirectoryInfo();
			info.Name = (string)prop["name"];
			info.HomeDir = (string)prop["homedir"];
						
			return info;
		}
		#endregion

		#region private members
		/// <summary>
		/// Maps lower-cased directory names to the purpose text shown in the reserved message.
		/// </summary>
		private Hashtable _reservedDirectories;
		#endregion
	}//class

}//namespace
