/*
 * Builds a branding page where administrators upload, download or reset the stylesheet, banner and
 * logo files for each user tier, and stores the files through the provisioning engine connection.
 * GetInstance keeps one instance per request in HttpContext.Current.Items, so rendering and the
 * later command handlers share _form, _resultPanel and _resultTbl. RenderForm must run before
 * PrepPreRender, which fills the message table created there with the strings that the upload and
 * set-default handlers add to a result list. Uploads are checked for size and extension, read
 * fully into a byte array and passed to UploadBrandingBlob. Downloads stream a stored blob back as
 * an attachment.
 */
namespace Minonex.CP {
    using System;
    using System.Collections;
    using System.IO;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;    
    using System.Web.UI.WebControls.WebParts;

    using LanmeFen.UI.FormTable;
    using Minonex.WVH;
    using LanmeFen.WVH;
    using LanmeFen.UI;
    using LanmeFen.UI.Controls;
    using LanmeFen.UI.I18N;
    using I18N = LanmeFen.UI.I18N;
    using Minonex.CP.Lib.Pages;
    using Minonex.CP.Lib;
    
public class BrandingForm : GenericUploadForm {
    /// <summary>
    /// Built by RenderForm; GetForm returns null until RenderForm has run on this instance.
    /// </summary>
    protected LanmeFen.UI.FormTable.FormTable _form;
    /// <summary>
    /// Hidden until PrepPreRender receives at least one result message.
    /// </summary>
    protected Panel _resultPanel;
    protected Table _resultTbl;
        
    public FormTable GetForm() {
        return (_form);
    }

    /// <summary>
    /// Lazily creates the per-request instance, keyed by the type object, so every caller in one
    /// request gets the same form state.
    /// </summary>
    public static BrandingForm GetInstance() {
        BrandingForm brandForm = HttpContext.Current.Items[typeof(BrandingForm)] as BrandingForm;
        if (brandForm == null) {
            brandForm = new BrandingForm();
            HttpContext.Current.Items[typeof(BrandingForm)] = brandForm;
        }
        return (brandForm);
    }

    /// <summary>
    /// Private so that instances come only from GetInstance.
    /// </summary>
    private BrandingForm() {
    }

    /// <summary>
    /// Wires the form's Command event and each row's download and set-default events to
    /// navform.Action_Handler, so one handler receives every command the page raises.
    /// </summary>
    public void RenderForm(NavBaseForm navform) {

        _resultPanel = new Panel();
        _resultPanel.Visible = false;

        _resultTbl = this.CreateMessageTable();

        _resultPanel.Controls.Add(_resultTbl);
        _resultPanel.Controls.Add(HtmlUtil.Br());

        _form = CreateBrandingFormTable(navform);
        _form.Command += new CommandEventHandler(navform.Action_Handler);
        // This assignment overrides the Edit mode that CreateBrandingFormTable set.
        _form.Mode = FormTableMode.Add;

        Html html = new Html();
        html += _resultPanel;
        html += _form;
        navform.SetHtml(html);
    }

  
    /// <summary>
    /// Adds one subtitle and one group of rows for each of three file kinds; the Css, Banner and
    /// Logo keys later become parts of row names and command arguments.
    /// </summary>
    protected FormTable CreateBrandingFormTable(NavBaseForm navform) {
        FormTable tbl = new FormTable();
        tbl.Title = _("MSGID_4F04538");
        tbl.Mode = FormTableMode.Edit;
        
        tbl.Rows.Add(new SubtitleRow(_("MSGID_954")));
        tbl.Rows.Add(new SubtitleRow(_("MSGID_233")));  //beginning of Css section       
        MakeFileRow("Css", _("MSGID_E3A6710"), tbl, navform);

        tbl.Rows.Add(new SubtitleRow(_("MSGID_820")));
        MakeFileRow("Banner", _("MSGID_820"), tbl, navform);

        tbl.Rows.Add(new SubtitleRow(_("MSGID_167")));
        MakeFileRow("Logo", _("MSGID_167"), tbl, navform);
        
        return (tbl);
    }

    /// <summary>
    /// Adds one upload row per entry from navform.GetUserList(), plus a position row after each
    /// Logo upload row.
    /// </summary>
    private void MakeFileRow(string filetype, string displaystring, FormTable tbl, NavBaseForm navform) {
        string[] allusers = navform.GetUserList();
        for(int i=0; i<allusers.Length; i++) {
            // On the ISP admin page the Reseller row is skipped when sub-resellers are disabled;
            // other pages always get it.
            if(allusers[i].Equals("Reseller") && navform is Minonex.CP.ispadmin.ISPAdminPage) {
                bool resellerserverrole = ResellerAdminGlobals.SubResellersEnabled;
                if(resellerserverrole.Equals(false)) continue;
            }

            // Row name joins tier and kind with an underscore, e.g. "Organization_Banner".
            string name = allusers[i] + "_" + filetype;
            string extensiontype = _getFileExtType(filetype);
            string usertype = "";

            // A tier not listed here keeps an empty label.
            switch (allusers[i]) {
                case("User"):
                    usertype = _("MSGID_309");
                    break;
                case("Organization"):
                    usertype = _("MSGID_416");
                    break;
                case("Reseller"):
                    usertype = _("MSGID_136BDD95");
                    break;
            }

            // For example, a Css row gets the tier label, the display string and " (.css)".
            string UserFileType = _(usertype + " " + displaystring + extensiontype);
            // No underscore here: "UserCss" is the key that HandleDownload and HandleSetDefault
            // receive as the command argument.
            string downloadString = allusers[i] + filetype;

            BrandingInputFileRow inputRow = new BrandingInputFileRow(name, UserFileType,
                "text/css", navform.Request.Url.AbsolutePath); 
            inputRow.DownloadHandler += new CommandEventHandler(navform.Action_Handler);
            inputRow.DownloadCommandArgument = downloadString;
            inputRow.SetDefaultHandler += new CommandEventHandler(navform.Action_Handler);
            inputRow.SetDefaultCommandArgument = downloadString;

            tbl.Rows.Add(inputRow);
            
            if(filetype.Equals("Logo") ) {
                // Named like "UserLogoLocation". The position chosen here selects the plain or
                // prefixed upload name in UploadLogoFile.
                LogoPositionRow logoRow = new LogoPositionRow(allusers[i] + "LogoLocation",
                                            string.Format(_("MSGID_B85F6D9"), usertype),
                                            _("MSGID_1181"),
                                            _("MSGID_451"));
                tbl.Rows.Add(logoRow);
            }
        }
        
    }

    /// <summary>
    /// Any kind other than "Css" is treated as an image kind.
    /// </summary>
    private string _getFileExtType(string filetype) {
        string extensiontype = "";
        if(filetype.Equals("Css")){
            extensiontype = " (.css)";
        }
        else{            
            extensiontype = " (.gif/.jpg)";              
        }
        return extensiontype;
    }

    /// <summary>
    /// Builds the message table with only a title row. PrepPreRender appends one row per result
    /// below it.
    /// </summary>
    protected Table CreateMessageTable() 
    {
        Table tbl = new Table();        
        tbl.CssClass = "FormTable";
        tbl.CellSpacing = 1;

        //Make results row        
        TableRow row = new TableRow();
        tbl.Rows.Add(row);
        row.CssClass = "Title";
        TableCell cell = new TableCell();
        row.Cells.Add(cell);
        cell.Controls.Add(new EncLabel(_("MSGID_132")));

        return (tbl);
    }

    /// <summary>
    /// A null or empty list hides the panel. Otherwise each entry is HTML-encoded into its own row.
    /// Entries must be strings, because the foreach casts each element to String.
    /// </summary>
    public void PrepPreRender(ArrayList _results) {
        if (_results != null && _results.Count > 0) {
            _resultPanel.Visible = true;
            foreach (String result in _results) {
                TableRow row = new TableRow();
                _resultTbl.Rows.Add(row);

                TableCell cell = new TableCell();
                row.Cells.Add(cell);
                cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(result)));
            }
        }
        else {
            _resultPanel.Visible = false;
        }

    }
    /// <summary>
    /// Does nothing when filepath is empty. Otherwise the attachment file name comes from the
    /// "value" entry of the stored branding config, not from filepath.
    /// </summary>
    protected bool DownloadFileToClient(string blob, string filepath, NavBaseForm navform) {
        if (filepath != "") {
            IProvEngineConn pec = ConnectionManager.CurrentProvEngine();
            string[] paths = new String[1];
            LanmeFen.WVH.EDictionary searchResult = new LanmeFen.WVH.EDictionary();
            byte[] resultBlob = pec.DownloadBrandingBlob(blob);
            searchResult = pec.DownloadBrandingConfig(blob);
            paths[0] = (string) searchResult["value"];
            
            // Clears anything already buffered so that only the blob bytes reach the client.
            navform.Page.Response.ClearHeaders();
            navform.Page.Response.Clear();
            navform.Page.Response.Expires = -1;
            navform.Page.Response.Buffer = true;
            navform.Page.Response.AddHeader("Pragma", "no-store");
            navform.Page.Response.ContentType = "application/octet-stream";
            navform.Page.Response.AddHeader("Content-Disposition", "attachment; filename=" + paths[0]);
            navform.Page.Response.Flush();
            navform.Page.Response.BinaryWrite(resultBlob);
            // Ends the response, so the page does no further processing after the download.
            navform.Page.Response.End();
        } 
        return true;
    }

    /// <summary>
    /// A null file or one with an empty name adds no message. Any failure, including the validation
    /// errors from UploadBrandingFileData, becomes a localized message built from the innermost
    /// exception, so nothing is thrown to the caller.
    /// </summary>
    public void UploadBrandingFile(HttpPostedFile file, string extensions, string blobname, ArrayList result) {
        if(file != null && file.FileName != "" ) {
            try {
                IProvEngineConn pec = ConnectionManager.CurrentProvEngine();
                byte[] rawBlob = UploadBrandingFileData(file, extensions);
                string fileName = _uploadedFileName(file);
                pec.UploadBrandingBlob(fileName, FileFormat.ORIGINAL, blobname, rawBlob);
                result.Add(String.Format(_("MSGID_905"), file.FileName)); //"This file was uploaded successfully"
            } catch (Exception e) {
                result.Add(I18N.Helper.GetLocalizedMessage((Exception)e.GetBaseException()));
            }
        }
    }
        
    /// <summary>
    /// file must not be null, because FileName is read before any check. Only the "Left" position
    /// stores under the plain client file name.
    /// </summary>
    public void UploadLogoFile(HttpPostedFile file, string extensions, string blobname, ArrayList result, string pos) {
        if((file.FileName != null) && (file.FileName != "")) {
            //If user selected Left, just upload it under its own name
            if(pos.Equals("Left")) {
                UploadBrandingFile(file, extensions, blobname, result);
                return;
            }
            //If user selected anything else, do the same thing but upload an alternative name:
            string uploadName = _uploadedFileName(file);
            // Other positions store the same bytes under a prefixed name, so the stored name tells
            // which position was chosen.
            string correctionFile = _LogoCorrectionFileName(uploadName);
            try{
                IProvEngineConn pec = ConnectionManager.CurrentProvEngine();
                byte[] rawBlob = UploadBrandingFileData(file, extensions);
                pec.UploadBrandingBlob(correctionFile, FileFormat.ORIGINAL, blobname, rawBlob);
                result.Add(String.Format(_("MSGID_905"), file.FileName));
            }catch(Exception e) {
                result.Add(I18N.Helper.GetLocalizedMessage((Exception)e.GetBaseException()));
            }
        }
    }

    private string _LogoCorrectionFileName(string filename) {
        string correctionFile = "RI0549"+filename;
        return correctionFile;
    }

    /// <summary>
    /// Keeps the text after the last backslash, e.g. "C:\img\logo.gif" gives "logo.gif". A name
    /// without a backslash is returned whole.
    /// </summary>
    private string _uploadedFileName(HttpPostedFile file) {
        string uploadName = "";
        if (file.FileName != "") {
            string fileAbsName = file.FileName;
            int slashIndex = fileAbsName.LastIndexOf(@"\");
            if (slashIndex != -1) {
                uploadName = fileAbsName.Substring(slashIndex + 1);
            } else {
                uploadName = fileAbsName;
            }
        }
        return(uploadName);
    }

    /// <summary>
    /// Checks run in order: empty file, size over 47104 bytes (46 × 1024), then extension. Each
    /// failure throws before any bytes are read.
    /// </summary>
    private byte[] UploadBrandingFileData(HttpPostedFile postedFile, string extensions) {
        if (postedFile.ContentLength == 0) {
            throw new InternalErrorException(String.Format(_("MSGID_775"), postedFile.FileName)); // "[" + postedFile.FileName + "] is an empty file."
        }
        
        if (postedFile.ContentLength > 47104) {
            throw new InternalErrorException(String.Format(_("MSGID_220"), postedFile.FileName)); //"[" + postedFile.FileName + "] size exceeds the allowed limit of 46k."
        }

        string fileExt = Path.GetExtension(postedFile.FileName);

        bool match = false;
        // extensions is a semicolon list compared with trimmed entries against Path.GetExtension,
        // which includes the dot. ".gif; .jpg" accepts "a.jpg" but not "a.JPG", since the
        // comparison is case-sensitive.
        foreach (string str in extensions.Split(';')) {
            if (str.Trim() == fileExt) {
                match = true;
                break;
            }
        }

        if (!match) {
            throw new InternalErrorException(String.Format(_("MSGID_1011"), postedFile.FileName, extensions)); //"Supported file types: "
        }

        Byte[] rawBlob = new Byte[postedFile.ContentLength];
        try{
            //Stream doesn't read to the end of stream in one read op in certain conditions, 
        //hence the inner while statement.
        int index = 0;
        int length = postedFile.ContentLength;

        // Loops until ContentLength bytes are read or Read returns 0. On an early end the rest of
        // the array stays zero.
        while (length > 0) {
            int numBytesRead = postedFile.InputStream.Read(rawBlob, index, length);
            if (numBytesRead == 0) {
                break;
            }
            index = index + numBytesRead;
            length = length - numBytesRead;
        }
        } catch (Exception e) {
            throw new InternalErrorException(String.Format(_("MSGID_267"), postedFile.FileName), e); // "Error reading file [" + postedFile.FileName + "] from client"
        }
        return rawBlob;
    }

    /// <summary>
    /// The command argument decides the suggested path, e.g. "UserCss" gives "UserCssFile.css" and
    /// "ResellerLogo" gives "ResellerLogo.gif". An argument with none of the three kinds produces
    /// no response.
    /// </summary>
    public void HandleDownload(string type, NavBaseForm navform) {
        if(type.IndexOf("Css") != -1) {
            DownloadFileToClient(type, (type)+"File.css", navform);
            return;
        }
        if ((type.IndexOf("Banner") != -1) || (type.IndexOf("Logo") != -1)) {
            DownloadFileToClient(type, (type)+".gif", navform);
            return;
        }
    }

    /// <summary>
    /// Deletes the stored blob for the key, e.g. "OrganizationBanner". An exception from the delete
    /// propagates, and then no message is added.
    /// </summary>
    public void HandleSetDefault(string type, NavBaseForm navform, ArrayList result) {
        IProvEngineConn pec = ConnectionManager.CurrentProvEngine();
        pec.DeleteBrandingBlob(type);
        result.Add("Defaults restored successfully!");
    }

    /// <summary>
    /// Maps the same tier-plus-kind keys to files under brandingfiles\isp in the application path.
    /// Any other key returns null.
    /// </summary>
    private string _UploadIspDefaultBrandingFileLoc(string type) {
        string ISPBrandingFiles = Globals.ExactApplicationPath+"\\brandingfiles\\isp\\";

        switch(type) {
            // -- Reseller -- //
            case("ResellerCss") : return ISPBrandingFiles+"reseller_standard.css";
            case("ResellerBanner") : return ISPBrandingFiles+"sdp_reselleradmin.gif";
            case("ResellerLogo") : return ISPBrandingFiles+"sdp_reselleradmin_logo.gif";

            // -- Organization -- //
            case("OrganizationCss") : return ISPBrandingFiles+"site_standard.css";
            case("OrganizationBanner") : return ISPBrandingFiles+"sdp_orgadmin.gif";
            case("OrganizationLogo") : return ISPBrandingFiles+"sdp_orgadmin_logo.gif";

            // -- User -- //
            case("UserCss") : return ISPBrandingFiles+"user_standard.css";
            case("UserBanner") : return ISPBrandingFiles+"sdp_useradmin.gif";
            case("UserLogo") : return ISPBrandingFiles+"sdp_useradmin_logo.gif";

        }

        return null;
    }

    /// <summary>
    /// Opens the file for reading only when it exists (FileMode.Open) and sizes the array to the
    /// stream length.
    /// </summary>
    private byte[] _getContentsOfDefaultFile(string fileLocation) {
        //Read the file into a local varaible.
        FileStream fs = new FileStream(fileLocation, FileMode.Open);
        byte[] contents = new byte[fs.Length];
        fs.Read(contents, 0, contents.Length);
        fs.Close();
        return contents;
    }
}
}
