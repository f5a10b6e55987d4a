/*
 * Browses the FTP site's virtual directories one level at a time and lets the user remove entries
 * or go to the create and edit pages. The current level is a VirtualDirectoryPath kept in view
 * state. It starts at the root and is replaced by the dir request parameter when one is given.
 * RenderForm shows the current path, a parent link and a create link, then binds a
 * VirtualDirectoryList to VirtualDirectoryListData, which asks the backend for the children of the
 * current level. Each row links one level down through the child's full path, while edit and
 * remove use the child's short name under the current path.
 */
using System;
using System.Data;
using System.Collections;

using System.Web.UI;
using System.Web.UI.WebControls;
using LanmeFen.UI.Fliplist;
using LanmeFen.WVH;
using LanmeFen;
using LanmeFen.UI;
using LanmeFen.UI.FormTable;
using LanmeFen.UI.Controls;
using Minonex.CP.Lib;
using Action = LanmeFen.UI.Fliplist.Action;


namespace Minonex.Services.msftpsvc
{
	/// <summary>
	/// Summary description for ListVirtualDir.
	/// </summary>
	public class ListVirtualDir : MsFtpsvcOrgAdminPage
	{
        #region Declarations 
        
        // track where we are 
        protected VirtualDirectoryPath CurrentDir
        {
            // Kept in view state so the level survives postbacks such as the remove command;
            // VirtualDirectoryPath is serializable for this reason.
            get { return ViewState["dir"] as VirtualDirectoryPath; }
            set { ViewState["dir"] = value; }
        }
        #endregion

		#region Methods

		public ListVirtualDir()
		{
            // Starts at the root, so a request without a dir parameter lists the top level.
            CurrentDir = new VirtualDirectoryPath();
		}

        protected override void ReadQueryString()
        {
            base.ReadQueryString ();

            // An empty dir value, such as the one the parent link sends from a first-level
            // directory, yields the root again.
            string str = Request["dir"];
            if (str != null) {
                CurrentDir = new VirtualDirectoryPath(str);
            }
        }

        public override void RenderForm()
        {

            LanmeFen.UI.Html html = new LanmeFen.UI.Html();
            VirtualDirectoryList readtable = new VirtualDirectoryList(CurrentDir);

            // label that shows where we are
            EncLabel heading = new EncLabel(_("MSGID_WVH_1C754555"));
            heading.CssClass = "text-normal";
            html += heading;
            html += HtmlUtil.nbsp ();
            EncLabel currPath = new EncLabel(CurrentDir.DisplayString);
            currPath.CssClass = "text-normal";
            currPath.Font.Bold = true;
            html += currPath;
            html += HtmlUtil.Br(2);

            // global action link for parent directory
            ToolbarLink parentLink = new ToolbarLink (_("MSGID_WVH_161D0B55"),"ListVirtualDir.aspx?dir=" );
            // The root has no parent and ParentFolder would throw there, so the link is only
            // disabled. For example, at "/ftp1/logs" the link targets dir=/ftp1 in URL-encoded
            // form.
            if ( CurrentDir.IsRoot ) {
                parentLink.Enabled = false;
            } else {
                parentLink.NavigateUrl = "ListVirtualDir.aspx?dir=" + CurrentDir.ParentFolder.UrlEncode;
            }
            readtable.GlobalActions.Add (parentLink);

            // global action link for creating a new virtual dir
            readtable.GlobalActions.Add (new ToolbarLink (_("MSGID_WVH_213770D6"),"CreateVirtualDir.aspx?dir="+CurrentDir.ToString()) );

            HelpId = "iis_view_ftp_virtual_directories";
            // Remove commands from the list arrive at List_Action_Handler.
            readtable.Command += new CommandEventHandler(this.List_Action_Handler);
            VirtualDirectoryListData readdata = new VirtualDirectoryListData(VSCBackend,CurrentDir);
            readtable.DataSource = readdata;
            html += readtable;
            SetHtml(html);
        }

        private void List_Action_Handler(object sender, CommandEventArgs e)
        {
             switch(e.CommandName)
             {
                 case "remove":
                 {
                    // The argument is the child's short name; the backend call pairs it with the
                    // current path.
                    string deltabname = (string)e.CommandArgument ;
                    try {
                        // The redirect requests the page again at the same level, so the list is
                        // rebuilt without the removed entry.
                        VSCBackend.RemoveVirtualDirectory(CurrentDir.ToString(),deltabname);

                        // need to refresh page to get new data
                        Response.Redirect ("ListVirtualDir.aspx?dir="+CurrentDir.UrlEncode);
                    }
                    catch(Exception ex) {
                        // The localized exception message is placed into a localized format text
                        // and shown on this page.
                        string errmsg = string.Format(_("MSGID_WVH_2F26DF34"), LanmeFen.UI.I18N.Helper.GetLocalizedMessage(ex));
                        SetErrorMessage(errmsg);
                    }
                 }
                 break;
             }
        }

        #region Virtual Directory List Implementation
        /// <summary>
        /// Table of the current level's children; it keeps the current path so its edit links can
        /// carry it.
        /// </summary>
        internal class VirtualDirectoryList : Fliplist
        {
            VirtualDirectoryPath _currentDir;

            public VirtualDirectoryList(VirtualDirectoryPath currentDir)
            {
                _currentDir = currentDir;
            }

            protected  override void OnInit(EventArgs e)
            {
                    base.OnInit (e);

                    ID = "virtualdir";
                    Title = _("MSGID_WVH_20DF6E47");
                    // Every child is shown at once instead of being split into pages.
                    ShowAlwaysAllItems = true;


                    // Edit and remove act on the displayname field, which holds each child's short
                    // name.
                    ActionsColumn    actionCol = new ActionsColumn("displayname");
                                     // build edit URL
                                     string editURL =
                                         "EditVirtualDir.aspx?dir=" + _currentDir.UrlEncode + "&selectedVirtDir={0}";
                    // The {0} slot is left for the selected entry. EditVirtualDir reads
                    // selectedVirtDir as a name under dir, so it expects the short name and not
                    // the full path.
                    IAction          actionLink = new ActionLink(ActionType.Edit, editURL);

                    actionCol.Actions += actionLink;

                    actionCol.Actions += new Action (ActionType.Remove,false);

                                      actionCol.Command +=  new CommandEventHandler(ParentCommandHandler);

                                      AddColumn(actionCol);
                    HLinkColumn hLinkColumn = new HLinkColumn("displayname",_("MSGID_WVH_1B8C70B0"));
                    // The link target is the full child path from the name column, so following it
                    // lists that child's own virtual directories.
                    hLinkColumn.DataNavigateUrlField = "name";
                    hLinkColumn.DataNavigateUrlFormatString = "ListVirtualDir.aspx?dir={0}";
                    AddColumn (hLinkColumn,true,false,false);

                    AddColumn ("dirpath",_("MSGID_WVH_335A1574"),true,false,false);

            }
        }

        /// <summary>
        /// Supplies the rows for one level: each child's short name, its directory path and its
        /// full virtual path.
        /// </summary>
        internal class VirtualDirectoryListData : DataSource
        {
            VirtualDirectoryPath _parentDir;

            MsFtpSvcVSCBackend _backend;

            public VirtualDirectoryListData (MsFtpSvcVSCBackend backend,VirtualDirectoryPath parentDir)
            {
                _backend = backend;
                _parentDir = parentDir;
            }
                                                     
            protected override DataView GetData()
            {
                
                
                // Asks only for the direct children of the parent path; a null answer is treated
                // as an empty list.
                EDictionary    _list = _backend.ListVirtualDirectory(_parentDir.ToString());

                if ( _list == null ) {
                    _list = new EDictionary();
                }

                // The cast relies on EDictionary being a Hashtable. Keys are names and values are
                // the paths shown in dirpath, and rows come out in the hashtable's enumeration
                // order.
                Hashtable ht = (Hashtable)_list;

                System.Data.DataTable dataTable =
                    new System.Data.DataTable("Fliplist Data Table");
                dataTable.Columns.Add (new DataColumn ("displayname",typeof (string) ) );
                dataTable.Columns.Add (new DataColumn ("dirpath",typeof (string) ) );
                dataTable.Columns.Add (new DataColumn ("name",typeof (string) ) );

                foreach ( string virtDirName in ht.Keys ){
                    // For example, parent "/ftp1" and key "logs" give "/ftp1/logs", and at the
                    // root, "" and "logs" give "/logs".
                    string fqVirtDirName = _parentDir.Combine (virtDirName).ToString();
                    DataRow dataRow = dataTable.NewRow();
                    dataRow["displayname"] = virtDirName;
                    dataRow["dirpath"] = ht[virtDirName];
                    dataRow["name"] = fqVirtDirName;
                    dataTable.Rows.Add (dataRow);
                }
                return dataTable.DefaultView;
            }
        }
        #endregion
  #endregion
 }

        /// <summary>
        /// Serializable so an instance can be stored in view state. The empty string is the root,
        /// and paths built by Combine start with the separator.
        /// </summary>
        [Serializable]
        public class VirtualDirectoryPath
        {
            string _path;
            public VirtualDirectoryPath()
            {
                _path = "";
            }

            /// <summary>
            /// A null argument leaves the path empty, which means the root.
            /// </summary>
            public VirtualDirectoryPath(string path):this()
            {
                if ( path != null ) {
                    _path = path;
                }
            }

            public VirtualDirectoryPath ParentFolder
            {
                get
                {
                    if ( IsRoot ) {
                        throw new System.IO.DirectoryNotFoundException();
                    }

                    // Paths from Combine always contain a separator, so lastSep is at least 0:
                    // "/ftp1/logs" gives "/ftp1", and "/ftp1" gives "", the root. A non-root path
                    // with no separator would make Substring throw.
                    int lastSep = _path.LastIndexOf(Separator);
                    return new VirtualDirectoryPath(
                        _path.Substring(0,lastSep));

                }
            }

            public void Append(string relPath)
            {
                // Adds a separator unless the path already ends with one: "" plus "logs" is
                // "/logs", and "/ftp1/" plus "logs" is "/ftp1/logs".
                if ( ! _path.EndsWith(Separator) ) {
                    _path += Separator;
                }
                _path += relPath;
            }

            public VirtualDirectoryPath Combine(string  relPath)
            {
                // Appends to a new instance, so this path stays unchanged.
                VirtualDirectoryPath combine = new VirtualDirectoryPath((string)_path.Clone());
                combine.Append (relPath);
                return combine;
            }
            public override string ToString()
            {
                return _path;
            }

            public string DisplayString
            {
                get
                {
                    // The root is stored as the empty string, so it is displayed as "/".
                    if ( IsRoot ) {
                        return Separator;
                    }
                    else {
                        return ToString();
                    }
                }
            }

            public string UrlEncode
            {
                get
                {
                    // URL-encoded form used in the dir query parameter of links and redirects.
                    return HtmlUtil.UrlEncode(ToString());
                }
            }

            public bool IsRoot
            {
                get
                {
                    // Only the empty string counts as the root; a path of "/" does not.
                    return (_path == string.Empty);
                }
            }

            public string Separator
            {
                get
                {
                    return "/";
                }
            }


        }
}
