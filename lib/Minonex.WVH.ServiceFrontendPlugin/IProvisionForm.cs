using System;

namespace Minonex.WVH.ServiceFrontendPlugin
{
	/// <summary>
	/// The options forms a plug-in shows when its object is created, edited or
	/// looked at; null where it has no options.
	/// </summary>
	public interface IProvisionForm
	{
		ServiceComponentForm CreateForm();
		ServiceComponentForm EditForm();
		ServiceComponentForm OverviewForm();
	}
}
