using System;
using System.Collections;
using System.Web.UI;
using LanmeFen.UI.I18N;
using Minonex.WVH;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The options form of a service or component plug-in, shown inside the control
	/// panel's service options tables and wizards. The plug-in builds the add, edit
	/// or overview form its Mode asks for, and moves the options in and out of it
	/// as a dictionary (Data); a new add form starts with the plug-in's defaults.
	/// </summary>
	public abstract class ServiceComponentForm : Control, INamingContainer
	{
		/// <summary>
		/// Which form to show. The plug-ins' spellings of one form share its value;
		/// mandatory marks a component that a plan must include.
		/// </summary>
		public enum Modes
		{
			Add = 0,
			ADD = Add,
			Create = Add,
			Input = Add,

			Edit = 1,
			EDIT = Edit,
			Modify = Edit,

			Overview = 2,
			OVERVIEW = Overview,
			OverView = Overview,
			View = Overview,

			mandatory = 3
		}

		private Modes m_Mode;

		protected ServiceComponentForm(Modes mode)
		{
			m_Mode = mode;
		}

		public Modes Mode
		{
			get { return m_Mode; }
		}

		/// <summary>The display name of the service or component the form configures.</summary>
		public abstract string ServiceComponentName { get; }

		public abstract ServiceComponentID ServiceComponentID { get; }

		/// <summary>The options the form shows: read from its fields, or put into them.</summary>
		public IDictionary Data
		{
			get
			{
				EnsureChildControls();
				return GetData();
			}
			set
			{
				EnsureChildControls();
				SetData(value);
			}
		}

		/// <summary>The options a new object starts with; none unless the plug-in has some.</summary>
		public virtual IDictionary LoadDefaultData()
		{
			return null;
		}

		protected abstract void PrepareAddForm();

		protected abstract void PrepareEditForm();

		protected abstract void PrepareOverviewForm();

		protected abstract IDictionary GetData();

		protected abstract void SetData(IDictionary data);

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			switch (m_Mode)
			{
				case Modes.Edit:
					PrepareEditForm();
					break;
				case Modes.Overview:
					PrepareOverviewForm();
					break;
				default:
					PrepareAddForm();
					IDictionary defaults = LoadDefaultData();
					if (defaults != null)
						SetData(defaults);
					break;
			}
		}

		public string _(string msgid)
		{
			return GlobalStrings.GetString(msgid);
		}
	}
}
