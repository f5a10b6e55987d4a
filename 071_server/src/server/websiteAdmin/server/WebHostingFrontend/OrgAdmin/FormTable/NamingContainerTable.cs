using System.Web.UI;
using System.Web.UI.WebControls;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
	internal class NamingContainerTable : Table, INamingContainer
	{
		public NamingContainerTable() : base()
		{
			// This class is a bit of a hack, it's used to put a naming
			// container in the middle of the control hierarchy.
		}
	}
}
