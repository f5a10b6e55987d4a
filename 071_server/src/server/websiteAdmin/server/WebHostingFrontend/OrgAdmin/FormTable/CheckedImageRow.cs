/*
 * Provides a label row whose right cell shows a checked or unchecked image. The state and both
 * image URLs are kept in ViewState so they survive postbacks. The image control is created with
 * the cells, and its URL is picked at prerender.
 */
using Minonex.CP.Lib;
using LanmeFen.UI.Controls;
using System.Web.UI.WebControls;
using System;

namespace Minonex.Services.WebHosting.Frontend.OrgAdmin
{
    internal class CheckedImageRow : LabelRow
    {
		public CheckedImageRow () : base("") {}

		public CheckedImageRow(string leftText) : base (leftText, null) {}

        public CheckedImageRow (string leftText, string rowID)
			: base (leftText, rowID)
		{

        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit (e);
            // These defaults are stored during init because the Checked getter unboxes the
            // ViewState entry directly and needs a value already present.
            Checked = false;
            ImageOn = Globals.ImagePath + "/check.gif";
            ImageOff = Globals.ImagePath + "/notchecked.gif";
        }


        protected override void CreateRightCellControls(TableCell cell)
        {
            _checkImage = new Image();
            cell.Controls.Add(_checkImage);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender (e);
			// The URL is chosen here, so any change to Checked or either image URL made before
			// prerender takes effect.
			_checkImage.ImageUrl = Checked ? ImageOn : ImageOff;
        }

        public string ImageOn
        {
            get { return ViewState["ImageOn"] as string; }
            set { ViewState["ImageOn"] = value; }
        }

        public string ImageOff
        {
            get { return ViewState["ImageOff"] as string; }
            set { ViewState["ImageOff"] = value; }
        }

        public bool Checked
		{
            get { return (bool)ViewState["Checked"]; }
            set { ViewState["Checked"] = value; }
        }

		private Image _checkImage;
	}
}
