/*
 * Per-user FTP options form, together with a two-item toolbar. Which rows the form builds depends
 * on _config.UserIsolationMode and on Constants.APPLIANCE_MODE. As in the other forms, GetData and
 * SetData go through the FormTable that a Prepare*Form method adds as Controls[0].
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;
using LanmeFen.UI.FormTable;

namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for userifsvccomponent.
	/// </summary>
	public class UserOptions: ServiceComponentForm
	{
		private MSFTPVSCConfig _config=null;
		/// <summary>
		/// Only the two-argument constructor sets _config, and PrepareFormTable reads it through
		/// IsCustomUserIsolation.
		/// </summary>
		public UserOptions(Modes mode):base(mode)
		{
		}
		public UserOptions(Modes mode,MSFTPVSCConfig VSCConfig):this(mode)
		{
			_config=VSCConfig;
		}
		#region 
		public override String ServiceComponentName
		{
			get  { return _("MSGID_WVH_66E1CD6"); }
		}

		public override ServiceComponentID ServiceComponentID
		{
			get	{ return new ServiceComponentID("msftpsvc","1.0");}
		}
		#endregion

		#region Form Specific
		protected override void PrepareAddForm()
		{
			LanmeFen.UI.FormTable.FormTable t=PrepareFormTable();
			t.Mode=FormTableMode.ADD;
			this.Controls.Add(t);
		}
		protected override void PrepareEditForm()
		{
			LanmeFen.UI.FormTable.FormTable t=PrepareFormTable();
			t.Mode=FormTableMode.EDIT;
			this.Controls.Add(t);
		}
		protected override void PrepareOverviewForm()
		{
			LanmeFen.UI.FormTable.FormTable t=PrepareFormTable();
			t.Mode=FormTableMode.OVERVIEW;
			this.Controls.Add(t);
		}
		#region Form creation
		/// <summary>
		/// With isolation mode 0 it adds the permission rows and the UserLog row. With another mode
		/// and appliance mode off, the table holds only the General Configuration subtitle.
		/// </summary>
		private LanmeFen.UI.FormTable.FormTable PrepareFormTable()
		{
			LanmeFen.UI.FormTable.FormTable t=new LanmeFen.UI.FormTable.FormTable();
			t.HasButtons=false;
			
			// read and write permissions
			if(IsCustomUserIsolation)
			{
				t.Rows.Add(new SubtitleRow(_("MSGID_WVH_29E0EB79")));//Domain Root Directory
				t.Rows.Add(new CheckBoxRow("IISPermRead", _("MSGID_WVH_389464F3")));
				t.Rows.Add(new CheckBoxRow("IISPermWrite", _("MSGID_WVH_90D216")));
			}

			t.Rows.Add(new SubtitleRow(_("MSGID_WVH_38EBF04C")));//General Configuration
			if(IsCustomUserIsolation)
				t.Rows.Add(new CheckBoxRow("UserLog", _("MSGID_WVH_DB0911C")));
			// jump in file upload
			if(Constants.APPLIANCE_MODE)
				t.Rows.Add(new CheckBoxRow("ContentUploader", _("MSGID_WVH_2509CB8D")));

			return t;
		}
		#endregion
		protected override IDictionary GetData()
		{
			LanmeFen.UI.FormTable.FormTable t=(LanmeFen.UI.FormTable.FormTable)Controls[0];
			return t.GetFormProperties();
		}

		protected override void SetData(IDictionary prop)
		{
			LanmeFen.UI.FormTable.FormTable t = (LanmeFen.UI.FormTable.FormTable) Controls[0];
			t.SetFormProperties(prop);
		}

		/// <summary>
		/// Defaults are given for UserLog and both permissions even when those rows are not built;
		/// ContentUploader gets no default.
		/// </summary>
		public override IDictionary LoadDefaultData()
		{
			Hashtable prop = new Hashtable();
			prop["IISPermRead"]=true;
			prop["IISPermWrite"]=false;
			prop["UserLog"]=true;
			return prop;
		}

		/// <summary>
		/// True only when UserIsolationMode is 0; for example, a mode of 1 hides both the
		/// permission rows and the UserLog row.
		/// </summary>
		private bool IsCustomUserIsolation 
		{
			get 
			{
				if (_config.UserIsolationMode == 0)
				{
					return true;	
				}
				return false;
			}
		}
		#endregion
	}

	public class MsftpUserSingularToolbar : LanmeFen.UI.IEToolbar
	{
		public MsftpUserSingularToolbar()
		{}
		/// <summary>
		/// The items are added in order: overview first, then edit.
		/// </summary>
		protected override void OnInit( EventArgs e )
		{
			AddItem( _("MSGID_WVH_13E478CA"), "overview.aspx", "overview" );// Overview
			AddItem( _("MSGID_WVH_3763DA31"), "edit.aspx", "edit" );// Edit
		}
	}
}
