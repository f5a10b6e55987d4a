/*
 * Builds the banner-upload form. It adds a subtitle, then two or three .gif file-input rows. Each
 * row is stored in the inherited RInputFileRow array and added to Rows. The reseller row is
 * present only for ISP logins, or for Operations logins with sub-resellers enabled.
 */
using System;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;

namespace Minonex.CP.ispadmin.branding
{
	public class UploadBannerForm : BrandingForm
	{

		public UploadBannerForm(bool EnableSubResellers):base(EnableSubResellers)
		{
		}


		override protected void OnInit(EventArgs e)
		{
			int i = 0;
            vectors = new System.Collections.ArrayList(4);
			// set form parameters
            Rows.Add(new SubtitleRow(_("MSGID_1104")));
			// When this test fails, the organization row takes slot 0 instead of slot 1, and every
			// later row shifts down one slot.
			if ( Minonex.CP.Lib.Globals.IsISP || (Minonex.CP.Lib.Globals.IsOperations && EnableSubResellers))
			{
				RInputFileRow[i] = new InputFileRow("resellebannerfile", _("MSGID_732"), "Branding/ResellerBannerFile", new string[]{".gif"} );
				// add form to table
				Rows.Add(RInputFileRow[i++]);
			}
			// add filerows
			RInputFileRow[i] = new InputFileRow("sitebannerfile", _("MSGID_808"), "Branding/OrganizationBannerFile", new string[]{".gif"} );
			// add form to table
			Rows.Add(RInputFileRow[i++]);

			RInputFileRow[i] = new InputFileRow("userbannerfile", _("MSGID_260"), "Branding/UserBannerFile", new string[]{".gif"} );
			// add form to table
			Rows.Add(RInputFileRow[i++]);

			nFileRows = i;
		}
	}

}
