/*
 * Edit page for an existing pool. It builds a PoolForm in edit mode for the pool chosen by
 * SinglePoolPage and loads the stored values on the first request. On save it writes the edited
 * fields back through the provisioning engine.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Minonex.CP.Lib;
using LanmeFen.UI;
using Minonex.ResourceManager;
using Minonex.WVH;

namespace Minonex.CP.ispadmin.rm
{
	[SecRoleAccess(SecondaryLoginRole.Ispadmin)]
	public class pooldetail_combined_general_edit : SinglePoolPage
	{
		private PoolForm m_PoolForm;

		private void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!IsPostBack) 
				{
					EnsureChildControls();
					m_PoolForm.LoadForm(PoolData);
				}
			}
			catch (System.Exception exc)
			{
				SetErrorMessage(_("MSGID_625"), exc);
			}
		}


		protected override void RenderCanvas(ref Html html)
		{
			try {
				m_PoolForm = new PoolForm();
				// This must be set before the form initialises, because PoolForm.OnInit reads it
				// to lock the default checkbox when this pool is already the default.
				m_PoolForm.DisableDefaultEdit = PoolData.isDefault;
				HelpId = "edit_pool";
				m_PoolForm.Mode = LanmeFen.UI.FormTable.FormTableMode.Edit;
				m_PoolForm.Title = _("MSGID_751");

				m_PoolForm.Command += new CommandEventHandler(FormTable_Command);
				html = html + m_PoolForm;
			} catch ( System.Exception exc ) {
				SetErrorMessage( _("MSGID_944"), exc );
			}
		}


		private void FormTable_Command(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "save" :
					if( Page.IsValid )
						UpdatePool();
					break;
				case "cancel":
					Response.Redirect("pool_overview.aspx");
					break;
			}
		}

		private void UpdatePool()
		{
			try
			{
				// GetData updates the cached PoolData in place and keeps isDefault true for a pool
				// that is already the default, so saving cannot unset it.
				PoolData data = m_PoolForm.GetData(PoolData);
				IProvEngineConn con = ConnectionManager.CurrentProvEngine();

				con.UpdatePool( data );
				Response.Redirect( "pool_overview.aspx" );
			}
			catch (System.Exception exc)
			{
				SetErrorMessage( _("MSGID_345"), exc );
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
