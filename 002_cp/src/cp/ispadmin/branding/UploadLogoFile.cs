/*
 * Builds the logo-upload form in the same layout as the banner form: a subtitle, then reseller,
 * organization and user .gif file rows. The reseller row is added only under the same ISP or
 * Operations-with-sub-resellers test.
 */
using System;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.ispadmin.branding
{
	public class UploadLogoForm : BrandingForm
	{

		public UploadLogoForm(bool EnableSubResellers):base(EnableSubResellers)
		{
		}

		override protected void OnInit(EventArgs e)
		{
			int i = 0;
            vectors = new System.Collections.ArrayList(4);
			// set form parameters
			Rows.Add(new SubtitleRow(_("MSGID_834")));
			if ( Minonex.CP.Lib.Globals.IsISP || (Minonex.CP.Lib.Globals.IsOperations && EnableSubResellers))
			{
				RInputFileRow[i] = new InputFileRow("resellerlogofile", _("MSGID_333"), "Branding/ResellerLogoFile", new string[]  {".gif"});
				// add form to table
				Rows.Add(RInputFileRow[i++]);
			}
			// add filerows
			RInputFileRow[i] = new InputFileRow("sitelogofile", _("MSGID_679"), "Branding/OrganizationLogoFile", new string[]{".gif"} );
			// add form to table
			Rows.Add(RInputFileRow[i++]);

			RInputFileRow[i] = new InputFileRow("userlogofile", _("MSGID_705"), "Branding/UserLogoFile", new string[] {".gif"});
			// add form to table
			Rows.Add(RInputFileRow[i++]);

			// i goes up once per added row, so nFileRows is 3 when the reseller row was added and
			// 2 otherwise.
			nFileRows = i;
		}
	}
}
