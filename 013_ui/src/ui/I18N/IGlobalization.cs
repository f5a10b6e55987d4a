using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LanmeFen.UI.I18N
{
    /// <summary>
    /// IGlobalization is an interface declaration that helps support globalization (i18n) for all user interface implementations.
    /// </summary>
    public interface IGlobalization
    {
        /// <summary>
        /// This method name was selected to parallel how ASP and most other localization methodologies refer to localization.
        /// Adding to this method will parallel the current implementation of the classic ASP Server.getLocalizedString method.
        /// </summary>
        string _(string str);
    }
}
