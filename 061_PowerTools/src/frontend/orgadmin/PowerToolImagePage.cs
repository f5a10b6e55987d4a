/*
 * Serves a power tool type's image as raw response bytes, picked by the typeid query value.
 * ReadQueryString parses typeid, OnInit wires Page_Load, and Page_Load writes the image bytes with
 * its MIME type. Images come from a process-wide cache that is filled from the backend on first
 * request. Without a typeid or an image, Page_Load writes nothing.
 */
using System;
using System.Collections;
using LanmeFen;
using LanmeFen.WVH;

using Minonex.Globalization;
using Minonex.Resources;
using LanmeFen.UI;
using LanmeFen.UI.Localization;
using LanmeFen.UI.Limits;
using LanmeFen.UI.Limits.Forms;
using LanmeFen.UI.Limits.LimitSets;
using LanmeFen.UI.Limits.LimitSetRows;
using LanmeFen.UI.Limits.LimitSetRows.Resources;

namespace Minonex.Services.PowerTools.Frontend.OrgAdmin
{

    public class PowerToolImagePage:PowerToolsOrgAdminPage
    {
        #region Member Variables
        
        /// <summary>
        /// Stays null when the request has no typeid.
        /// </summary>
        protected PowerToolTypeKey _pttypekey;

        #endregion

        #region Event management

        #region Methods

        private void Page_Load(object sender, EventArgs e)
        {
            if (_pttypekey != null)
            {
                PowerToolImage image = PowerToolImageStore.GetImage(VSCBackend,
                    _pttypekey);
                if (image != null)
                {
                    // Clearing drops any buffered output so the body holds only the image bytes.
                    Response.Clear();
                    Response.ContentType = image.MimeType;
                    Response.OutputStream.Write(image.Data,0,image.Data.Length);
                }
            }
            
        }


        #endregion

        #endregion

        #region Overriden implementation

        /// <summary>
        /// ReadQueryString override to add PowerTool TypeID and size.
        /// </summary>
        protected override void ReadQueryString()
        {
            if (Request["typeid"] != null) 
            {
                // Int32.Parse throws FormatException for a non-numeric typeid and
                // OverflowException for one outside int range.
                int pttypeid = Int32.Parse(Request["typeid"]);
                _pttypekey = new PowerToolTypeKey(pttypeid);
            }

            base.ReadQueryString();
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        #endregion

        private void InitializeComponent()
        {
            Load += new System.EventHandler(Page_Load);
        }
    }

    internal class PowerToolImageStore
    {
        public static PowerToolImage GetImage(PowerToolsVSCBackend backend,
                                PowerToolTypeKey key)
        {
            // Locking on the type serializes every caller, so concurrent first requests for one
            // type fetch it from the backend once.
            lock (typeof(PowerToolImageStore))
            {
                // A Hashtable returns null for a missing key instead of throwing, which sends the
                // lookup to the backend.
                PowerToolImage image = _Images[key.ID] as PowerToolImage;
                if (image != null)
                {
                    return image;
                }

                // Not found in store...
                image = backend.GetPowerToolImage(key);
                // A null result is not stored, so a missing image is asked for again on every
                // request.
                if (image == null)
                {
                    return null;
                }
                
                _Images[key.ID] = image;
                return image;
            }
        }

        /// <summary>
        /// Static and keyed by the type ID, so entries last for the AppDomain; the shown code never
        /// removes any.
        /// </summary>
        private static IDictionary  _Images = new Hashtable();
    }
}
