/*
 * Builds a link row whose URL is the org-admin path, a slash, then actionUrl.
 */
namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    internal class ActionRow : LinkRow
    {
        public ActionRow (string text, string actionUrl)
		{
			_text = text;
            _navigateUrl = CP.Lib.Globals.OrgAdminPath + "/" + actionUrl;
        }
    }
}
