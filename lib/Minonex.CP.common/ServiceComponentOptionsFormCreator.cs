using System;
using Minonex.WVH;
using Minonex.WVH.ServiceFrontendPlugin;

namespace Minonex.CP.common
{
	/// <summary>
	/// Makes the options form of one of a service's components for a service
	/// options table.
	/// </summary>
	public delegate ServiceComponentForm ServiceComponentOptionsFormCreator(ComponentData component);
}
