/*
 * Builds a per-user mail options form of checkboxes, where each row appears only if the service
 * config enables that feature. Each Prepare method builds the same table, sets its mode and adds
 * it as a child control. GetData and SetData then read and write that child, so a Prepare method
 * must run first. Defaults turn all three options on.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Collections;
using LanmeFen.UI.FormTable;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.mail
{
	public class UserOptions : ServiceComponentForm
	{
		private mailVSCConfig _config;

		public UserOptions(Modes mode)
			: base(mode)
		{
		}
		
		/// <summary>
		/// The config given here decides which checkbox rows PrepareFormTable adds.
		/// </summary>
		public UserOptions(Modes mode, mailVSCConfig config)
			: base(mode)
		{
			this._config = config;
		}


		public override string ServiceComponentName
		{
			get { return CommonDefinitions.LongName; }
		}


		public override Minonex.WVH.ServiceComponentID ServiceComponentID
		{
			get
			{
				return new Minonex.WVH.ServiceComponentID(
					CommonDefinitions.ComponentName,
					CommonDefinitions.ComponentVersion
					);
			}
		}


		protected override void PrepareAddForm()
		{
			FormTable ft = PrepareFormTable();
			ft.Mode = FormTableMode.AddForm;
			Controls.Add(ft);
		}


		protected override void PrepareEditForm()
		{
			FormTable ft = PrepareFormTable();
			ft.Mode = FormTableMode.EditForm;
			Controls.Add(ft);
		}


		protected override void PrepareOverviewForm()
		{
			FormTable ft = PrepareFormTable();
			ft.Mode = FormTableMode.OverviewForm;
			Controls.Add(ft);
		}


		private FormTable PrepareFormTable()
		{
			FormTable ft = new FormTable();
			ft.HasButtons = false;

			ft.Rows.Add(new SubtitleRow(@_("MSGID_MAIL_2141383B")));

			// A disabled feature gets no row, so its key is absent from the properties the table
			// returns.
			if (_config.EnableWebAccess)
			{
				ft.Rows.Add(new CheckBoxRow("UserEnableWebAccess", @_("MSGID_MAIL_396756C2")));
			}

			if (_config.EnableForwards)
			{
				ft.Rows.Add(new CheckBoxRow("UserEnableForwards", @_("MSGID_MAIL_D8111C")));
			}

			if (_config.EnableAutoresponders)
			{
				ft.Rows.Add(new CheckBoxRow("UserEnableAutoresponders", @_("MSGID_MAIL_8AE22BA")));
			}
			return ft;
		}


		protected override IDictionary GetData()
		{
			// Relies on the form table being the first child control, as added by a Prepare
			// method.
			FormTable ft = (FormTable) this.Controls[0];
			return ft.GetFormProperties();
		}


		protected override void SetData(IDictionary prop)
		{
			FormTable ft = (FormTable) this.Controls[0];
			ft.SetFormProperties(prop);
		}


		public override IDictionary LoadDefaultData()
		{
			// Keys match the checkbox row names, so these values can fill the matching rows.
			Hashtable h = new Hashtable();
			h["UserEnableWebAccess"] = true;
			h["UserEnableForwards"] = true;
			h["UserEnableAutoresponders"] = true;
			return h;
		}
	}
}
