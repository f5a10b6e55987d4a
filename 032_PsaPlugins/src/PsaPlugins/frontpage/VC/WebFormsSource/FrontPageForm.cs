/*
 * A one-row form that shows a block of text. OnInit adds a read-style text area row under the key
 * messageData, and LoadData puts the given string into that row through SetFormProperties.
 */
using System;
using System.Collections;

using VSCUBackend = Minonex.WVH.ServiceFrontendPlugin.VirtualServiceComponentUserBackendWrapper;

using Minonex.CP.Lib.Pages;

using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.WVH;

using Minonex.CP.useradmin;
namespace Minonex.Services.FrontPage {

	public class FrontPageForm : FormTable
	{
		  protected override void OnInit(EventArgs e)
		  {		
				TextAreaRow messageData = new TextAreaRow("messageData", @_("MSGID_WVH_8BC1B02"));
				messageData.AddStyle = FormTableRowStyle.READ;
				// HTML encoding is turned off, so markup in the value is rendered rather than
				// shown as text.
				messageData.EncodeHtml = false;
				Rows.Add(messageData);
		   }


		public void LoadData(string user)
		{
		  Hashtable d = new Hashtable();
		   d.Add("messageData",user);
		   SetFormProperties(d);
		}

	}
}
