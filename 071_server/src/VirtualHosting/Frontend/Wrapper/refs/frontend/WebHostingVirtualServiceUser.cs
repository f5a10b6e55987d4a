using System;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.Services.WebHosting.Frontend
{
	public class WebHostingVirtualServiceUser : VirtualServiceUser
	{
		/// <summary>
		/// This method returns the Plugin ID.
		/// </summary>
		public override ServiceComponentID  PluginID
		{
			get { return CommonDefinitions.PluginID;}
		}

		/// <summary>
		/// Create User Service Form
		/// </summary>
		/// <returns>Form (ServiceComponentForm) that is displayed for UserService Creation at DomainAdmin</returns>
		public override ServiceComponentForm CreateForm()
		{
			return null;
		}

		/// <summary>
		/// Edit User Service Form
		/// </summary>
		/// <returns>Form (ServiceComponentForm) that is displayed for UserService Editing at DomainAdmin</returns>
		public override ServiceComponentForm EditForm()
		{
			return null;
		}

		/// <summary>
		/// Overview User Service Form
		/// </summary>
		/// <returns>Form (ServiceComponentForm) that is displayed for UserService Overview at DomainAdmin</returns>
		public override ServiceComponentForm OverviewForm()
		{
			return null;
		}

		/// <summary>
		/// Userservice shortcuts.
		/// The shortcuts created here will be visible under shortcuts tab
		/// in userservice for that particular service
		/// null and zero length arrays are acceptable.
		/// </summary>
		/// <returns>Shortcuts that are displayed for UserService Overview at DomainAdmin</returns>
		public override ShortcutLink[] Shortcuts
		{
			get 
			{
				return null;
			}
		}

		/// <summary>
		/// Defines the Icon image file name
		/// </summary>
		public override String  Icon
		{
			get { return "webhosting.gif"; }
		}

		/// <summary>
		/// The location at which the overview Userservice page resides
		/// The Location could be any fully-qualified, Resolvable URL.
		/// This location is relative to the frontEnd server (Menu) 
		/// If control panel is hosted in a non-default port, the links 
		/// will reflect that port number.
		/// </summary>
		public override String OverviewPage
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The location at which the Userservice Edit page resides
		/// The Location could be any fully-qualified, Resolvable URL.
		/// This location is relative to the frontEnd server (Menu) 
		/// If control panel is hosted in a non-default port, the links 
		/// will reflect that port number.
		/// </summary>
		public override String EditPage
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// public property for retrieving Userservice configuration object
		/// If the CreateForm/EditFOrm() functions return non-null forms, this
		/// field will be non-null. User service fields can be accessed using this field
		/// </summary>
		public WebHosting_VSCU_Config  Config=null;
	}
}
